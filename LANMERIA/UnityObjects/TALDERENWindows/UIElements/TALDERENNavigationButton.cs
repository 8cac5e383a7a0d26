/*
 * Turns a Button click or a Toggle change into a single OnClick callback that receives this
 * navigation button. Missing references are filled from components on the same GameObject when it
 * is enabled. Listeners are attached then and removed on disable, and exceptions thrown by the
 * callback are logged instead of being passed on.
 */
using System;
using LANMERIA.Configurations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENNavigationButton : MonoBehaviour
    {
        [SerializeField] private bool ignoreAutoSelection;
        
        public string TabToOpen;
        public TMP_Text Title;
        public Image Image;
        public Button Button;
        public Toggle Toggle;
        public CanvasGroup CanvasGroup;

        public Action<TALDERENNavigationButton> OnClick;
        internal bool IgnoreAutoSelection => ignoreAutoSelection;
        
        private void OnEnable()
        {
        	if(!Title)
		    {
			    Title = GetComponent<TMP_Text>();
		    }

		    if (!Image)
		    {
		    	Image = GetComponent<Image>();
		    }
		    
		    if (!Button)
		    {
		    	Button = GetComponent<Button>();
		    }
		    if (!CanvasGroup)
		    {
		    	CanvasGroup = GetComponent<CanvasGroup>();
		    }
		    if (!Toggle)
		    {
		    	Toggle = GetComponent<Toggle>();
		    }
		    
		    if(Button)
		    {
		    	Button.onClick.AddListener(OnConfirmed);
		    }

		    // onValueChanged fires both when the toggle is checked and when it is unchecked, so
		    // turning it off also invokes OnClick.
		    if (Toggle)
		    {
		    	Toggle.onValueChanged.AddListener(OnToggleChanged);
		    }

		    // Under the iOS layout, a button whose tab is "Products" deactivates itself; Unity
		    // then calls OnDisable, which removes the listeners just added.
		    if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.IOS && (TabToOpen.Equals("Products")))
		    {
			    gameObject.SetActive(false);
		    }
        }

		

		private void OnDisable()
		{
			if (Button)
			{
				Button.onClick.RemoveListener(OnConfirmed);
			}

			if (Toggle)
			{
				Toggle.onValueChanged.RemoveListener(OnToggleChanged);
			}
		}

		private void OnToggleChanged(bool x)
		{
			OnConfirmed();
		}

		private void OnConfirmed()
		{
			try
			{
				OnClick?.Invoke(this);
			}
			catch (Exception e)
			{
				TALDERENUtils.PrintError("There was an error when invoking confirmation on a TALDEREN nav object!\n" + e.Message + "\n" + e.StackTrace);
			}
		}
    }
}
