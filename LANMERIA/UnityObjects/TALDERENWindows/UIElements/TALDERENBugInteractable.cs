/*
 * Drives a draggable on-screen bug icon that reacts to the Unity console and opens a bug report.
 * Pointer down starts a timer: a release within 0.15 seconds counts as a tap and opens the report
 * window for the stored user, while holding longer makes the icon follow the pointer. On every
 * release the icon snaps to the nearest edge of a space rectangle and crawls there in Update.
 * While enabled it listens to Application.logMessageReceived, tinting its head by severity and
 * playing an animation for warnings, errors and exceptions.
 */
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENBugInteractable : MonoBehaviour
        , IPointerDownHandler
        , IPointerUpHandler
    {
        // Config
        private const float HoldTriggerTime = 0.15f;

        // Animator
        private static readonly int Moving = Animator.StringToHash("moving");
        private static readonly int ConsoleLog = Animator.StringToHash("console-log");

        // Inspector
        [SerializeField] private Image bugImage;
        [SerializeField] private Image bugHead;
        [SerializeField] private Animator animator;

        // State
        private bool _beingHeld = false;
        private bool _pointerDown = false;
        private bool _moving = false;
        private float _lastPointerDownTime = 0f;
        /// <summary>
        /// Only x and y are read; they are subtracted from the pointer's screen position while the
        /// icon is held.
        /// </summary>
        private Vector4 _windowOffsets;
        /// <summary>
        /// Area the icon crawls along, in anchored-position units with its origin at (0,0). It must
        /// be set through SetSpaceOffset before InitializePosition or a release.
        /// </summary>
        private Rect _spaceRect;
        private Vector2 _crawlToPosition;
        private TALDERENUser _user;
        private PointerEventData _lastPointerEventData;

        private RectTransform BugRect
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        #region Unity Events

        private void OnEnable()
        {
            Initialize();
        }

        private void OnDisable()
        {
            ClearInitialization();
        }

        private void Update()
        {
            // update for held
            if (_pointerDown)
            {
                // Unscaled time keeps hold detection working while the game runs with timeScale 0.
                if (Time.unscaledTime - _lastPointerDownTime > HoldTriggerTime)
                {
                    if (!_beingHeld)
                    {
                        // Entering the held state cancels any crawl still in progress, so the two
                        // position updates do not compete.
                        _beingHeld = true;
                        _moving = false;
                        OnBeingHeld();
                    }
                }
            }

            if (_beingHeld)
            {
                // Pointer position minus the offsets, divided by the UI root's x scale, gives
                // anchored units. Example: pointer (600, 400), offsets (100, 0) and scale 0.5 give
                // (1000, 800).
                BugRect.anchoredPosition = (_lastPointerEventData.position - new Vector2(_windowOffsets.x, _windowOffsets.y)) / QUDOUI.Instance.transform.localScale.x;
            }

            // update for moving
            if (_moving)
            {
                // Moves at up to 2000 units per second, so a 500-unit trip takes about a quarter
                // second. Within 1 unit the crawl ends and the moving animation stops.
                BugRect.anchoredPosition = Vector2.MoveTowards(BugRect.anchoredPosition, _crawlToPosition, 2000.0f * Time.unscaledDeltaTime);

                if (Vector2.Distance(BugRect.anchoredPosition, _crawlToPosition) <= 1f)
                {
                    animator.SetBool(Moving, false);
                    _moving = false;
                }
            }
        }

        private void Initialize()
        {
            // Subscribed only while enabled and removed in OnDisable, so an inactive icon is not
            // left on the static log event.
            Application.logMessageReceived += ApplicationOnlogMessageReceived;
        }

        private void ClearInitialization()
        {
            Application.logMessageReceived -= ApplicationOnlogMessageReceived;
        }

        private void ApplicationOnlogMessageReceived(string condition, string stacktrace, LogType type)
        {
            // set the color
            switch (type)
            {
                // Error and Exception tint the head red and Warning orange; Log and Assert leave
                // the current colour as it is.
                case LogType.Error:
                    {
                        bugHead.color = Color.red;
                    } break;
                case LogType.Warning:
                    {
                        bugHead.color = new Color(1, 0.6f, 0f);
                    }
                    break;
                case LogType.Exception:
                    {
                        bugHead.color = Color.red;
                    }
                    break;
            }

            // trigger an animation
            if (type == LogType.Assert || type == LogType.Log)
            {
                return;
            }
            animator.SetTrigger(ConsoleLog);
        }

        #endregion

        internal void ForceReposition()
        {
            OnBeingReleased();
        }

        #region Calculations

        private void OnBeingHeld()
        {
        }

        /// <summary>
        /// Maps the position into -1..1 across the space rect. The top and bottom quarters snap to
        /// that edge; otherwise the nearer side wins, and each edge gets its own z rotation.
        /// InverseLerp clamps, so positions outside the rect count as its edges. Example: in an
        /// 800x600 rect, (700, 300) gives intY 0 and intX 0.75, so the icon crawls to (800, 300)
        /// rotated 90.
        /// </summary>
        private void OnBeingReleased()
        {
            Vector2 currentPos = this.BugRect.anchoredPosition;
            _crawlToPosition = currentPos;

            float intX = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(0f, _spaceRect.width, currentPos.x));
            float intY = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(0f, _spaceRect.height, currentPos.y));
            Vector3 targetAngles = BugRect.eulerAngles;

            if (intY >= 0.5f)
            {
                _crawlToPosition.y = _spaceRect.height;
                targetAngles.z = 180;
            }
            else if (intY <= -0.5f)
            {
                _crawlToPosition.y = 0;
                targetAngles.z = 0;
            }
            else if (intX >= 0f)
            {
                _crawlToPosition.x = _spaceRect.width;
                targetAngles.z = 90;
            }
            else
            {
                _crawlToPosition.x = 0;
                targetAngles.z = -90;
            }

            // A top or bottom snap keeps the current x, so an icon dropped past the right edge has
            // x pulled to the middle. A side snap treats y above the top the same way.
            if (_crawlToPosition.x > _spaceRect.width)
            {
                _crawlToPosition.x = _spaceRect.width / 2;
            }

            if (_crawlToPosition.y > _spaceRect.height)
            {
                _crawlToPosition.y = _spaceRect.height / 2;
            }

            BugRect.eulerAngles = targetAngles;
            animator.SetBool(Moving, true);
            _moving = true;
        }

        #endregion

        internal void SetSpaceOffset(Vector4 offsets, Rect rectSpace)
        {
            _windowOffsets = offsets;
            _spaceRect = rectSpace;
        }

        internal void SetUser(TALDERENUser user)
        {
            _user = user;
        }

        /// <summary>
        /// Starts on the right edge at mid-height, rotated 90, the same pose a right-side snap
        /// produces.
        /// </summary>
        internal void InitializePosition()
        {
            this.BugRect.anchoredPosition = new Vector2(_spaceRect.width, _spaceRect.height / 2);
            this.BugRect.eulerAngles = new Vector3(0, 0, 90);
        }

        #region Pointer Up / Down

        public void OnPointerDown(PointerEventData eventData)
        {
            _pointerDown = true;
            _lastPointerDownTime = Time.unscaledTime;
            _lastPointerEventData = eventData;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _pointerDown = false;
            _beingHeld = false;
            _lastPointerEventData = eventData;

            if (Time.unscaledTime - _lastPointerDownTime <= HoldTriggerTime)
            {
                QUDOUI.OpenNewBugReportWindow(_user);
            }

            OnBeingReleased();
        }
        #endregion
    }
}
