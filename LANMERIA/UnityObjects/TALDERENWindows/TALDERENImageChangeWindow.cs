/*
 * Lets the user pick a new profile image from the image IDs of all available games and apply it.
 * OnOpen registers the accept handler, creates a fresh cancellation source and starts
 * LoadProfileImages. That method flattens the IDs, fills a reused list of buttons and requests
 * each texture with that source, building sprites through QUDOUI.Jobs. Clicking a button records
 * it as the selection and disables only that button. Accepting sends just the new image ID through
 * ChangeDetails. OnClose removes the accept handler and cancels the image requests made with that
 * source.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using LANMERIA.UnityObjects.TALDERENObjects;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENImageChangeWindow : TALDERENPermissionWindow
    {
        [Header("------ TALDEREN Image Change Window ------")]
        [Space(10f), SerializeField]
        private GameObject profileImagesContent;

        [SerializeField]
        private TALDERENProfileImageObject profileImageObject;

        [SerializeField]
        private GameObject windowLoadingObject;

        private string _currentlySelectedImageID;
        private List<TALDERENProfileImageObject> _currentImageSelectionButtons;
        private CancellationTokenSource _imageLoadingTokenSource;

        internal override void OnOpen()
        {
            base.OnOpen();
            AddListeners();

            // The button list is created once, kept across openings and handed to FillWithObjects
            // on every load.
            if (_currentImageSelectionButtons == null)
            {
                _currentImageSelectionButtons = new List<TALDERENProfileImageObject>();
            }

            // A new source is needed on each open because OnClose cancels the previous one.
            _imageLoadingTokenSource = new CancellationTokenSource();
            LoadProfileImages();
        }

        internal override void OnClose()
        {
            base.OnClose();
            RemoveListeners();
            // Signals cancellation to the texture requests that were started with this source.
            _imageLoadingTokenSource.Cancel();
        }

        private void AddListeners()
        {
            acceptButton.onClick.AddListener(OnImageChangeAcceptButtonClicked);
        }

        private void RemoveListeners()
        {
            acceptButton.onClick.RemoveAllListeners();
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            RemoveListeners();
        }

        private async void LoadProfileImages()
        {
            windowLoadingObject.SetActive(true);

            var gameImages = await TALDERENUtils.GetImagesAvailable();
            List<string> imageIDs = new List<string>();
            foreach (var gameImage in gameImages)
            {
                // Games with a null or empty ID array add nothing. IDs keep game order, e.g. games
                // with [a, b] and [c] give a, b, c.
                if (gameImage.ImageIDs != null && gameImage.ImageIDs.Length > 0)
                {
                    foreach (var imagesForOneGame in gameImage.ImageIDs)
                    {
                        imageIDs.Add(imagesForOneGame);
                    }
                }
            }

            windowLoadingObject.SetActive(false);

            // The selection starts at the current image, so accepting without clicking another
            // image only warns that nothing changed.
            _currentlySelectedImageID = CurrentUser.ImageID;

            TALDERENUtils.FillWithObjects(imageIDs, _currentImageSelectionButtons, profileImageObject,
                profileImagesContent.transform, 50, (profileObject, image) =>
                {
                    profileObject.LoadingProfileImageObject.SetActive(true);
                    TALDERENLogin.GetImageByID(image, (texture) =>
                    {
                        // With no texture, the loading indicator for that button stays on.
                        if (!texture)
                        {
                            return;
                        }

                        QUDOUI.Jobs.Enqueue(() =>
                        {
                            profileObject.LoadingProfileImageObject.SetActive(false);

                            // The sprite covers the whole texture, with its pivot at the centre.
                            profileObject.ProfileImage.sprite =
                                Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height),
                                    Vector2.one * 0.5f);
                        });
                    }, _imageLoadingTokenSource);
                    
                    // OnImageChangeButtonClicked matches buttons by StoredImageID, so it is set on
                    // every filled button.
                    profileObject.StoredImageID = image;
                    if (image == CurrentUser.ImageID)
                    {
                        // Disables the current image's button; any other button, reused or new,
                        // is enabled.
                        profileObject.ProfileButton.interactable = false;
                    }
                    else
                    {
                        profileObject.ProfileButton.interactable = true;
                    }

                    // Clearing first keeps a reused button from also firing the handler of the
                    // image it showed before.
                    profileObject.ProfileButton.onClick.RemoveAllListeners();
                    profileObject.ProfileButton.onClick.AddListener(() => { OnImageChangeButtonClicked(image); });
                });
        }

        private void OnImageChangeAcceptButtonClicked()
        {
            if (_currentlySelectedImageID == CurrentUser.ImageID)
            {
                QUDOUI.Warn("No changes were made", null, false);
                return;
            }

            SetLoading(true);

            CurrentUser.ChangeDetails("", "",
                new TALDERENLogin.NewProfileEdit { NewImageID = _currentlySelectedImageID },
                (success, errorMessage) =>
                {
                    SetLoading(false);

                    // The warning shows either way: "Changes applied" on success, otherwise the
                    // returned error message, with the window left open on failure.
                    if (success)
                    {
                        Close();
                    }

                    QUDOUI.Warn(success ? "Changes applied" : errorMessage, null, false);
                });
        }

        private void OnImageChangeButtonClicked(string imageID)
        {
            foreach (var imageSelectionButton in _currentImageSelectionButtons)
            {
                // E.g. clicking image b among a, b, c disables only b's button and re-enables a
                // and c, so the current image can be picked again.
                if (imageSelectionButton.StoredImageID == imageID)
                {
                    _currentlySelectedImageID = imageID;
                    imageSelectionButton.ProfileButton.interactable = false;
                }
                else
                {
                    imageSelectionButton.ProfileButton.interactable = true;
                }
            }
        }
    }
}
