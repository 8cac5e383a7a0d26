/*
 * Sets the upload screen's starting state on Start. The upload content is shown with its header
 * image on and white text, while the library header image is hidden and its text turned blue.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UploadScreenManager : MonoBehaviour
{
    [Header("Content")]
    [SerializeField] private GameObject uploadContent;
    [SerializeField] private GameObject OurLibraryContent;
    [SerializeField] public GameObject OurLibraryContentRoot;

    [SerializeField] private Button uploadButton;
    [SerializeField] private Image uploadHeaderImage;
    [SerializeField] private TextMeshProUGUI uploadHeaderText;
    [SerializeField] private Button OurLibraryButton;
    [SerializeField] private Button ChooseOpenLibrary;
    [SerializeField] private Image OurLibraryHeaderImage;
    [SerializeField] private TextMeshProUGUI OurLibraryHeaderText;
    [SerializeField] private GameObject OurLibraryTipContent;

    [Header("Garage Colors")]
    [SerializeField] private Color whiteColor;
    [SerializeField] private Color BlueColor;
    
    void Start()
    {
        InitializeContent();
    }
    void InitializeContent()
    {
        // Only the upload side is switched on here, and the library content object keeps whatever
        // active state the scene gives it.
        uploadContent.SetActive(true);
        uploadHeaderImage.enabled = true;
        uploadHeaderText.color = whiteColor;

        OurLibraryHeaderImage.enabled = false;
        OurLibraryHeaderText.color = BlueColor;
       
        // The listener is added once, from Start. A click only activates the library root, and
        // nothing in this class deactivates it or swaps the header colors back.
        ChooseOpenLibrary.onClick.AddListener(() =>
        {
            OurLibraryContentRoot.SetActive(true);
        });
    }
}
