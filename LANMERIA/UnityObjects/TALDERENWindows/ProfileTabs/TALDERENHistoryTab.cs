/*
 * Fills the history tab of the profile window on each user refresh: it toggles a placeholder for
 * missing balance data, renders the balance graph and lists the user's transactions from a
 * template row. A button opens the user's account page on the configured block explorer, with its
 * listener added and removed through the base tab's AddListeners and RemoveListeners overrides.
 * Transaction rows read CurrentUser to colour amounts and are reused across refreshes through
 * _transactionListObjects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LANMERIA.Configurations;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENHistoryTab : TALDERENTab
    {
        [Header("Tab Buttons")]
        [Space(10f)]
        [SerializeField]
        private Button seeAllTransactionsButton;

        [Header("Tab Objects")]
        [Space(10f)]
        [SerializeField]
        private GameObject noTransactionObject;

        [SerializeField] private GameObject noActivityReportObject;
        [SerializeField] private GameObject noBalanceHistoryObject;
        [SerializeField] private GameObject graphImageObject;
        [SerializeField] private QUDOUIRewardDescriptionObject mainTransactionObject;
        [SerializeField] private QUDOUIRewardDescriptionObject mainActivityReportObject;

        [Header("Tab Transforms")]
        [Space(10f)]
        [SerializeField]
        private Transform transactionContentArea;

        [SerializeField] private Transform activityContentArea;

        /// <summary>
        /// Row objects kept between refreshes and passed back to FillWithObjects; created lazily on
        /// the first fill.
        /// </summary>
        private List<QUDOUIRewardDescriptionObject> _transactionListObjects;
        private List<QUDOUIRewardDescriptionObject> _activityReportListObjects;

        internal override void OnUserRefresh(TALDERENUser user)
        {
            base.OnUserRefresh(user);

            // The placeholder hides only with at least two balance points; a null history or a
            // single point keeps it visible, and each branch checks that the object is assigned.
            if (noBalanceHistoryObject && user.BalanceHistory != null && user.BalanceHistory.Balances.Count > 1)
                noBalanceHistoryObject.SetActive(false);
            else if (noBalanceHistoryObject) noBalanceHistoryObject.SetActive(true);

            // The graph's visibility follows the bool that SetDataAndRender returns for this
            // history.
            if (graphImageObject)
                graphImageObject.SetActive(TALDEREN.CurrentGraphManager.SetDataAndRender(user.BalanceHistory));

            FillTransactions(user.TransactionHistory);
        }

        internal override void AddListeners()
        {
            base.AddListeners();

            // The URL is the explorer base plus "account/" plus the account name, read from
            // CurrentUser at click time.
            seeAllTransactionsButton.onClick.AddListener(() =>
                TALDERENUtils.OpenURL(
                    TALDERENConfigurations.Instance.CurrentBlockExplorerURL + "account/" + CurrentUser.AccountName));
        }

        internal override void RemoveListeners()
        {
            base.RemoveListeners();
            seeAllTransactionsButton.onClick.RemoveAllListeners();
        }

        private void FillTransactions(IReadOnlyList<TransactionHistory> transactionHistory)
        {
            if (_transactionListObjects == null)
                _transactionListObjects = new List<QUDOUIRewardDescriptionObject>();

            // With no transactions every row built earlier is deactivated so an old list does not
            // stay on screen.
            if (transactionHistory.Count == 0)
            {
                noTransactionObject.SetActive(true);
                foreach (var item in _transactionListObjects) item.gameObject.SetActive(false);
            }
            else
            {
                noTransactionObject.SetActive(false);

                TALDERENUtils.FillWithObjects(transactionHistory, _transactionListObjects, mainTransactionObject,
                    transactionContentArea, 20, (container, transaction) =>
                    {
                        // BlockTime is parsed from text and converted to local time, then its date
                        // and time parts are formatted separately with the short "d" and "t"
                        // patterns.
                        var date = DateTime.Parse(transaction.BlockTime).ToLocalTime();
                        // Quantity shows at most four decimals with trailing zeros dropped, e.g.
                        // 12.50000 gives "12.5" and 3 gives "3".
                        container.SetValues(null, transaction.From, transaction.To, transaction.Quantity.ToString("0.####"),
                            date.ToString("d", CultureInfo.CurrentCulture),
                            date.ToString("t", CultureInfo.CurrentCulture));
                        // Amounts sent from the user's own account are red; anything else,
                        // including incoming transfers, is green.
                        container.PointsLabelText.color = transaction.From == CurrentUser.AccountName
                            ? new Color32(244, 67, 54, 255)
                            : new Color32(0, 204, 105, 255);

                        // Rows are reused, so the previous link listener is removed first;
                        // otherwise one click would open every earlier link too.
                        container.ClickButton.onClick.RemoveAllListeners();
                        container.ClickButton.onClick.AddListener(() => Application.OpenURL(transaction.Link));
                    });
            }
        }

        private void FillActivityReport(IReadOnlyList<RewardHistory> rewardHistory)
        {
            if (_activityReportListObjects == null)
                _activityReportListObjects = new List<QUDOUIRewardDescriptionObject>();

            if (rewardHistory.Count == 0)
            {
                noActivityReportObject.SetActive(true);
                foreach (var item in _activityReportListObjects) item.gameObject.SetActive(false);
            }
            else
            {
                noActivityReportObject.SetActive(false);

                TALDERENUtils.FillWithObjects(rewardHistory, _activityReportListObjects, mainActivityReportObject,
                    activityContentArea, 20, (container, reward) =>
                    {
                        var date = DateTime.Parse(reward.BlockTime).ToLocalTime();
                        container.SetValues(null, date.ToString("d", CultureInfo.CurrentCulture),
                            date.ToString("t", CultureInfo.CurrentCulture),
                            "", "", "");
                    });
            }
        }
    }
}
