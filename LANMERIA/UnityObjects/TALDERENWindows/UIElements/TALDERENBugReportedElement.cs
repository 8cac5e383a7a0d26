/*
 * Inspector-wired view for one reported-bug entry. It only stores references to its text labels,
 * status images, disclaimer button and status colours, and it exposes each one read-only to
 * internal code that fills and tints the entry. It has no logic of its own.
 */
using LANMERIA.UnityObjects.TALDERENObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENBugReportedElement : TALDERENDisplayElement
    {
        [SerializeField] private TMP_Text bugTitle;
        [SerializeField] private TMP_Text playerName;
        [SerializeField] private TMP_Text bugCategory;
        [SerializeField] private TMP_Text gameVersion;
        [SerializeField] private TMP_Text date;
        [SerializeField] private TMP_Text statusLabelText;
        
        [Space(10)]
        [Header("Status elements")]
        [SerializeField] private Image upperDivider;
        [SerializeField] private Image lowerDivider;
        [SerializeField] private Image statusLabelDivider;
        
        [Space(10)]
        [Header("Buttons")]
        [SerializeField] private Button disclaimerButton;
        
        [Space(10)]
        [Header("Status Colors")]
        [SerializeField] private Color acceptedColor;
        [SerializeField] private Color waitingColor;
        [SerializeField] private Color rejectedColor;

        /// <summary>
        /// Getter-only properties return the serialized objects, so callers can change their
        /// contents but cannot swap the references; a reference not assigned in the Inspector comes
        /// back null.
        /// </summary>
        internal TMP_Text BugTitle => bugTitle;
        internal TMP_Text PlayerName => playerName;
        internal TMP_Text BugCategory => bugCategory;
        internal TMP_Text GameVersion => gameVersion;
        internal TMP_Text Date => date;
        internal TMP_Text StatusLabelText => statusLabelText;
        
        internal Image UpperDivider => upperDivider;
        internal Image LowerDivider => lowerDivider;
        internal Image StatusLabelDivider => statusLabelDivider;

        internal Button DisclaimerButton => disclaimerButton;
        
        internal Color AcceptedColor => acceptedColor;
        internal Color WaitingColor => waitingColor;
        internal Color RejectedColor => rejectedColor;
        
    }
}
