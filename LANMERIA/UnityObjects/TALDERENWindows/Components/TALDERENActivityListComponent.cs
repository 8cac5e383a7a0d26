/*
 * Lists the user's network reward history, one row per reward, with its block time shown as a
 * local short date and a short time in the current culture, capped at maxListElements rows. Each
 * user update calls FillList with user.NetworkRewardHistory. The see-all button opens the block
 * explorer page for the current user's account name.
 */
using LANMERIA.Configurations;
using LANMERIA.Users;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENActivityListComponent : TALDERENListComponent<QUDOUIRewardDescriptionObject, RewardHistory>
    {
        #region base methods overrides
        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();
            seeAllButton.onClick.AddListener(() =>
            {
                TALDERENUtils.OpenURL(TALDERENConfigurations.Instance.CurrentBlockExplorerURL + "account/" + CurrentUser.AccountName);
            });
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();
            seeAllButton.onClick.RemoveAllListeners();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
            FillList(user.NetworkRewardHistory);
        }
        #endregion

        protected override void FillList(List<RewardHistory> rewardHistory)
        {
            base.FillList(rewardHistory);
            
            TALDERENUtils.FillWithObjects(rewardHistory, ListObjects, listObject, listContentArea, maxListElements, (container, reward) =>
            {
                // BlockTime is converted to local time before formatting, so the shown date can
                // differ from the UTC date near midnight.
                DateTime val = DateTime.Parse(reward.BlockTime).ToLocalTime();
                container.SetValues(null, val.ToString("d", CultureInfo.CurrentCulture),
                    val.ToString("t", CultureInfo.CurrentCulture), "", "", "");
            });
        }
    }
}
