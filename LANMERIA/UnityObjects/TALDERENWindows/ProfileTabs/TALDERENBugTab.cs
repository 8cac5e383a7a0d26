/*
 * Shows the signed-in user's bug reports in the profile window, along with the game's bug-report
 * reward range and the running build version. OnOpen fills the labels, then either draws the
 * reports cached on the user or fetches them through RefreshReportedBugs, while OnUserRefresh
 * always fetches again. Both paths store the array in _reportedBugs and call UpdateReportedBugs,
 * which builds one row per report from a template element and colours it by status. Listeners are
 * added at the end of OnOpen and removed in OnClose, which also drops the stored reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANMERIA.Users;
using LANMERIA.UnityObjects.TALDERENObjects;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENBugTab : TALDERENTab
    {
        /// <summary>
        /// Shown in the desktop tooltip or, on mobile, as a warning popup; the size tag is
        /// rich-text markup that shrinks the second line.
        /// </summary>
        private readonly string bugReportListMessage =
            "Here you can check all your bug reports and its validation when processed.\n" +
            "<size=20>Reasons for invalid reports: repeated report, cannot be replicated, not a bug, already fixed in a new version, other</size>";

        private readonly string rewardValueMessage =
            "The game developer will decide if your report is valid or not. If it’s valid, you’ll be rewarded within the defined values.";

        /// <summary>
        /// Row elements handed back to FillWithObjects on every redraw; the list is created lazily
        /// in UpdateReportedBugs and kept for the tab's lifetime.
        /// </summary>
        private List<TALDERENBugReportedElement> _createdElements;
        /// <summary>
        /// Last report array drawn; null until OnOpen or a fetch sets it, and null again after
        /// OnClose.
        /// </summary>
        private BugReported[] _reportedBugs;

        [Header("Tab Objects")]
        [Space(10f)]
        [SerializeField]
        private RectTransform bugReportHistoryContentArea;

        [SerializeField] private GameObject noBugReportedGameObject;
        [SerializeField] private GameObject refreshingReportedBugsLoadingObject;
        [SerializeField] private TALDERENBugReportedElement mainBugReportElement;

        [Header("Tab Labels")]
        [Space(10f)]
        [SerializeField]
        private TMP_Text minRewardLabel;

        [SerializeField] private TMP_Text maxRewardLabel;
        [SerializeField] private TMP_Text gameVersionLabel;

        [Header("Tab Buttons")]
        [Space(10f)]
        [SerializeField]
        private Button reportNewBugButton;

        /// <summary>
        /// Mobile buttons and desktop tooltips are each null-checked before use, so a layout can
        /// leave either pair unassigned.
        /// </summary>
        [Header("Mobile")]
        [Space(10f)]
        [SerializeField]
        private Button disclaimerButtonBugReportList;

        [SerializeField] private Button disclaimerButtonRewardValue;

        [Header("Desktop")]
        [Space(10f)]
        [SerializeField]
        private TALDERENSelectorTooltip disclaimerBugReportListTooltip;

        [SerializeField] private TALDERENSelectorTooltip disclaimerRewardValueTooltip;

        internal override void OnOpen(TALDERENUser user)
        {
            base.OnOpen(user);

            minRewardLabel.text = TALDERENGame.MinBugReportReward.ToString();
            maxRewardLabel.text = TALDERENGame.MaxBugReportReward.ToString();
            gameVersionLabel.text = Application.version;

            // The loading indicator is hidden by the fetch callback, so the cached path turns it
            // off itself.
            refreshingReportedBugsLoadingObject.SetActive(true);

            // Any non-null cached array, even an empty one, skips the fetch.
            if (user.UserBugsReported != null)
            {
                _reportedBugs = user.UserBugsReported;
                refreshingReportedBugsLoadingObject.SetActive(false);
                UpdateReportedBugs();
            }
            else
            {
                RefreshReportedBugs(user);
            }

            AddListeners();
        }

        /// <summary>
        /// Unlike OnOpen, a user refresh ignores the cached reports and always fetches again.
        /// </summary>
        internal override void OnUserRefresh(TALDERENUser user)
        {
            base.OnUserRefresh(user);
            RefreshReportedBugs(user);
        }

        private void RefreshReportedBugs(TALDERENUser user)
        {
            refreshingReportedBugsLoadingObject.SetActive(true);

            if (!TALDERENGame.HasBugReportEnabled)
            {
                QUDOUI.Warn("Bug reporting is not enabled for this game");
                QUDOUI.ProfileWindow.SwitchToTab(TALDERENProfileWindow.TALDERENProfileTabs.PROFILE);
                return;
            }

            // When the fetch yields null the previous _reportedBugs is kept, so the last list
            // stays on screen; if nothing was stored yet, UpdateReportedBugs shows the empty-state
            // object.
            user.GetBugsReported(reportedBugs =>
            {
                refreshingReportedBugsLoadingObject.SetActive(false);
                if (reportedBugs != null) _reportedBugs = reportedBugs;

                UpdateReportedBugs();
            });
        }

        internal override void OnClose()
        {
            base.OnClose();
            RemoveListeners();
            // Cleared so that after a reopen, a fetch that yields null shows the empty state
            // instead of this tab's earlier list.
            _reportedBugs = null;
        }

        private void AddListeners()
        {
            // Each OnOpen adds this listener again; RemoveListeners in OnClose clears every
            // listener on the button so a reopened tab does not fire twice.
            reportNewBugButton.onClick.AddListener(() =>
            {
                // In the Editor the report window is not opened; a one-button dialog with a no-op
                // callback is shown instead.
                if (Application.isEditor)
                {
                    QUDOUI.WarningWindow.SetPermissionCallback(isAccepted => { })
                        .SetAcceptButtonText("Ok")
                        .SetTitle("Bug Report")
                        .SetSubtitle("This feature is unavailable in the Editor. Please build your game first!")
                        .Open();
                    return;
                }

                QUDOUI.OpenNewBugReportWindow();
            });

            if (disclaimerBugReportListTooltip) disclaimerBugReportListTooltip.SetMessage(bugReportListMessage);
            if (disclaimerRewardValueTooltip) disclaimerRewardValueTooltip.SetMessage(rewardValueMessage);

            if (disclaimerButtonBugReportList)
                disclaimerButtonBugReportList.onClick.AddListener(() => { QUDOUI.Warn(bugReportListMessage); });
            if (disclaimerButtonRewardValue)
                disclaimerButtonRewardValue.onClick.AddListener(() => { QUDOUI.Warn(rewardValueMessage); });
        }

        private void RemoveListeners()
        {
            reportNewBugButton.onClick.RemoveAllListeners();
            if (disclaimerButtonBugReportList) disclaimerButtonBugReportList.onClick.RemoveAllListeners();
            if (disclaimerButtonRewardValue) disclaimerButtonRewardValue.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Redraws the list from _reportedBugs: the empty-state object shows for a null or
        /// zero-length array, and rows are built in ascending ReportTimestamp order, so the oldest
        /// report comes first.
        /// </summary>
        private void UpdateReportedBugs()
        {
            if (_createdElements == null) _createdElements = new List<TALDERENBugReportedElement>();

            noBugReportedGameObject.SetActive(_reportedBugs == null || _reportedBugs.Length == 0);

            // A null array becomes an empty one so OrderBy never runs on null.
            TALDERENUtils.FillWithObjects(
                (_reportedBugs ?? Array.Empty<BugReported>()).OrderBy(x => x.ReportTimestamp).ToList(),
                _createdElements,
                mainBugReportElement,
                bugReportHistoryContentArea,
                0,
                (container, reportedBug) =>
                {
                    container.BugTitle.text = reportedBug.Title;
                    container.PlayerName.text = "";
                    // Closed reports show their closing date and open ones their report date, both
                    // in the current culture's short date pattern.
                    container.Date.text = reportedBug.Closed
                        ? reportedBug.ClosedTimestamp.ToString("d", CultureInfo.CurrentCulture)
                        : reportedBug.ReportTimestamp.ToString("d", CultureInfo.CurrentCulture);
                    container.BugCategory.text = reportedBug.Category;
                    container.GameVersion.text = reportedBug.GameVersion;

                    // Folds the two flags into one case: not closed gives 0 whatever Accepted
                    // says, closed and accepted gives 1, closed and not accepted gives 2; for
                    // example Closed=false with Accepted=true still lands in Waiting.
                    switch (!reportedBug.Closed ? 0 : reportedBug.Accepted ? 1 : 2)
                    {
                        case 0: // Waiting
                            container.StatusLabelText.text = "Waiting";
                            if (container.UpperDivider) container.UpperDivider.color = container.WaitingColor;
                            if (container.LowerDivider) container.LowerDivider.color = container.WaitingColor;
                            if (container.StatusLabelDivider)
                                container.StatusLabelDivider.color = container.WaitingColor;
                            container.StatusLabelText.color = container.WaitingColor;
                            break;

                        case 1: // Accepted
                            container.StatusLabelText.text = "Accepted";
                            if (container.UpperDivider) container.UpperDivider.color = container.AcceptedColor;
                            if (container.LowerDivider) container.LowerDivider.color = container.AcceptedColor;
                            container.StatusLabelDivider.color = container.AcceptedColor;
                            container.StatusLabelText.color = container.AcceptedColor;
                            break;

                        case 2: // Invalid
                            // Rejected reports get no status text or colour; their row is
                            // deactivated instead.
                            container.gameObject.SetActive(false);
                            break;
                    }
                });
        }
    }
}
