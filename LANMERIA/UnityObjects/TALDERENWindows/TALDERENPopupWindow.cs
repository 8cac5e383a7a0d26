/*
 * Slide-in notification that closes when its duration runs out, when it is clicked (after running
 * its click action) or when it is swiped upward. OnWindowUpdate watches the popup's anchored
 * position, along x on desktop and along y elsewhere. From that position it tells when the popup
 * has reached its shown place and later when it has moved back out. Only then does it set
 * IsAvailable back to true, so a new notification can reuse the popup. Display time is measured in
 * unscaled time, starting from OnOpen.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

// ReSharper disable CommentTypo

// ReSharper disable once CheckNamespace
namespace LANMERIA.UnityObjects.TALDERENWindows
{
	public sealed class TALDERENPopupWindow : TALDERENWindow,IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[UnityEngine.HeaderAttribute("------ TALDEREN Popup Window ------")]
		[UnityEngine.SpaceAttribute(10)]
		[FormerlySerializedAs("ImageContainer")]
		public Image imageContainer;
		public RectTransform popupTransform;

		[SerializeField]
		private Image notificationBackground;
		[SerializeField]
		private Image notificationOutline;
		
		private Vector2 _dragStartPosition;
		private Vector2 _dragEndPosition;

		private float _displayDuration;
		private float _lastNotificationLaunchTime;
		private Action _currentClickAction;
		
		private bool _isBeingShown;
		
		/// <summary>
		/// False from OnOpen until the popup has moved fully back out, not just until Close is
		/// called.
		/// </summary>
		public bool IsAvailable { get; private set; } = true;

		private bool _shouldOpen;
		private bool _shouldClose;
		
		#region Innate Methods

		internal TALDERENPopupWindow SetSprite(Sprite popUpImage)
		{
			if (QUDOUI.IsDesktopUI) {
				// On desktop, the image's grandparent object is shown only when a sprite is given,
				// because a null Sprite converts to false.
				imageContainer.transform.parent.parent.gameObject.SetActive(popUpImage);
			}

			imageContainer.sprite = popUpImage;
			return this;
		}

		internal TALDERENPopupWindow SetDuration(float duration)
		{
			_displayDuration = duration;
			return this;
		}

		internal TALDERENPopupWindow SetAction(Action onClickAction)
		{
			_currentClickAction = onClickAction;
			return this;
		}

		internal TALDERENPopupWindow SetBackgroundColor(Color color)
		{
			notificationBackground.color = color;
			return this;
		}

		internal TALDERENPopupWindow SetOutlineColor(Color color)
		{
			notificationOutline.color = color;
			return this;
		}

		internal override void OnOpen()
		{
			base.OnOpen();
			_shouldOpen = true;
			_isBeingShown = true;
			IsAvailable = false;
			_lastNotificationLaunchTime = Time.unscaledTime;
		}

		internal override void OnClose()
		{
			base.OnClose();
			
			_isBeingShown = false;
			_displayDuration = 0f;
			_currentClickAction = null;
		}

		#endregion
		
		#region Utility Methods

		internal override void OnWindowUpdate()
		{
			base.OnWindowUpdate();

			var current = popupTransform.anchoredPosition;

			if (_shouldOpen) {
				// Reaching 0 on the active axis means the popup is fully in. From then on, the
				// update waits for it to move out by its own width on desktop, or its height
				// elsewhere. Example: with a height of 120, IsAvailable becomes true once y is 120
				// or more.
				if ((QUDOUI.IsDesktopUI ? current.x : current.y) <= 0f) {
					_shouldOpen = false;
					_shouldClose = true;
				}
			}
			
			if (_shouldClose) {
				if ((QUDOUI.IsDesktopUI ? current.x : current.y) >= (QUDOUI.IsDesktopUI ? popupTransform.rect.width : popupTransform.rect.height)) {
					_shouldClose = false;
					IsAvailable = true;	
				}
			}

			if (!_isBeingShown) {
				return;
			}
			
			// A duration of 0 closes the popup on the first update after opening. That is the
			// value after OnClose, and also the value if SetDuration is never called.
			var passedTime = Time.unscaledTime - _lastNotificationLaunchTime;
			if (passedTime >= _displayDuration) {
				OnNotificationExpired();
				Close();
			}
		}
		
		internal void OnNotificationExpired()
		{
			
		}

		#endregion

		#region Popup Listeners

		internal void OnPopupClicked()
		{
			// Without an action, a click does nothing and the popup stays open. With an action,
			// the popup closes even if the action throws.
			if (_currentClickAction == null) {
				return;
			}

			try {
				_currentClickAction.Invoke();
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was an error when invoking the notification action!\n" + e.Message + "\n" + e.StackTrace);
			}
			OnPopupDismissed();
		}

		internal void OnPopupDismissed()
		{
			Close();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnPopupClicked();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_dragStartPosition = eventData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_dragEndPosition = eventData.position;
			// Screen y grows upward, so only a drag with an upward part dismisses the popup. A
			// zero-length drag normalizes to (0,0) and is ignored.
			var normalized = (_dragEndPosition - _dragStartPosition).normalized;
			if (normalized.y > 0f) {
				OnPopupDismissed();
			}
		}

		/// <summary>
		/// Left empty on purpose: the EventSystem delivers begin-drag and end-drag events only to
		/// objects that also implement IDragHandler.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
		}
		
		#endregion
	}
}
