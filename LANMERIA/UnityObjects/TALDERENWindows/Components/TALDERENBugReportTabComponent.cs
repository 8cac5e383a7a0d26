/*
 * Sends the user back to the profile tab with a warning whenever this tab is opened or the user is
 * updated while bug reporting is turned off for the game.
 */
using LANMERIA.Users;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENBugReportTabComponent : TALDERENComponent
    {
        public override void OnComponentOpen(TALDERENUser user)
        {
            base.OnComponentOpen(user);
            CheckBugReport();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
            CheckBugReport();
        }

        private void CheckBugReport()
        {
            if (TALDERENGame.HasBugReportEnabled) return;
            QUDOUI.Warn("Bug reporting is not enabled for this game");
            QUDOUI.ProfileWindow.SwitchToTab(TALDERENProfileWindow.TALDERENProfileTabs.PROFILE);
        }
    }
}
