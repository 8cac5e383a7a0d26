using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The garage's header bar: its title, the quit button of the creation flow, and the state of the
/// app it was last set to, which the preview reads to know where to return.
/// </summary>
public class HeaderComponent : MonoBehaviour
{
    public static HeaderComponent instance;

    public enum HeaderState
    {
        isInMain,
        isInGarageFlow,
        isInGarageEditor
    }

    public HeaderState LastState { get; private set; }

    [SerializeField] private TMP_Text headerText;
    [SerializeField] private Button quitButton;

    /// <summary>
    /// The editor's part of the header, shown while the editor view is open.
    /// </summary>
    public GameObject EditorContent;

    public UnityEvent onQuitRequested = new UnityEvent();

    [Header("Creation views")]
    public NamingNftView nameNFTUI_CreateView;
    public MeshImportView meshImportUI_CreateView;
    public NftObjectsView objects_CreateView;
    public PropertyPointsView propertyPoints_CreateView;
    public ReviewView review_CreateView;
    public GuideSetupView guideView;
    public GameObject tip;

    private void Awake()
    {
        instance = this;
        quitButton.onClick.AddListener(onQuitRequested.Invoke);
    }

    public void SetHeaderText(string text)
    {
        headerText.text = text;
    }

    /// <summary>
    /// The quit button belongs to the creation flow and is hidden on the main screen.
    /// </summary>
    public void HeaderControllerState(HeaderState state)
    {
        LastState = state;
        quitButton.gameObject.SetActive(state != HeaderState.isInMain);
        if (state == HeaderState.isInMain)
        {
            SetHeaderText(string.Empty);
        }
    }
}
