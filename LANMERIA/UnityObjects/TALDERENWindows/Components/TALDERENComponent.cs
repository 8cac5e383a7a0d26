/*
 * Base class for the window components. It provides empty lifecycle hooks for subclasses to
 * override, and its open and close hooks record the current user and the IsOpen flag. It also sets
 * the tooltip text and the click warning for the tooltip button, and it shows or hides the
 * component through a CanvasGroup. Subclasses call the base method first in their overrides, so
 * this state stays up to date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LANMERIA.Users;
using LANMERIA.UnityObjects.TALDERENObjects;
using LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
	[DisallowMultipleComponent]
	[Serializable]
	public class TALDERENComponent : MonoBehaviour
	{
		[SerializeField] protected CanvasGroup canvasGroup;

		[Space(10)]
		[SerializeField] protected TALDERENSelectorTooltip componentTooltip;
		[SerializeField] protected Button buttonTooltip;
		[SerializeField] protected GameObject loadingObject;

		[Space(10)]
		protected TALDERENUser CurrentUser;

		//Store which tab this component belongs to, in order to know when it's open
		internal TALDERENTab CurrentTab;
		//Used to check if the component is open or not, and refresh data accordingly
		internal bool IsOpen;

		public virtual void OnComponentEnable()
		{
		}

		public virtual void OnComponentDisable()
		{
		}

		public virtual void OnComponentStart()
		{
		}

		public virtual void OnComponentUpdate()
		{
		}

		public virtual void OnComponentAddListeners()
		{
		}

		public virtual void OnComponentRemoveListeners()
		{
			// The base removal clears the tooltip button, which SetTooltipMessage fills, so
			// overrides must call base to avoid leftover listeners.
			if (buttonTooltip) buttonTooltip.onClick.RemoveAllListeners();
		}

		public virtual void OnComponentUserUpdate(TALDERENUser user)
		{
		}

		public virtual void OnComponentUserSessionRegained(TALDERENUser user)
		{
		}

		public virtual void OnComponentUserSessionLost(TALDERENUser user)
		{
		}

		public virtual void OnComponentOpen(TALDERENUser user)
		{
			IsOpen = true;
			// CurrentUser is set only here, so subclass click handlers that read it depend on the
			// component having been opened first.
			CurrentUser = user;
		}

		public virtual void OnComponentClosed()
		{
			IsOpen = false;
		}

		protected virtual void SetTooltipMessage(string message)
		{
			if (componentTooltip != null)
				componentTooltip.SetMessage(message);

			if (buttonTooltip == null) return;
			// Every call adds another listener that shows the message as a warning. Listeners
			// build up until OnComponentRemoveListeners clears them.
			buttonTooltip.onClick.AddListener(() => { QUDOUI.Warn(message); });
		}

		protected virtual void SetTooltipMessage(string message, string message2)
		{
			// The two messages are joined by a newline in the tooltip text.
			if (componentTooltip != null)
				componentTooltip.SetMessage(message + "\n" + message2);

			if (buttonTooltip == null) return;
			buttonTooltip.onClick.AddListener(() => { QUDOUI.Warn(message); });
		}

		protected virtual void SetTooltipMessage(string message, string message2, string message3)
		{
			if (componentTooltip != null)
				componentTooltip.SetMessage(message);

			if (buttonTooltip == null) return;
			buttonTooltip.onClick.AddListener(() => { QUDOUI.Warn(message); });
		}

		protected virtual void Hide()
		{
			ToggleDisplay(false);
		}

		protected virtual void Show()
		{
			ToggleDisplay(true);
		}

		/// <summary>
		/// Alpha, interactable and blocksRaycasts change together, so a hidden component is
		/// invisible and cannot be clicked while its GameObject stays active. Without a CanvasGroup
		/// this does nothing.
		/// </summary>
		protected void ToggleDisplay(bool status)
		{
			if (canvasGroup == null) return;

			canvasGroup.alpha = status ? 1 : 0;
			canvasGroup.interactable = status;
			canvasGroup.blocksRaycasts = status;
		}
	}
}
