/*
 * One row of the guide list: it shows a default model's image, name and description and carries
 * the model it stands for. GuideHierarchy creates it and calls Initialize, then drives it through
 * OpenGuide, CloseGuide, OpenEditGuide and LoadedGuideState; each of these sets the row's buttons
 * and opacity and selects or clears its model through the guide models handler. Closing a row also
 * raises NextInTutorial on the hierarchy, which is how the step-by-step tour advances.
 */
using Siccity.GLTFUtility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideEntry : MonoBehaviour
{
    //COMPONENT REFERENCES
    [SerializeField] private Image GuideImage;
    [SerializeField] private TextMeshProUGUI GuideTitle;
    [SerializeField] private TextMeshProUGUI GuideDescription;
    [SerializeField] private Button NextGuideButton;
    [SerializeField] private GameObject ButtonContainer;
    [SerializeField] public Button EntryButton;

    //HIERARCHY REFERENCES
    public GuideHierarchy guideHierarchy;

    //GUIDE MODEL
    public GameObject GuideModel;

    /// <summary>
    /// Opacity used for a row the tour has not reached yet.
    /// </summary>
    private float hideAlpha = 0.5f;

    /// <summary>
    /// Stays true until the row has been opened once; CloseGuide dims the row only while it is set.
    /// </summary>
    public bool FristSelection = true;

    public void Initialize(DefaultModelsInfo info, GameObject model, GuideHierarchy hierarchy)
    {
        //CONFIGURATE 
        GuideImage.sprite = info.DefaultModel_Image;
        GuideTitle.text = info.DefaultModel_Name;
        GuideDescription.text = info.DefaultModel_Description;
        ButtonContainer.SetActive(false);
        EntryButton.gameObject.SetActive(false);

        //REFERENCES
        GuideModel = model;
        guideHierarchy = hierarchy;

        //SET UP BUTTONS
        NextGuideButton.onClick.AddListener(CloseGuide);
        // The entry button hands this row to GuideHierarchy.OnEntrySelection rather than opening
        // itself, so the hierarchy can close the other rows first.
        EntryButton.onClick.AddListener(() => { guideHierarchy.OnEntrySelection.Invoke(this); });
        hideAlpha = 0.5f;
        FristSelection = true;

    }

    //HIERARCHY
    public void CloseGuide()
    {
        ButtonContainer.SetActive(false);
        if (FristSelection)
        {
            GuideTitle.alpha = hideAlpha;
            GuideImage.color = new Color(GuideImage.color.r, GuideImage.color.g, GuideImage.color.b, hideAlpha);
            GuideDescription.alpha = hideAlpha;
        }
        else
        {
            GuideTitle.alpha = 1;
            GuideImage.color = new Color(GuideImage.color.r, GuideImage.color.g, GuideImage.color.b, 1);
            GuideDescription.alpha = 1;
        }

        // Clears the selected model, so whatever was selected before this close loses its outline
        // and inspector.
        NftEditor.instance.guideModelsHandler.HandleGuideSelection(null);

        // Raised on every close; GuideHierarchy ignores it once StepTutorialFinished is set, so
        // closes in editing mode do not move the step.
        guideHierarchy.NextInTutorial.Invoke();

        if (guideHierarchy.StepTutorialFinished)
        {
            EntryButton.gameObject.SetActive(true);
        }
    }
    public void OpenGuide()
    {
        ButtonContainer.SetActive(true);
        GuideTitle.alpha = 1;
        GuideImage.color = new Color(GuideImage.color.r, GuideImage.color.g, GuideImage.color.b, 1);
        GuideDescription.alpha = 1;
        NftEditor.instance.guideModelsHandler.HandleGuideSelection(GuideModel);
        FristSelection = false;
    }
    public void OpenEditGuide()
    {
        // The edit button stays hidden while this row is open for editing and comes back through
        // CloseGuide once the tour has finished.
        EntryButton.gameObject.SetActive(false);
        ButtonContainer.SetActive(true);
        NftEditor.instance.guideModelsHandler.HandleGuideSelection(GuideModel);
    }

    public void LoadedGuideState()
    {
        ButtonContainer.SetActive(false);
        EntryButton.gameObject.SetActive(true);
        GuideTitle.alpha = 1;
        GuideImage.color = new Color(GuideImage.color.r, GuideImage.color.g, GuideImage.color.b, 1);
        GuideDescription.alpha = 1;
        NftEditor.instance.guideModelsHandler.HandleGuideSelection(null);
        // Marks the row as seen, so later closes keep it at full opacity.
        FristSelection = false;
    }

}
