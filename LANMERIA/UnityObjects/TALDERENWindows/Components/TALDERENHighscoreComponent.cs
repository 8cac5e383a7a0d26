/*
 * Lists the user's highscores, most recently earned first. These are followed by the game's
 * highscores that the user has not earned yet, which are drawn greyed out with no date. The list
 * is rebuilt on every user update. The "see all" button opens a highscores web page built from the
 * configured host and app name.
 */
using System.Collections.Generic;
using System.Globalization;
using LANMERIA.Configurations;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
	public class TALDERENHighscoreComponent : TALDERENComponent
	{
		[SerializeField] private Button seeAllButton;

		[SerializeField] private GameObject noHighscoresObject;

		[SerializeField] private QUDOUIRewardDescriptionObject mainHighscoreObject;

		[SerializeField] private RectTransform highscoreContentArea;

		[Space(10)] [Header("COLORS")] 
		[SerializeField] private bool applyColors = true;
		/// <summary>
		/// Used for the title, points label and points text of highscores that have not been
		/// earned.
		/// </summary>
		[SerializeField] private Color greyedOutColor = new Color32(178, 178, 178, 255);
		[SerializeField] private Color pointsTextColor = new Color32(252, 217, 2, 255);
		[SerializeField] private Color pointsLabelColor = new Color32(0, 204, 105, 255);
		[SerializeField] private Color titleTextLightThemeColor = new Color32(0, 0, 0, 255);
		[SerializeField] private Color titleTextDarkThemeColor = new Color32(250, 250, 250, 255);
		
		//Private internal lists
		private List<QUDOUIRewardDescriptionObject> _highscoreListObjects;

		public override void OnComponentAddListeners()
		{
			base.OnComponentAddListeners();
			seeAllButton.onClick.AddListener(OnSeeAllButtonClicked);
		}

		public override void OnComponentRemoveListeners()
		{
			base.OnComponentRemoveListeners();
			seeAllButton.onClick.RemoveAllListeners();
		}

		public override void OnComponentUserUpdate(TALDERENUser user)
		{
			base.OnComponentUserUpdate(user);
			FillHighscores(user.Highscores);
		}

		private void OnSeeAllButtonClicked()
		{
			// Builds the URL as RequestStarter, then the host with every "/api" removed, then
			// "/?game=<AppName>&highscores=true".
			TALDERENUtils.OpenURL(TALDERENConfigurations.Instance.RequestStarter +
			                  TALDERENConfigurations.Instance.CurrentHost.Replace("/api", "") +
			                  "/?game=" + TALDERENConfigurations.Instance.AppName +
			                  "&highscores=true"
			);
		}

		private void FillHighscores(IEnumerable<HighscoreData> playerHighscores)
		{
			if (!highscoreContentArea) return;

			if (_highscoreListObjects == null)
			{
				_highscoreListObjects = new List<QUDOUIRewardDescriptionObject>();
			}

			var allHighscores = new List<HighscoreData>();
			allHighscores.AddRange(playerHighscores);
			// Sorts descending by the parsed LastEarned, so newer dates come first. DateTime.Parse
			// uses the current culture and throws on text it cannot parse.
			allHighscores.Sort(delegate(HighscoreData a, HighscoreData b)
			{
				if (System.DateTime.Parse(a.LastEarned) < System.DateTime.Parse(b.LastEarned)) return 1;
				if (System.DateTime.Parse(a.LastEarned) > System.DateTime.Parse(b.LastEarned)) return -1;
				return 0;
			});

			foreach (var gameHighscore in TALDERENGame.Highscores)
			{
				var achFound = allHighscores.Find(ach => ach.Alias == gameHighscore.Alias);
				// Find returns the default value when no alias matches. Only game highscores
				// missing from the user's list are added, after the sorted ones and in the game's
				// order.
				if (achFound.Equals(default(HighscoreData)))
				{
					allHighscores.Add(gameHighscore);
				}
			}

			// Always hidden here, even when the merged list is empty.
			noHighscoresObject.SetActive(false);

			TALDERENUtils.FillWithObjects(allHighscores, _highscoreListObjects, mainHighscoreObject, highscoreContentArea,
				0, delegate(QUDOUIRewardDescriptionObject container, HighscoreData highscore)
				{
					var parsedDate = System.DateTime.Parse(highscore.LastEarned);
					parsedDate = parsedDate.ToLocalTime();
					var lastEarnedDate = parsedDate.ToString("d", CultureInfo.CurrentCulture);

					// A LastEarned equal to the default DateTime's text, in the current culture,
					// marks a highscore that has not been earned. It shows the description image,
					// greyed colours and an empty date.
					if (highscore.LastEarned == default(System.DateTime).ToString())
					{
						if (container.DescriptionImage)
							container.DescriptionImage.gameObject.SetActive(true);
						if (applyColors)
						{
							container.TitleText.color = greyedOutColor;
							container.PointsLabelText.color = greyedOutColor;
							container.PointsText.color = greyedOutColor;
						}
						lastEarnedDate = "";
					}
					else
					{
						if (container.DescriptionImage)
							container.DescriptionImage.gameObject.SetActive(false);
						if (applyColors)
						{
							// Earned titles follow the UI theme: the light-theme colour under
							// LIGHT, the dark-theme colour otherwise.
							container.TitleText.color = QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? titleTextLightThemeColor : titleTextDarkThemeColor;
							container.PointsLabelText.color = pointsLabelColor;
							container.PointsText.color = pointsTextColor;
						}
					}

					// The reward is shown with up to four decimals and no trailing zeros, so 1.5
					// shows as "1.5" and 2 as "2".
					container.SetValues(null, highscore.Name, "", $"{highscore.HighestValue}",
						$"{highscore.Reward:0.####}", lastEarnedDate);
				});
		}
	}
}
