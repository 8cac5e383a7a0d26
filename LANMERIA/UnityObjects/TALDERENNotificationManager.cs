/*
 * A static popup notification queue: AddNotification records a notification with its sprite and
 * colours resolved from the current UI theme. Tick then shows one at a time on the popup window
 * whenever that window reports it is available. Initialize must run first, because the queue and
 * the window are null until it does.
 */
using System;
using System.Collections.Generic;
using LANMERIA.UnityObjects.TALDERENWindows;
using UnityEngine;

namespace LANMERIA.UnityObjects
{
    public static class TALDERENNotificationManager
    {
        /// <summary>
        /// Used whenever the queued duration is 0 or less, including the default of -1.
        /// </summary>
        private const float DEFAULT_NOTIFICATION_DURATION = 2f;

        private static Queue<NotificationData> _notificationQueue;

        private static TALDERENPopupWindow _currentPopupWindow;

        internal static void Initialize(TALDERENPopupWindow popupWindow)
        {
            // Calling this again swaps the window but keeps any notifications already queued.
            _currentPopupWindow = popupWindow;

            if (_notificationQueue == null)
            {
                _notificationQueue = new Queue<NotificationData>();
            }
        }

        internal static void AddNotification(NotificationType type, string title, string subtitle, float duration = -1, Sprite sprite = null, Action onClickAction = null, Color? backgroundColor = null, Color? outlineColor = null, Color? titleColor = null, Color? subtitleColor = null)
        {
            TALDEREN.CheckForNeededInjections();

            // Light theme resolves to a white background with dark text; dark theme to a dark
            // background with near-white text. Any colour passed in overrides these.
            _notificationQueue.Enqueue(new NotificationData
            {
                Title = title,
                Subtitle = subtitle,
                Duration = duration,
                Sprite = sprite != null
                    ? sprite
                    : GetSpriteForType(type),
                OnClickAction = onClickAction,
                BackgroundColor = backgroundColor ??
                    (QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? new Color32(255, 255, 255, 255) : new Color32(40, 39, 37, 255)),
                OutlineColor = outlineColor ?? Color.clear,
                TitleColor = titleColor ??
                    (QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? new Color32(40, 39, 37, 255) : new Color32(250, 250, 250, 255)),
                SubtitleColor = subtitleColor ??
                    (QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? new Color32(101, 101, 101, 255) : new Color32(237, 237, 237, 255)),
            });
        }

        internal static void Tick()
        {
            // At most one notification is shown per call, in the order added. The rest wait until
            // the window is available again.
            if (_notificationQueue.Count <= 0 || !_currentPopupWindow.IsAvailable)
            {
                return;
            }

            var queuedItem = _notificationQueue.Dequeue();

            _currentPopupWindow
                .SetSprite(queuedItem.Sprite)
                .SetDuration(queuedItem.Duration > 0 ? queuedItem.Duration : DEFAULT_NOTIFICATION_DURATION)
                .SetAction(queuedItem.OnClickAction)
                .SetTitle(queuedItem.Title)
                .SetSubtitle(queuedItem.Subtitle);

            // Desktop UI keeps the window's own colours. Only other layouts apply the resolved
            // colours.
            if (!QUDOUI.IsDesktopUI)
            {
                _currentPopupWindow
                    .SetBackgroundColor(queuedItem.BackgroundColor)
                    .SetOutlineColor(queuedItem.OutlineColor)
                    .SetTitleColor(queuedItem.TitleColor)
                    .SetSubtitleColor(queuedItem.SubtitleColor);
            }

            _currentPopupWindow.Open();
        }

        private static Sprite GetSpriteForType(NotificationType type)
        {
            // Used only when no sprite is passed. WARNING_1 to WARNING_3 depend on the theme and
            // WARNING_4 does not. An unlisted type throws, so nothing is queued.
            switch (type)
            {
                case NotificationType.NORMAL:
                    return QUDOUI.DefaultSprite;

                case NotificationType.ACHIEVEMENT:
                    return QUDOUI.GoldTrophySprite;

                case NotificationType.HIGHSCORE:
                    return QUDOUI.HighscoreSprite;

                case NotificationType.SPENT:
                    return QUDOUI.SpentSprite;

                case NotificationType.EARNED:
                    return QUDOUI.EarnedSprite;

                case NotificationType.WARNING_1:
                    return QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? QUDOUI.WarningOne : QUDOUI.WarningOneDark;

                case NotificationType.WARNING_2:
                    return QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? QUDOUI.WarningTwo : QUDOUI.WarningTwoDark;

                case NotificationType.WARNING_3:
                    return QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? QUDOUI.WarningThree : QUDOUI.WarningThreeDark;
                    
                case NotificationType.WARNING_4:
                    return QUDOUI.WarningFour;

                case NotificationType.WALLET:
                    return QUDOUI.DefaultSprite;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }

    /// <summary>
    /// Holds one queued notification with its sprite and colours already resolved.
    /// </summary>
    internal class NotificationData
    {
        public Sprite Sprite { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public float Duration { get; set; }
        public Action OnClickAction { get; set; }
        public Color BackgroundColor { get; set; }
        public Color OutlineColor { get; set; }
        public Color TitleColor { get; set; }
        public Color SubtitleColor { get; set; }
    }
}
