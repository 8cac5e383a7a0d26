/*
 * Base MonoBehaviour for a UI window that passes Unity lifecycle calls on to its TALDERENComponent
 * list and handles opening, closing and controller-style selection. Open adds the window to a
 * static list shared by every window, activates it, fires the enter trigger and then OnOpen, which
 * opens the components and remembers the current selection. Close removes it from the list, fires
 * the exit trigger and runs OnClose, which closes the components and restores selection. The list
 * keeps open order, and the last window in it that requests focus answers navigation input. Every
 * component call is wrapped, so one throwing component is logged and the rest still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANMERIA.UnityObjects.TALDERENWindows.Components;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#pragma warning disable 

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    /// <summary>
    /// The representation of a TALDEREN Window localy. Available ways are: Main and Bug.
    /// </summary>
    public class TALDERENWindow : MonoBehaviour
    {
        [Header("------ TALDEREN Window ------")]
        [Space(10)]
        [SerializeField] private bool requestUserFocus = true;
        [Space(10)]
        [SerializeField] private GameObject defaultSelectedObject;
        
        [Space(10)]
        [SerializeField] private TALDERENComponent[] components;
        
        [Space(10)]
        [SerializeField] 
        [Tooltip("Can this window be closed by clicking outside?")] 
        protected bool canBeClickedOutside;
        [Space(10)]
        [SerializeField] protected Button outsideButtonClick;
        
        [Space(10)]
        [SerializeField] protected Animator windowAnimator;
        [SerializeField] protected TextMeshProUGUI windowTitle;
        [SerializeField] protected TextMeshProUGUI windowSubtitle;
        
        /// <summary>
        /// Trigger hashes are computed once for all windows, so SetTrigger does not hash the names
        /// on every call.
        /// </summary>
        private static readonly int Enter = Animator.StringToHash("enter");
        private static readonly int Exit = Animator.StringToHash("exit");
        
        internal bool IsOpen { get; private set; }
        /// <summary>
        /// When false, Close returns before the exit trigger and OnClose, so the window stays open.
        /// </summary>
        internal bool CanBeClosed { get; set; } = true;
        
        protected TALDERENUser CurrentUser;
        /// <summary>
        /// Windows in the order Open was called, shared by every instance; it is created on the
        /// first Open and stays null until then.
        /// </summary>
        private static List<TALDERENWindow> _windows;

        /// <summary>
        /// Derived from the screen's pixel size: a width not greater than the height counts as
        /// portrait, so 1080x1920 and a square screen both give Portrait, while 1920x1080 gives
        /// LandscapeLeft.
        /// </summary>
        protected ScreenOrientation CurrentOrientation
        {
            get
            {
                if (Screen.width <= Screen.height)
                {
                    return ScreenOrientation.Portrait;
                }
                
                return ScreenOrientation.LandscapeLeft;
            }
        }

        /// <summary>
        /// Selection that was current when OnOpen ran; OnClose restores it if it is still active.
        /// </summary>
        private GameObject _previousSelectedObject;

        #region Unity Runtime Methods

            /// <summary>
            /// True only when this is the last focus-requesting window in the shared list. With
            /// windows opened A (requests focus), B (does not), C (requests focus), only C is
            /// focused, and once C closes, A is. A window that does not request focus is never
            /// focused.
            /// </summary>
            protected bool IsFocused()
        {
            if (_windows.Any(x => x.requestUserFocus))
            {
                return _windows.Last(x => x.requestUserFocus) == this;
            }

            return false;
        }

        private void Start()
        {
            OnWindowStart();
        }

        private void OnEnable()
        {
            OnWindowEnable();
        }

        private void OnDisable()
        {
            OnWindowDisable();
        }
        
        private void Update()
        {
            // The open-only navigation handling runs before the component update, and components
            // update every frame whether or not the window is open.
            if (IsOpen)
            {
                OnWindowUpdateWhenOpen();
            }
            
            OnWindowUpdate();
        }

        #endregion

        #region Component Method Calls

            /// <summary>
            /// Called from Start. Each component's start hook is isolated, so an exception is
            /// logged with its stack trace and the loop moves on.
            /// </summary>
            internal virtual void OnWindowStart()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                    continue;
                }

                try
                {
                    component.OnComponentStart();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was a problem when trying to start a component!\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Same null skipping and per-component exception logging as OnWindowStart, run every frame
        /// from Update.
        /// </summary>
        internal virtual void OnWindowUpdate()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                    continue;
                }

                try
                {
                    component.OnComponentUpdate();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was a problem when trying to update a component!\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Handles the proceed-navigation input, but only for the focused window. With nothing
        /// selected it selects defaultSelectedObject. Otherwise it moves selection from the current
        /// Selectable to its first neighbour in the order down, right, up, left. A vertical list
        /// therefore advances downward and, at an item with nothing below or to the right, steps
        /// back up.
        /// </summary>
        protected virtual void OnWindowUpdateWhenOpen()
        {
            if (!IsFocused())
            {
                return;
            }
            
            // Each guard returns silently: nothing happens without an input source, without a true
            // GetProceedNavigation, or without an EventSystem.
            if (!QUDOUI.Inputs)
            {
                return;
            }
            if (!QUDOUI.Inputs.GetProceedNavigation())
            {
                return;
            }
            if (!EventSystem.current)
            {
                return;
            }
            
            if (!EventSystem.current.currentSelectedGameObject)
            {
                if (defaultSelectedObject)
                {
                    EventSystem.current.SetSelectedGameObject(defaultSelectedObject);
                }
                return;
            }

            // A selected object that is not a Selectable has no neighbours to move to, so the
            // input is ignored.
            if (!EventSystem.current.currentSelectedGameObject.TryGetComponent(out Selectable comp))
            {
                return;
            }

            if (comp.FindSelectableOnDown())
            {
                comp.FindSelectableOnDown().Select();
                return;
            }

            if (comp.FindSelectableOnRight())
            {
                comp.FindSelectableOnRight().Select();
                return;
            }

            if (comp.FindSelectableOnUp())
            {
                comp.FindSelectableOnUp().Select();
                return;
            }

            if (comp.FindSelectableOnLeft())
            {
                comp.FindSelectableOnLeft().Select();
            }
            
        }

        /// <summary>
        /// Called from OnEnable, so it also runs when Open activates the GameObject.
        /// </summary>
        internal virtual void OnWindowEnable()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                    continue;
                }

                try
                {
                    component.OnComponentEnable();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was a problem when trying to enable a component!\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }
        

        /// <summary>
        /// Called from OnDisable, with the same per-component isolation as the other forwarders.
        /// </summary>
        internal virtual void OnWindowDisable()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                    continue;
                }

                try
                {
                    component.OnComponentDisable();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was a problem when trying to disable a component!\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }

        #endregion
        
        #region Setters

        /// <summary>
        /// Stores the user that OnOpen hands to each component, so it must be set before Open to
        /// reach them. Returns this for chaining.
        /// </summary>
        internal TALDERENWindow SetUser(TALDERENUser user)
        {
            CurrentUser = user;
            return this;
        }
        
        /// <summary>
        /// A missing title label is ignored silently here. SetTitleColor instead logs an error and
        /// returns null rather than the window.
        /// </summary>
        internal virtual TALDERENWindow SetTitle(string title)
        {
            if (windowTitle == null)
            {
                return this;
            }
            windowTitle.text = title;
            return this;
        }

        internal virtual TALDERENWindow SetTitleColor(Color color)
        {
            if (!windowTitle)
            {
                TALDERENUtils.PrintError("Window has no title!", this);
                return null;
            }
            
            windowTitle.color = color;
            return this;
        }

        /// <summary>
        /// Logs and returns null only when non-empty text has no label to go into. A null or empty
        /// subtitle on a window without a subtitle label returns this.
        /// </summary>
        internal virtual TALDERENWindow SetSubtitle(string subtitle)
        {
            if (!string.IsNullOrEmpty(subtitle) && !windowSubtitle)
            {
                TALDERENUtils.PrintError("Window has no subtitle!", this);
                return null;
            }
            if (!windowSubtitle)
            {
                return this;
            }
            windowSubtitle.text = subtitle;
            return this;
        }
        
        internal virtual TALDERENWindow SetSubtitleColor(Color color)
        {
            if (!windowSubtitle)
            {
                TALDERENUtils.PrintError("Window has no subtitle!", this);
                return null;
            }
            
            windowSubtitle.color = color;
            return this;
        }

        /// <summary>
        /// Ignored while already open. The window is added to the shared list and activated before
        /// the animator check; the enter trigger and OnOpen run only when an animator is assigned.
        /// </summary>
        internal void Open()
        {
            if (IsOpen)
            {
                return;
            }
            
            if (_windows == null)
            {
                _windows = new List<TALDERENWindow>();
            }

            _windows.Add(this);
            // When the parent hierarchy is active, this runs OnEnable at once, so components get
            // OnComponentEnable before OnComponentOpen.
            this.gameObject.SetActive(true);
            
            if (!windowAnimator)
            {
                TALDERENUtils.PrintError("Window has no animator!", this);
                return;
            }
            windowAnimator.SetTrigger(Enter);
            OnOpen();
        }
        
        /// <summary>
        /// Ignored unless open. The window leaves the shared list first, so OnClose's selection
        /// fallback sees the window that is next in line.
        /// </summary>
        internal void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            _windows.Remove(this);
            
            if (!windowAnimator)
            {
                return;
            }
            
            if (!CanBeClosed)
            {
                return;
            }
            windowAnimator.SetTrigger(Exit);
            OnClose();
        }

        internal virtual void OnDestroy()
        {
        }

        #endregion

        #region Screen Runtime Callbacks

        /// <summary>
        /// Component open and listener hooks run only on the change from closed to open. Each
        /// component's pair shares one try block, so a throw in OnComponentOpen skips that
        /// component's OnComponentAddListeners.
        /// </summary>
        internal virtual void OnOpen()
        {
            if (!IsOpen)
            {
                foreach (var component in components)
                {
                    if (!component)
                    {
                        TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                        continue;
                    }

                    try
                    {
                        component.OnComponentOpen(CurrentUser);
                        component.OnComponentAddListeners();
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError("There was a problem when trying to open a component!\n" + e.Message + "\n" + e.StackTrace);
                    }
                }
            }
            
            IsOpen = true;

            if (EventSystem.current)
            {
                if (EventSystem.current.currentSelectedGameObject)
                {
                    // Captured before defaultSelectedObject is selected, so it holds what had
                    // focus behind this window.
                    _previousSelectedObject = EventSystem.current.currentSelectedGameObject;
                }
                
                if (defaultSelectedObject)
                {
                    EventSystem.current.SetSelectedGameObject(defaultSelectedObject);
                }
            }

            if (!canBeClickedOutside)
            {
                return;
            }

            if (!outsideButtonClick)
            {
                TALDERENUtils.PrintError("No outside click button for this window!", this);
                return;
            }
            
            // Registered each time OnOpen gets this far. OnClose clears it with
            // RemoveAllListeners, which also drops any other runtime listeners on that button.
            outsideButtonClick.onClick.AddListener(Close);
        }

        /// <summary>
        /// Mirrors OnOpen: components are closed and lose their listeners only if the window was
        /// open.
        /// </summary>
        internal virtual void OnClose()
        {
            if (IsOpen)
            {
                foreach (var component in components)
                {
                    if (!component)
                    {
                        TALDERENUtils.PrintWarning("Null component detected!", this.gameObject);
                        continue;
                    }

                    try
                    {
                        component.OnComponentClosed();
                        component.OnComponentRemoveListeners();
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError("There was a problem when trying to close a component!\n" + e.Message + "\n" + e.StackTrace);
                    }
                }
            }

            IsOpen = false;
            
            if (EventSystem.current)
            {
                // Restores the remembered selection only if that object is still active. Otherwise
                // it falls back to the default selection of the last window still in the shared
                // list, which no longer contains this one.
                if (_previousSelectedObject && _previousSelectedObject.activeInHierarchy && _previousSelectedObject.activeSelf)
                {
                    EventSystem.current.SetSelectedGameObject(_previousSelectedObject);
                }
                else if(_windows.Any() && _windows.Last().defaultSelectedObject)
                {
                    EventSystem.current.SetSelectedGameObject(_windows.Last().defaultSelectedObject);
                }
                
                _previousSelectedObject = null;
            }

            if (!canBeClickedOutside)
            {
                return;
            }

            if (!outsideButtonClick)
            {
                TALDERENUtils.PrintError("No outside click button for this window!", this);
                return;
            }

            outsideButtonClick.onClick.RemoveAllListeners();
        }

        #endregion
    }
}
