/*
 * Fills a confirm/decline dialog from a message, tints it by message type and reports the user's
 * choice. The DisplayMessage overload forwards its fields to the full overload. That overload
 * stores the callback, sets the texts, looks up the color set whose MessageType matches, and
 * rewires both buttons. A click on either button runs DismissWindow, which passes true or false to
 * the stored callback and then raises OnWindowDismissed so the owner can react.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AlertWindow : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text subtitle;
    public TMP_Text positiveMessage;
    public TMP_Text negativeMessage;
    public Button positiveButton;
    public Button negativeButton;

    [Space]
    public Graphic outline;

    [Space]
    public List<AlertWindowColors> alertColors;

    [Serializable]
    public class AlertWindowColors
    {
        /// <summary>
        /// Key Initialize uses to pick this color set; when several entries share a type, the first
        /// one in the list wins.
        /// </summary>
        public GarageWindow.DisplayMessageType MessageType;
        public Color acceptButtonColor;
        public Color declineButtonColor;
        public Color outlineColor;
        public Color titleColor;

    }

    /// <summary>
    /// Raised after the confirm callback on every dismissal, positive or negative.
    /// </summary>
    public Action OnWindowDismissed;
    Action<bool> storedConfirmedAction;

    public void Initialize(GarageWindow.DisplayMessage message)
    {
        Initialize(message.MessageType, message.Title, message.Subtitle, message.PositiveMessage, message.NegativeMessage, message.OnConfirmedAction);
    }

    public void Initialize(GarageWindow.DisplayMessageType messageType, string title, string subtitle, string positiveMessage, string negativeMessage, Action<bool> onConfirmedAction)
    {
        storedConfirmedAction = onConfirmedAction;

        this.title.text = title;
        this.subtitle.text = subtitle;

        // An empty label leaves the button text already in the prefab in place rather than
        // blanking it.
        if (!string.IsNullOrEmpty(positiveMessage))
            this.positiveMessage.text = positiveMessage;
        if (!string.IsNullOrEmpty(negativeMessage))
            this.negativeMessage.text = negativeMessage;

        var colors = alertColors.FirstOrDefault(x => x.MessageType == messageType);
        if (colors == null)
            Debug.LogError($"No alert window colors defined for message type: {messageType}");
        else
        {
            this.title.color = colors.titleColor;
            positiveButton.targetGraphic.color = colors.acceptButtonColor;
            negativeButton.targetGraphic.color = colors.declineButtonColor;
            outline.color = colors.outlineColor;
        }

        // Listeners are cleared first so a reused window does not also fire callbacks from an
        // earlier message.
        positiveButton.onClick.RemoveAllListeners();
        positiveButton.onClick.AddListener(() => DismissWindow(true));
        // An empty negative message makes a single-button alert: the decline button is hidden and
        // its listeners are left as they were.
        if (string.IsNullOrEmpty(negativeMessage))
        {
            negativeButton.gameObject.SetActive(false);
        }
        else
        {
            negativeButton.gameObject.SetActive(true);
            negativeButton.onClick.RemoveAllListeners();
            negativeButton.onClick.AddListener(() => DismissWindow(false));
        }
    }

    void DismissWindow(bool isPositive)
    {
        storedConfirmedAction?.Invoke(isPositive);
        OnWindowDismissed?.Invoke();
    }


}
