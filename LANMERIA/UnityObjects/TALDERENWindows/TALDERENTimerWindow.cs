/*
 * Shows the countdown of an expiring permission window every frame and resets the label to zero on
 * close.
 */
using System;
using TMPro;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENTimerWindow : TALDERENPermissionWindow
    {
#region Variables

        [Header("------ TALDEREN Timer Window ------")] [Space(10)] [SerializeField]
        private TMP_Text timerLabel;

#endregion

#region Methods

        internal override void OnWindowUpdate()
        {
            base.OnWindowUpdate();

            if (!ShouldExpire)
                return;

            // E.g. 75 seconds left shows as 01 : 15.
            timerLabel.text = TimeSpan.FromSeconds(CurrentWindowExpiration).ToString(@"mm\ \:\ ss");
        }

        internal override void OnClose()
        {
            base.OnClose();
            timerLabel.text = "00 : 00";
        }

#endregion
    }
}
