/*
 * Builds one tag object per sensitive-content entry of the TagsData asset loaded from Resources,
 * then reads, loads and clears the toggles on those objects. Initialize must run first, because it
 * fills two collections. One is a list of toggle and label pairs, used to read which tags are
 * marked. The other is a list of SensitiveContentInfo components, used for loading and resetting.
 * Saved data is matched to the UI by the displayed label text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class SensitiveContentManager : MonoBehaviour
{
    //Sensitive Content=
    public Transform sensitiveContentRoot;
    /// <summary>
    /// Prefab instantiated once per entry under sensitiveContentRoot.
    /// </summary>
    public GameObject sensitiveContentTag;
    /// <summary>
    /// Stays null until Initialize runs, and GetMarkedSensitiveContentTags returns null in that
    /// case.
    /// </summary>
    public List<(Toggle, TMP_Text)> _createdSensitiveContentToggles;

    TagsData ContentTagsdata;

    //Stores the objects created for the sensitive content tags.
    public List<SensitiveContentInfo> _createdSensitiveContentInfo;

    public void Initialize()
    {
        ContentTagsdata = Resources.Load<TagsData>("IGA_Tags_Sensitive");
        _createdSensitiveContentToggles = new List<(Toggle, TMP_Text)>();
        foreach (TagsData.TagsInformation tag in ContentTagsdata.SensitiveContent)
        {
            GameObject newTag = Instantiate(sensitiveContentTag, sensitiveContentRoot);
            TMP_Text text = newTag.GetComponentInChildren<TMP_Text>();
            Toggle toggle = newTag.GetComponentInChildren<Toggle>();
            // The label gets the entry's Name, and that string is what later loading and reporting
            // match on.
            text.text = tag.Name;
            // Only instances carrying SensitiveContentInfo on their root join the info list, while
            // the toggle and label pair is recorded either way.
            if (newTag.GetComponent<SensitiveContentInfo>() != null)
            {
                _createdSensitiveContentInfo.Add(newTag.GetComponent<SensitiveContentInfo>());
            }
            _createdSensitiveContentToggles.Add((toggle, text));
        }
    }

    public void LoadExplicitContent()
    {
        // Each info whose label equals any saved typeSensitive is switched on. Toggles with no
        // match are left as they are, not turned off.
        foreach (SensitiveContentInfo info in _createdSensitiveContentInfo)
        {
            foreach (NftData.NFT_SensitiveContent content in Save_Load.instance.currentData.listSensitiveContent)
            {
                if (info.text.text == content.typeSensitive)
                {
                    info.sensitiveToggle.isOn = true;
                }
            }
        }
    }

    public List<string> GetMarkedSensitiveContentTags()
    {
        // Null means Initialize has not run. An initialized manager with nothing ticked returns an
        // empty list instead.
        if (_createdSensitiveContentToggles == null)
            return null;

        List<string> sensitiveTags = new List<string>();
        foreach ((Toggle, TMP_Text) item in _createdSensitiveContentToggles)
        {
            if (item.Item1.isOn)
            {
                sensitiveTags.Add(item.Item2.text);
            }
        }
        return sensitiveTags;
    }

    public void ResetSensitiveContent()
    {
        if (_createdSensitiveContentToggles != null)
        {
            // Only toggles that are currently on are changed. For each one, shouldProcess is false
            // during the change and set back to true afterwards.
            foreach (SensitiveContentInfo info in _createdSensitiveContentInfo)
            {
                if (info.sensitiveToggle.isOn)
                {
                    info.shouldProcess = false;
                    info.sensitiveToggle.isOn = false;
                    info.shouldProcess = true;
                }
            }
        }
    }
}
