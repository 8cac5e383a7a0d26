/*
 * Shows the current game's name, description, genres and website in a window component, filling it
 * first from the cached TALDERENGame.GameInfo and then from a fresh fetch. Opening clears the
 * fields, then either fills them from the cache or shows the loading object, and then starts
 * RefreshData; a user update also calls RefreshData. RefreshData awaits the game info, stops if
 * the tab has closed, and passes the result to FillWindow. It then awaits the game image, shows it
 * and hides the loading object. The _refreshing flag is shared by these entry points so that only
 * one info request runs at a time.
 */
using System;
using LANMERIA.Configurations;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENAboutGameComponent : TALDERENComponent
    {
        [SerializeField] private TMP_Text gameName = default;
        [SerializeField] private Image gameImage = default;
        [SerializeField] private TMP_Text gameDescription = default;
        [SerializeField] private TMP_Text gameWebsite = default;
        [SerializeField] private Button gameWebsiteButton = default;
        [Space(10)]
        [SerializeField] private TMP_Text genreLabel = default;
        /// <summary>
        /// One text per genre slot; FillWindow and ClearWindow show or hide each text's grandparent
        /// GameObject, so every text must sit two levels below its slot object.
        /// </summary>
        [SerializeField] private TMP_Text[] gameGenres = default;
        [Header("Override Settings")]
        [SerializeField] private bool UseCustomDescription = false;
        [TextArea]
        [SerializeField] private string CustomDescription = default;
        
        // non inspector
        private bool _refreshing = false;
        
        #region Base Methods
        public override void OnComponentOpen(TALDERENUser user) {
            base.OnComponentOpen(user);

            // Clearing first blanks the texts and hides the genre slots, so a reopened window
            // never shows values from an earlier fill.
            ClearWindow();
            
            if (TALDERENGame.GameInfo == null)
            {
                if (loadingObject) loadingObject.SetActive(true);
            }
            else
            {
                FillWindow(TALDERENGame.GameInfo);
            }

            // Refreshes even when cached info was just shown, so the window is updated again once
            // the request returns.
            RefreshData();
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();
            ClearWindow();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
            RefreshData();
        }
        #endregion

        private async void RefreshData()
        {
            // since this class is shared between the desktop and mobile version
            // it may try to refresh twice as soon as it's open.
            if (_refreshing) return;

            if (loadingObject) loadingObject.SetActive(true);

            _refreshing = true;

            // get the info
            GameInfo gameInfo = await TALDERENGame.GetGameInfo();
            if (!CurrentTab.IsOpen)
            {
                // the tab was closed by the time the info was retrieved.
                _refreshing = false;
                return;
            }

            // The flag is cleared before the image fetch, so a new info refresh may start while
            // the image is still loading.
            _refreshing = false;
            FillWindow(gameInfo);

            // get the image
            Sprite gameSprite = await TALDERENGame.GetGameImage();

            // assign it to the image
            gameImage.sprite = gameSprite;
            // A white tint shows the sprite in its own colors.
            gameImage.color = Color.white;

            if (loadingObject) loadingObject.SetActive(false);
        }

        private void FillWindow(GameInfo gameInfo)
        {
            if (gameInfo == null) return;

            // Falls back to Name when DisplayName is null or empty.
            gameName.text = string.IsNullOrEmpty(gameInfo.DisplayName)? gameInfo.Name : gameInfo.DisplayName;
            gameDescription.text = UseCustomDescription? CustomDescription : gameInfo.Description;

            string strGenre = "";
            // Joins the names with ", " and adds no trailing separator: genres Action and Puzzle
            // give "Action, Puzzle", and no genres give an empty string.
            for (int i = 0; i < gameInfo.Genres.Length; i++)
                strGenre += $"{gameInfo.Genres[i].Name}{(i == (gameInfo.Genres.Length - 1)? "" : ", ")}";

            if (gameGenres != null && gameGenres.Length > 0)
            {
                // Hides every slot first, so slots left over from a longer earlier genre list
                // disappear.
                foreach (TMP_Text text in gameGenres)
                    text.transform.parent.parent.gameObject.SetActive(false);

                for (int i = 0; i < gameInfo.Genres.Length; i++)
                {
                    // When there are more genres than slots, gameGenres[i] throws and the empty
                    // catch skips that genre, so the extra genres appear only in genreLabel.
                    try
                    {
                        var genre = gameInfo.Genres[i];
                        var text = gameGenres[i];

                        text.text = genre.Name;
                        text.transform.parent.parent.gameObject.SetActive(true);
                    }
                    catch
                    {
                    }
                }
            }

            // this is if we have a generic object that shows the genre labels separated by comma
            if (genreLabel)
                genreLabel.text = strGenre;
            
            gameWebsite.text = gameInfo.Website;
            // Removing the old listeners keeps a single handler across repeated fills; the lambda
            // captures this gameInfo, so the button opens the most recently filled website.
            gameWebsiteButton.onClick.RemoveAllListeners();
            gameWebsiteButton.onClick.AddListener(() => TALDERENUtils.OpenURL(gameInfo.Website));
        }

        private void ClearWindow()
        {
            gameName.text = "";
            gameDescription.text = "";
            gameWebsite.text = "";
            
            foreach (TMP_Text text in gameGenres)
                text.transform.parent.parent.gameObject.SetActive(false);
        }
    }
}
