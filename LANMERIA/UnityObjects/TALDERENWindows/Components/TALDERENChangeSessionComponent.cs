/*
 * Shows the change-session area only while the current user can switch sessions. Its visibility is
 * checked again on each user update, session regain and session loss. The button asks for a
 * session switch for the user stored when the component was opened.
 */
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
	public class TALDERENChangeSessionComponent : TALDERENComponent
	{
		[SerializeField] private Button changeSessionButton;

		[SerializeField] private GameObject changeSessionArea;
		

		public override void OnComponentAddListeners()
		{
			base.OnComponentAddListeners();
			changeSessionButton.onClick.AddListener(OnSessionSwitchButtonClicked);
		}

		public override void OnComponentRemoveListeners()
		{
			base.OnComponentRemoveListeners();
			changeSessionButton.onClick.RemoveAllListeners();
		}

		public override void OnComponentUserUpdate(TALDERENUser user)
		{
			base.OnComponentUserUpdate(user);
			CheckForSessionSwitch(user);
		}

		public override void OnComponentUserSessionRegained(TALDERENUser user)
		{
			base.OnComponentUserSessionRegained(user);
			CheckForSessionSwitch(user);
		}

		public override void OnComponentUserSessionLost(TALDERENUser user)
		{
			base.OnComponentUserSessionLost(user);
			CheckForSessionSwitch(user);
		}

		private void CheckForSessionSwitch(TALDERENUser user)
		{
			// The area is optional; without it, visibility is simply not managed.
			if (!changeSessionArea) return;
			changeSessionArea.gameObject.SetActive(user.CanSwitchSession);
		}

		private void OnSessionSwitchButtonClicked()
		{
			// CanSwitchSession is checked again at click time, because it may have changed since
			// the area was last shown.
			if (!CurrentUser.CanSwitchSession) return;
			TALDERENUtils.AskForSessionSwitch(CurrentUser);
		}
	}
}
