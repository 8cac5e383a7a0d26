/*
 * Base class for accept/decline dialogs. On open, the accept and decline buttons, and the outside
 * click area when that is allowed, are wired to OnAccepted and OnDeclined. These pass true or
 * false to the permission callback and then close the window. Callers set button labels, the
 * loading indicator, manual closing, listener removal after accept and an expiry countdown through
 * chained setters before opening. OnWindowUpdate runs the countdown, and expiry counts as a
 * decline. OnClose resets every setting, so each open starts from defaults and the setters must be
 * called again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
	public class TALDERENPermissionWindow : TALDERENWindow
	{
		[UnityEngine.HeaderAttribute("------ TALDEREN Permission Window ------")]
		[UnityEngine.SpaceAttribute(10)]
		
		[SerializeField]
		protected Button acceptButton;
		[SerializeField]
		protected Button declineButton;
		
		[SerializeField]
		protected TextMeshProUGUI acceptButtonText;
		[SerializeField]
		protected TextMeshProUGUI declineButtonText;
		
		[SerializeField]
		[UnityEngine.SpaceAttribute(10)]
		protected GameObject loadingObject;
		
		/// <summary>
		/// Gets true on accept and false on decline or expiry. Exceptions it throws are logged, so
		/// the closing step after it still runs.
		/// </summary>
		internal Action<bool> _permissionAction;
		private Action _onExpired;
		
		private bool _isManualClose;
		private bool _clearListenersAfterAccept;
		
		internal float CurrentWindowExpiration;
		internal bool ShouldExpire;

		#region Innate Methods

		internal override void OnOpen()
		{
			base.OnOpen();
			RestoreListeners();
		}
		
		internal override void OnClose()
		{
			base.OnClose();
			ClearListeners();

			_permissionAction = null;
			_onExpired = null;
			_isManualClose = false;
			_clearListenersAfterAccept = false;
			CurrentWindowExpiration = 0f;
			ShouldExpire = false;
			
			SetLoading(false);
		}
		internal override void OnWindowUpdate()
		{
			base.OnWindowUpdate();
			
			if (!ShouldExpire) {
				//No need to count down if there's no duration to expire
				return;
			}
			
			// Unscaled time keeps the countdown running while Time.timeScale is 0. Example: after
			// SetExpiration(5) at 60 fps, about 0.0167 is subtracted each frame, so the value
			// reaches 0 after roughly 300 frames; OnExpired then runs the expiry action and
			// declines.
			CurrentWindowExpiration -= Time.unscaledDeltaTime;
			if (CurrentWindowExpiration <= 0f) {
				OnExpired();
			}
		}

		internal override void OnDestroy()
		{
			base.OnDestroy();
			ClearListeners();
		}

		#endregion

		#region Listeners

		internal void ClearListeners()
		{
			if (acceptButton) {
				acceptButton.onClick.RemoveAllListeners();
			}
			if (declineButton) {
				declineButton.onClick.RemoveAllListeners();
			}
			
			//External close options
			if (canBeClickedOutside && outsideButtonClick) {
				outsideButtonClick.onClick.RemoveAllListeners();
			}
		}
		internal void RestoreListeners()
		{
			// Clearing first stops repeated opens from adding duplicate handlers to the same
			// buttons.
			ClearListeners();
			
			if (acceptButton) {
				acceptButton.onClick.AddListener(OnAccepted);
			}
			if (declineButton) {
				declineButton.onClick.AddListener(OnDeclined);
			}

			//External close options
			if (canBeClickedOutside && outsideButtonClick) {
				outsideButtonClick.onClick.AddListener(OnDeclined);
			}
		}

		#endregion
		
		#region Utility Methods

		internal virtual void OnExpired()
		{
			try {
				_onExpired?.Invoke();
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was an error when invoking the 'onExpired' action!\n" + e.Message + "\n" + e.StackTrace, this);
			}

			OnDeclined();
		}
		
		internal virtual void OnAccepted()
		{
			// Removing the listeners before the callback runs makes further clicks do nothing.
			// This matters mainly with manual closing, where the window stays open after
			// accepting.
			if (_clearListenersAfterAccept) {
				ClearListeners();
			}
			try {
				_permissionAction?.Invoke(true);
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was an error when invoking the permission action!\n" + e.Message + "\n" + e.StackTrace, this);
			}

			// With manual closing, the caller has to close the window. Declining and expiry always
			// close it.
			if (_isManualClose) {
				return;
			}

			Close();
		}

		internal virtual void OnDeclined()
		{
			try {
				_permissionAction?.Invoke(false);
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was an error when invoking the permission action!\n" + e.Message + "\n" + e.StackTrace, this);
			}

			Close();
		}

		internal TALDERENPermissionWindow ClearListenersAfterAccept()
		{
			_clearListenersAfterAccept = true;
			return this;
		}

		internal TALDERENPermissionWindow SetAcceptButtonText(string text)
		{
			if (acceptButtonText) {
				acceptButtonText.text = text;
			}
			else {
				TALDERENUtils.PrintError("There's no text for the accept button!", this);
			}
			return this;
		}

		/// <summary>
		/// A missing loading object is reported only when loading is turned on, so the
		/// SetLoading(false) call in OnClose logs nothing.
		/// </summary>
		internal TALDERENPermissionWindow SetLoading(bool loadingStatus)
		{
			if (loadingObject) {
				loadingObject.SetActive(loadingStatus);
			}
			else {
				if (loadingStatus) {
					TALDERENUtils.PrintError("There's no loading object!", this);
				}
			}
			return this;
		}
		
		internal TALDERENPermissionWindow SetDeclineButtonText(string text)
		{
			if (declineButtonText) {
				declineButtonText.text = text;
			}
			else {
				TALDERENUtils.PrintError("There's no text for the decline button!", this);
			}
			return this;
		}
		
		internal TALDERENPermissionWindow SetPermissionCallback(Action<bool> callback)
		{
			_permissionAction = callback;
			return this;
		}
		internal TALDERENPermissionWindow SetManualClosure()
		{
			_isManualClose = true;
			return this;
		}
		internal TALDERENPermissionWindow SetExpiration(float expiration)
		{
			CurrentWindowExpiration = expiration;
			// A duration of zero or less turns expiry off.
			ShouldExpire = expiration > 0f;
			return this;
		}
		internal TALDERENPermissionWindow SetExpirationAction(Action onExpired)
		{
			_onExpired = onExpired;
			return this;
		}
		
		#endregion
	}
}
