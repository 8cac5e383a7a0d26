/*
 * Wires the two link buttons in Start so that clicking either one opens the same web address in
 * the system browser; the labels and multi-toggle are serialized Inspector references.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using FenveNix.UI;
public class MainGarageView : MonoBehaviour
{
    [Space]
    [SerializeField]
    TMP_Text nftNameLabel;
    [SerializeField]
    TMP_Text weaponTypeLabel;
    [SerializeField]
    TMP_Text headerSubtitle;

    [Space]
    [SerializeField, FormerlySerializedAs("breadcrumb")]
    MultiToggleElement multiToggle;

    [Space]
    [SerializeField]
    Button supportButton;
    [SerializeField]
    Button talderenButton;

    void Start()
    {
        supportButton.onClick.AddListener(() =>
        {
            Application.OpenURL("https://games.talderen.io/");
        });

        talderenButton.onClick.AddListener(() =>
        {
            Application.OpenURL("https://games.talderen.io/");
        });
    }
}
