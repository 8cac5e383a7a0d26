/*
 * Opens the bug-report window for the active user session. It does this when F10 is reported held
 * or, on mobile, when at least touchCount fingers stay on the screen for timeToOpen seconds, and
 * it checks every frame. Without a logged-in session it only logs a message.
 */
using LANMERIA;
using UnityEngine;

namespace LANMERIA.UnityObjects
{
    public class TALDERENBugReporting : MonoBehaviour
    {
        [Header("Settings")]
        [Tooltip("The time the user has to hold the screen to open the bug reporting screen")]
        [SerializeField] private float timeToOpen = 2f;
        [Tooltip("How many touches(fingers) are needed to be pressed on the screen")]
        [SerializeField] private int touchCount = 5;

        private bool _isHoldingFiveFingers;
        private float _touchHoldStartTime;


        private void Update() {
            CheckBugReportingShorcuts();
        }


        /// <summary>
        /// Check shortcuts to open bug reporting depending on platform
        /// </summary>
        private void CheckBugReportingShorcuts() {

            if (QUDOUI.InputInterface.GetKey(KeyCode.F10)) {
                OpenBugReportingMenu();
            }

            if (Application.isMobilePlatform) {
                CheckMobileShortcut();
            }

        }

        private void CheckMobileShortcut() {

            // With the defaults, the first frame with five or more touches stores the start time.
            // Once two seconds pass, the window opens and the timer resets, so holding on starts a
            // new two-second wait.
            if (QUDOUI.InputInterface.TouchCount() >= touchCount) {
                if (!_isHoldingFiveFingers) {
                    _isHoldingFiveFingers = true;
                    _touchHoldStartTime = Time.time;
                } else {
                    if (Time.time - _touchHoldStartTime >= timeToOpen) {
                        OpenBugReportingMenu();
                        ResetHoldState();
                    }
                }

            } else {
                // Dropping below the needed count on any frame restarts the wait from zero.
                ResetHoldState();
            }

        }

        private void ResetHoldState() {
            _isHoldingFiveFingers = false;
            _touchHoldStartTime = 0f;
        }

        private void OpenBugReportingMenu() {
            if (TALDEREN.GetActiveUserSession() == null) {
                TALDERENUtils.Print("No user logged in! Can't open bug report.", null, "[TALDEREN BUG REPORT]");
                return;
            }
            QUDOUI.OpenNewBugReportWindow(TALDEREN.GetActiveUserSession());
        }

    }
}
