using System.Collections.Generic;
using UnityEngine;

namespace FenveNix.UI
{
    /// <summary>
    /// A screen that is shown and hidden as a whole. It initializes itself once, the first time it is
    /// shown or hidden, since nothing else calls Initialize.
    /// </summary>
    public class View : MonoBehaviour
    {
        private bool _initialized;

        public virtual void Initialize()
        {
        }

        public virtual void Show(Dictionary<string, object> args = null)
        {
            EnsureInitialized();
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            EnsureInitialized();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills the view from loaded data; views without saved content have nothing to load.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        public virtual void ResetScreen()
        {
        }

        /// <summary>
        /// A view that keeps no saved state has no changes to report.
        /// </summary>
        public virtual bool VerifyIfHadChanges()
        {
            return false;
        }

        public virtual void ResetToLastSavedChanges()
        {
        }

        private void EnsureInitialized()
        {
            if (_initialized)
            {
                return;
            }

            // Set first, so a view that shows or hides itself inside Initialize is not initialized twice.
            _initialized = true;
            Initialize();
        }
    }
}
