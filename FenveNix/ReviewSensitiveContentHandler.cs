/*
 * Shows which sensitive-content tags the garage's current NFT carries. Start creates one label for
 * each entry in the IGA_Tags_Sensitive TagsData resource, hides its toggle, marks it unselected
 * and records it by tag name. Every later update hides the labels whose name is missing from the
 * NFT's SensitiveContent list, then shows and selects the rest.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ReviewSensitiveContentHandler : MonoBehaviour
{
    public GameObject sensitiveContentLabel;
    
    public Transform sensitiveContentRoot;

    private Dictionary<string, (GameObject, TMP_Text)> _createdSensitiveLabels;
    private TagsData tagsSensitiveData;

    private void Start()
    {
        // The Add below throws if two entries in the resource share a Name.
        _createdSensitiveLabels = new Dictionary<string, (GameObject, TMP_Text)>();
        tagsSensitiveData = Resources.Load<TagsData>("IGA_Tags_Sensitive");
        if (tagsSensitiveData == null)
        {
            Debug.LogError("NFT property points resource not found!");
        }
        
        foreach (TagsData.TagsInformation content in tagsSensitiveData.SensitiveContent)
        {
            GameObject sensitiveContent = Instantiate(sensitiveContentLabel, sensitiveContentRoot);
            sensitiveContent.GetComponentInChildren<UnityEngine.UI.Toggle>().gameObject.SetActive(false);
            sensitiveContent.GetComponent<SensitiveContentInfo>().selectedToggle.SetActive(true);
            sensitiveContent.GetComponent<SensitiveContentInfo>().SelectedSensitiveContent_UploadScreen(false);
            
            TMP_Text text = sensitiveContent.GetComponentInChildren<TMP_Text>();
            text.text = content.Name;

            _createdSensitiveLabels.Add(content.Name,
                (sensitiveContent.GetComponent<SensitiveContentInfo>().gameObject, text));
        }
        
        // OnEnable runs before Start on first activation, while the dictionary is still null, so
        // this call does the first real update.
        UpdateSensitiveContent();
    }

    private void HandleSensitiveContentLabels(List<string> enabledSensitiveContent)
    {
        // A null list leaves every label as it was, while an empty list hides them all.
        if (enabledSensitiveContent == null) return;

        if (_createdSensitiveLabels != null)
        {
            foreach (KeyValuePair<string, (GameObject, TMP_Text)> sensitiveLabel in _createdSensitiveLabels)
            {
                // Se a lista atual não possui a unidade que existe na label, ela será desativada.
                if (!enabledSensitiveContent.Contains(sensitiveLabel.Key))
                {
                    sensitiveLabel.Value.Item1.SetActive(false);
                }
                else
                {
                    sensitiveLabel.Value.Item1.GetComponent<SensitiveContentInfo>().SelectedSensitiveContent_UploadScreen(enabledSensitiveContent.Contains(sensitiveLabel.Key));
                    sensitiveLabel.Value.Item1.SetActive(true);
                }
            }
        }
    }

    private void OnEnable()
    {
        UpdateSensitiveContent();
    }

    private void UpdateSensitiveContent()
    {
        // Nothing changes when the garage has no current NFT.
        if (GarageStorageData.Instance.GetCurrentNFT() != null)
        {
            NftDetails currentNfts = GarageStorageData.Instance.GetCurrentNFT();

            HandleSensitiveContentLabels(currentNfts.SensitiveContent);
        }
    }
}
