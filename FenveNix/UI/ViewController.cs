/*
 * Registers itself as the static instance while enabled, and clears that instance on disable if it
 * is still this object. On the first enable it looks for a HoverController among its children,
 * keeps the first one found, and logs when there are several or none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveNix.UI
{
    public class ViewController : MonoBehaviour
    {
        private static ViewController _instance;

        [SerializeField]
        private List<View> views;
        
        private HoverController _hoverController;
        private bool _initialized = false;

        private void OnEnable()
        {
            _instance = this;
            Initialize();
        }

        private void OnDisable()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private void Initialize()
        {
            // Stops the lookup from repeating when the object is disabled and enabled again.
            if (_initialized)
            {
                return;
            }
            
            InitializeHoverController();
            _initialized = true;
        }

        private void InitializeHoverController()
        {
            // GetComponentsInChildren also searches this object and, by default, skips inactive
            // children.
            HoverController[] controllers = GetComponentsInChildren<HoverController>();
            
            if (controllers != null && controllers.Length > 0)
            {
                if (controllers.Length > 1)
                {
                    Debug.LogWarning("Multiple hover controllers found inside the view controller!", gameObject);
                }

                _hoverController = controllers[0];
                return;
            }
            
            Debug.LogError("No hover controller found!", gameObject);
        }

    }
}
