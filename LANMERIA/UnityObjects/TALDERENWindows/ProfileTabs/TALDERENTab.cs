/*
 * Base MonoBehaviour for profile tabs that drives a set of TALDERENComponent children through the
 * tab's lifecycle. Open binds a user, subscribes to its update and session events, opens each
 * component not yet open, refreshes, then runs OnOpen to attach listeners. Close undoes this, and
 * OnDestroy drops the subscriptions if the tab is destroyed while open. Unity's OnEnable,
 * OnDisable and Update are forwarded to the components. Every per-component call skips null
 * entries with a warning and catches exceptions, so one faulty component cannot stop the rest.
 */
using System;
using LANMERIA.UnityObjects.TALDERENWindows.Components;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    [Serializable, DisallowMultipleComponent]
    public class TALDERENTab : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that scenes and prefabs saved under the old field name
        /// tabName.
        /// </summary>
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("tabName")] internal string TabName;
        
        [Space(10)]
        [SerializeField] private TALDERENComponent[] components;
        
        /// <summary>
        /// Set by Open and cleared by Close or OnDestroy, so it is null while the tab is closed.
        /// </summary>
        [Space(10)] protected TALDERENUser CurrentUser;

        [Space(10)] 
        [SerializeField] private TALDERENWindowState WindowState;

        /// <summary>
        /// Makes repeated Open or Close calls do nothing and gates the user event handlers.
        /// </summary>
        internal bool IsOpen;

        public event Action OnOpenTab;
        public event Action OnCloseTab;

        /// <summary>
        /// Unity calls these regardless of IsOpen. If the SetActive(true) in Open enables the
        /// object, OnEnable runs right then, before CurrentUser is assigned, so components get
        /// OnComponentEnable before OnComponentOpen.
        /// </summary>
        private void OnEnable()
        {
            OnTabEnable();
        }

        private void OnDisable()
        {
            OnTabDisable();
        }

        private void Update()
        {
            OnTabUpdate();
        }

        private void OnUserUpdate()
        {
            // Unity's overloaded bool check is false once the object is destroyed, so user events
            // that arrive after destruction are ignored.
            if (!gameObject)
            {
                return;
            }
            // Only an open tab redraws; Close also unsubscribes this handler.
            if (IsOpen)
            {
                OnUserRefresh(CurrentUser);
            }
        }

        private void OnUserSessionLost()
        {
            if (!gameObject)
            {
                return;
            }
            if (IsOpen)
            {
                // Components hear of the lost session first, then the subclass hook runs; the
                // regained handler below keeps the same order.
                foreach (var component in components)
                {
                    if (!component)
                    {
                        TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                        continue;
                    }
                    try
                    {
                        component.OnComponentUserSessionLost(CurrentUser);
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError(message: "There was a problem when trying to open a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                    }
                }
                User_OnUserSessionLost();
            }
        }

        private void OnUserSessionRegained()
        {
            if (!gameObject)
            {
                return;
            }
            if (IsOpen)
            {
                foreach (var component in components)
                {
                    if (!component)
                    {
                        TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                        continue;
                    }
                    try
                    {
                        component.OnComponentUserSessionRegained(CurrentUser);
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError(message: "There was a problem when trying to open a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                    }
                }
                User_OnUserSessionRegained();
            }
        }

        internal virtual void Open(TALDERENUser user)
        {
            if (IsOpen)
            {
                return;
            }

            // Set before any other work, so a nested Open triggered from a component or subscriber
            // returns at once.
            IsOpen = true;

            gameObject.SetActive(true);

            CurrentUser = user;
            // These subscriptions let the tab refresh and react to session changes while open;
            // Close and OnDestroy remove them.
            CurrentUser.OnUserUpdate += OnUserUpdate;
            CurrentUser.OnUserSessionLost += OnUserSessionLost;
            CurrentUser.OnUserSessionRegained += OnUserSessionRegained;
            
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }

                // Components that are already open are not reopened and keep whatever CurrentTab
                // they had.
                if (component.IsOpen)
                {
                    continue;
                }

                try
                {
                    // CurrentTab is assigned before OnComponentOpen so the component can reach
                    // this tab during its own open.
                    component.CurrentTab = this;
                    component.OnComponentOpen(user);
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when trying to open a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
                        
            // Refresh runs before OnOpen, so data is drawn before listeners are attached; the
            // window state is applied last, after any subclass OnOpen has run.
            OnUserRefresh(user);
            OnOpen(user);
            user.WindowState = WindowState;
        }

        internal virtual void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            
            IsOpen = false;
            
            // If this deactivates the object, OnDisable and so OnComponentDisable fire before
            // components are closed.
            gameObject.SetActive(false);

            if (CurrentUser != null)
            {
                CurrentUser.OnUserUpdate -= OnUserUpdate;
                CurrentUser.OnUserSessionLost -= OnUserSessionLost;
                CurrentUser.OnUserSessionRegained -= OnUserSessionRegained;
                CurrentUser = null;
            }
            
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                
                // Only components still open are closed, mirroring the skip in Open.
                if (!component.IsOpen)
                {
                    continue;
                }
                
                try
                {
                    component.OnComponentClosed();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when trying to close a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
            
            // Runs last, removing listeners and raising OnCloseTab after the components are
            // closed.
            OnClose();
        }

        /// <summary>
        /// Removes the user subscriptions when the tab is destroyed while open, so the user no
        /// longer calls handlers on a destroyed tab.
        /// </summary>
        internal virtual void OnDestroy()
        {
            if (CurrentUser != null)
            {
                CurrentUser.OnUserUpdate -= OnUserUpdate;
                CurrentUser.OnUserSessionLost -= OnUserSessionLost;
                CurrentUser.OnUserSessionRegained -= OnUserSessionRegained;
                CurrentUser = null;
            }
        }

        /// <summary>
        /// Empty hooks for subclasses, called only while open and after the components have been
        /// told of the session change.
        /// </summary>
        internal virtual void User_OnUserSessionLost()
        {
            
        }

        internal virtual void User_OnUserSessionRegained()
        {
            
        }

        /// <summary>
        /// Passes the user to each component's OnComponentUserUpdate without the IsOpen skip that
        /// Open applies; subclasses call this first and then draw their own data.
        /// </summary>
        internal virtual void OnUserRefresh(TALDERENUser user)
        {
            
                foreach (var component in components)
                {
                    if (!component)
                    {
                        TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                        continue;
                    }
                    try
                    {
                        component.OnComponentUserUpdate(user);
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError(message: "There was a problem when refreshing a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                    }
                }
        }

        internal virtual void OnTabEnable()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                try
                {
                    component.OnComponentEnable();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when enabling a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
        }

        internal virtual void OnTabDisable()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                try
                {
                    component.OnComponentDisable();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when disabling a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
        }

        internal virtual void OnOpen(TALDERENUser user)
        {
            // AddListeners is virtual, so a subclass override runs here, and OnOpenTab is raised
            // only once listeners are in place.
            AddListeners();

            OnOpenTab?.Invoke();
        }

        internal virtual void OnClose()
        {
            RemoveListeners();

            OnCloseTab?.Invoke();
        }

        internal virtual void AddListeners()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                try
                {
                    component.OnComponentAddListeners();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when adding listeners to a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
        }
        
        internal virtual void RemoveListeners()
        {
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                try
                {
                    component.OnComponentRemoveListeners();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when removing listeners to a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
        }

        internal virtual void OnTabUpdate()
        {
            // Runs every frame from Update, so an exception that keeps recurring in one component
            // is logged again each frame.
            foreach (var component in components)
            {
                if (!component)
                {
                    TALDERENUtils.PrintWarning(message: "Null component detected!", gameObject, LogIdentifier: "[TALDEREN UI]");
                    continue;
                }
                try
                {
                    component.OnComponentUpdate();
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(message: "There was a problem when updating a component!\n" + e.Message + "\n" + e.StackTrace, LogIdentifier: "[TALDEREN UI]");
                }
            }
        }
    }
}
