/*
 * Shows the reward range for valid bug reports and the running build's version. Its button opens
 * the new-report window, but only when bug reporting is enabled and the code is not running in the
 * Unity Editor. The labels are refreshed on open and on every user update.
 */
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
	public class TALDERENBugRewardReportComponent : TALDERENComponent
	{
		[SerializeField] private Button reportNewBugButton;

		[SerializeField] private TMP_Text minBugReward;

		[SerializeField] private TMP_Text maxBugReward;

		[SerializeField] private TMP_Text gameVersionLabel;

		private readonly string rewardValueMessage =
			$"The game developer will decide if your report is valid or not. If it’s valid, you’ll be rewarded within the defined values.";

		public override void OnComponentOpen(TALDERENUser user)
		{
			base.OnComponentOpen(user);
			UpdateData();
		}


		public override void OnComponentUserUpdate(TALDERENUser user)
		{
			base.OnComponentUserUpdate(user);
			UpdateData();
		}

		/// <summary>
		/// The version label always shows Application.version. The reward labels show "0" and "0"
		/// when bug reporting is off; otherwise they show the game's configured minimum and maximum
		/// rewards.
		/// </summary>
		private void UpdateData()
		{
			SetTooltipMessage(rewardValueMessage);
			gameVersionLabel.text = Application.version;
			if (!TALDERENGame.HasBugReportEnabled)
			{
				minBugReward.text = "0";
				maxBugReward.text = "0";
				return;
			}
			
			minBugReward.text = TALDERENGame.MinBugReportReward.ToString();
			maxBugReward.text = TALDERENGame.MaxBugReportReward.ToString();
		}

		public override void OnComponentAddListeners()
		{
			base.OnComponentAddListeners();
			reportNewBugButton.onClick.AddListener(delegate
			{
				// With reporting disabled, the click does nothing at all.
				if (!TALDERENGame.HasBugReportEnabled)
				{
					return;
				}
				else
				{
					// Inside the Editor, a warning window is shown in place of the report window.
					// Its accept callback is empty, so pressing Ok only closes it.
					if (Application.isEditor)
					{
						QUDOUI.WarningWindow.SetPermissionCallback(delegate(bool isAccepted) { })
							.SetAcceptButtonText("Ok").SetTitle("Bug Report")
							.SetSubtitle("This feature is unavailable in the Editor. Please build your game first!")
							.Open();
					}
					else
					{
						QUDOUI.OpenNewBugReportWindow();
					}
				}
			});
		}

		public override void OnComponentRemoveListeners()
		{
			base.OnComponentRemoveListeners();
			reportNewBugButton.onClick.RemoveAllListeners();
		}
	}
}
