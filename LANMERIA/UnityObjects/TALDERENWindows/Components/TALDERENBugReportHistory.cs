/*
 * Shows the user's past bug reports as a list, oldest report first, with a status label and colour
 * for each one. On open it uses the reports already stored on the user if there are any.
 * Otherwise, and on every user update, it fetches them through GetBugsReported. Both paths store
 * the array in _reportedBugs and then call UpdateReportedBugs, which renders it into pooled list
 * elements. Closing the component clears the array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENBugReportHistory : TALDERENListComponent<TALDERENBugReportedElement, object>
    {
        /// <summary>
        /// The last reports received, shared between the open, refresh and render steps. It is null
        /// until the first load and again after closing.
        /// </summary>
        private BugReported[] _reportedBugs;

        private readonly string bugReportListMessage =
            $"Here you can check all your bug reports and its validation when processed.\nReasons for invalid reports: repeated report, cannot be replicated, not a bug, already fixed in a new version, others...";

        public override void OnComponentOpen(TALDERENUser user)
        {
            // When bug reporting is off, the method returns before the base open runs, so nothing
            // is marked open and no list is drawn.
            if (!TALDERENGame.HasBugReportEnabled)
            {
                return;
            }

            base.OnComponentOpen(user);
            if (loadingObject) loadingObject.SetActive(true);
            SetTooltipMessage(bugReportListMessage);
            if (user.UserBugsReported != null)
            {
                // Cached reports are already present, so the loading indicator shown just above is
                // hidden again at once and the list is drawn without a request.
                if (loadingObject) loadingObject.SetActive(false);
                _reportedBugs = user.UserBugsReported;
                UpdateReportedBugs();
            }
            else
            {
                RefreshReportedBugs(user);
            }
        }
        
        public override void OnComponentClosed()
        {
            base.OnComponentClosed();
            // Dropping the array means a later open starts again from the user's cached reports or
            // a new fetch, not from this component's old copy.
            _reportedBugs = null;
        }
        
        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            if (!TALDERENGame.HasBugReportEnabled)
            {
                return;
            }

            base.OnComponentUserUpdate(user);
            // Unlike opening, every user update fetches the reports again and ignores any copy
            // cached on the user.
            RefreshReportedBugs(user);
        }

        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();
            if (seeAllButton) seeAllButton.onClick.AddListener(delegate
            {
            });
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();
            if (seeAllButton) seeAllButton.onClick.RemoveAllListeners();
        }
        
        private void RefreshReportedBugs(TALDERENUser user)
        {
            if (loadingObject) loadingObject.SetActive(true);
            // A null result leaves the previous reports in place, but the list is still redrawn
            // and the loading indicator is still hidden.
            user.GetBugsReported(delegate(BugReported[] reportedBugs)
            {
                if (loadingObject) loadingObject.SetActive(false);
                if (reportedBugs != null)
                {
                    _reportedBugs = reportedBugs;
                }

                UpdateReportedBugs();
            });
        }

        private void UpdateReportedBugs()
        {
            if (ListObjects == null)
            {
                ListObjects = new List<TALDERENBugReportedElement>();
            }

            // The "no history" object shows for a null or empty array. Rejected reports still
            // count here even though their elements are hidden below.
            noHistoryObject.SetActive(_reportedBugs == null || _reportedBugs.Length == 0);
            // A null array becomes an empty list. The reports are sorted ascending by
            // ReportTimestamp, so the oldest report fills the first element.
            TALDERENUtils.FillWithObjects(
                (_reportedBugs ?? Array.Empty<BugReported>()).OrderBy(x => x.ReportTimestamp).ToList(), ListObjects,
                listObject, listContentArea, 0, delegate(TALDERENBugReportedElement container, BugReported reportedBug)
                {
                    container.BugTitle.text = reportedBug.Title;
                    container.PlayerName.text = "";
                    // Closed reports show the date they were closed; open ones show the date they
                    // were reported.
                    container.Date.text = (reportedBug.Closed
                        ? reportedBug.ClosedTimestamp.ToString("d", CultureInfo.CurrentCulture)
                        : reportedBug.ReportTimestamp.ToString("d", CultureInfo.CurrentCulture));
                    container.BugCategory.text = reportedBug.Category;
                    container.GameVersion.text = reportedBug.GameVersion;
                    // Maps the two flags to a status: not closed gives 0, closed and accepted
                    // gives 1, closed and not accepted gives 2. For example, Closed=true and
                    // Accepted=false gives 2.
                    var status = !reportedBug.Closed ? 0 : (reportedBug.Accepted ? 1 : 2);
                    switch (status)
                    {
                        case 0: //WAIT
                            container.StatusLabelText.text = "Waiting";
                            if (container.UpperDivider)
                                container.UpperDivider.color = container.WaitingColor;
                            if (container.LowerDivider)
                                container.LowerDivider.color = container.WaitingColor;
                            if (container.StatusLabelDivider)
                                container.StatusLabelDivider.color = container.WaitingColor;
                            container.StatusLabelText.color = container.WaitingColor;
                            break;
                        case 1: //ACCEPTED
                            container.StatusLabelText.text = "Accepted";
                            if (container.UpperDivider)
                                container.UpperDivider.color = container.AcceptedColor;
                            if (container.LowerDivider)
                                container.LowerDivider.color = container.AcceptedColor;
                            if (container.StatusLabelDivider)
                                container.StatusLabelDivider.color = container.AcceptedColor;
                            container.StatusLabelText.color = container.AcceptedColor;
                            break;
                        case 2: //REJECT
                            // Rejected reports keep their element in the list, but it is
                            // deactivated, so they take no visible row.
                            container.gameObject.SetActive(false);
                            break;
                    }
                });
        }
    }
}
