/*
 * Hosts a bug interactable inside a content area and keeps the bug's allowed space matched to that
 * area's RectTransform offsets. OnOpen captures the offsets, screen orientation and resolution.
 * The per-frame update compares the live values against these snapshots and recomputes when any of
 * them change, delaying the reposition to the end of the frame after a screen change. Holding four
 * touches for half a second opens a new bug report window once per hold. The window closes itself
 * when the user is no longer logged in.
 */
using System.Collections;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENBugWindow : TALDERENWindow
    {
        [Space(10f), SerializeField]
        private TALDERENBugInteractable bugObject;

        [SerializeField]
        private RectTransform contentWindow;

        /// <summary>
        /// Holds the negated offsetMax, so the per-frame check negates it again before comparing
        /// with the live value.
        /// </summary>
        private Vector2 _offsetMax;
        private Vector2 _offsetMin;

        private const float TriggerNewBugTime = .5f;
        /// <summary>
        /// Accumulates only while exactly four touches are down; _triggered keeps a single hold
        /// from opening more than one report.
        /// </summary>
        private float _timeHeld;
        private bool _triggered;

        private ScreenOrientation _currentOrientation;
        private Vector2Int _currentResolution;

        internal override void OnOpen()
        {
            base.OnOpen();
            RefreshOffsets();
            bugObject.InitializePosition();
            bugObject.SetUser(CurrentUser);

            _currentOrientation = CurrentOrientation;
            _currentResolution = new Vector2Int(Screen.width, Screen.height);
        }

        protected override void OnWindowUpdateWhenOpen()
        {
            base.OnWindowUpdate();

            // Close does not return from this method, so the remaining checks still run for this
            // frame.
            if (!CurrentUser.LoggedIn)
            {
                Close();
            }

            if (QUDOUI.InputInterface.TouchCount() == 4)
            {
                // Unscaled time keeps the hold timer running even when Time.timeScale is zero.
                _timeHeld += Time.unscaledDeltaTime;

                if (_timeHeld >= TriggerNewBugTime && !_triggered)
                {
                    QUDOUI.OpenNewBugReportWindow(CurrentUser);
                    _triggered = true;
                }
            }
            else if (_timeHeld != 0)
            {
                // Any touch count other than four resets the timer and re-arms the trigger, e.g.
                // lifting one finger at 0.3 s makes the next hold start from zero.
                _timeHeld = 0;
                _triggered = false;
            }

            if (CurrentOrientation != _currentOrientation || (_currentResolution.x != Screen.width ||
                                                              _currentResolution.y != Screen.height))
            {
                // The snapshots are updated right after starting the coroutine, so it starts once
                // per change rather than every frame.
                StartCoroutine(OnOrientationChanged());
                _currentOrientation = CurrentOrientation;
                _currentResolution = new Vector2Int(Screen.width, Screen.height);
            }

            if (contentWindow.offsetMin != _offsetMin || contentWindow.offsetMax != -_offsetMax)
            {
                RefreshOffsets();
            }
        }

        private IEnumerator OnOrientationChanged()
        {
            // Waiting for the end of the frame lets the layout apply the new screen size before
            // the offsets and rect are read.
            yield return new WaitForEndOfFrame();
            RefreshOffsets();
            bugObject.ForceReposition();
        }

        private void RefreshOffsets()
        {
            _offsetMax = -contentWindow.offsetMax;
            _offsetMin = contentWindow.offsetMin;
            // Packed as min x, min y, then the negated max x and y, e.g. offsetMax (-10, -20)
            // contributes (10, 20), and passed along with the current rect.
            bugObject.SetSpaceOffset(new Vector4(_offsetMin.x, _offsetMin.y, _offsetMax.x, _offsetMax.y),
                contentWindow.rect);
        }
    }
}
