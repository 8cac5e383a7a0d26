/*
 * When the main-menu tutorial button is pressed, shows a warning dialog and opens the configured
 * video address only if the user confirms. The listener is added in Awake and removed in
 * OnDestroy. The dialog is queued through GarageWindow.AddMessage, and its callback's boolean
 * argument decides whether the video opens.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_UI : MonoBehaviour
{

    [SerializeField]
    private Button OnMainMenuTutorialButton;
    [SerializeField]
    private string YoutubeVideo= "https://www.youtube.com/watch?v=HihyyWu0ovw";

    private void Awake()
    {
        OnMainMenuTutorialButton.onClick.AddListener(OpenMessageWindow);


    }

    private void OnDestroy()
    {
        OnMainMenuTutorialButton.onClick.RemoveAllListeners();
    }

    public void OpenMessageWindow()
    {
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
        {
            MessageType = GarageWindow.DisplayMessageType.WARNING,
            Title = "Open Tutorial Video?",
            Subtitle = "You are about to be redirected to Youtube to watch the Tutorial Video. Do you wish to continue?",
            PositiveMessage = "YES",
            NegativeMessage = "CANCEL",
            OnConfirmedAction = new Action<bool>((sucess) =>
            {
                // A false result leaves the application where it is.
                if (sucess)
                {
                    OpenVideo();
                }
            })
        });

    }

    private void OpenVideo()
    {
        Application.OpenURL(YoutubeVideo);
    }
}
