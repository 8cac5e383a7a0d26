/*
 * Builds and manages one column of Tag objects, style or theme, from the TagsManager's TagsData.
 * CreateTags does nothing after its first run until ResetTag clears the flag, and a rebuild
 * replaces any existing tags. In the style column, ticking a tag unticks every other tag.
 * setTagList reads the ticked names, and Load ticks the names found in the saved data.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TagContent : MonoBehaviour
{
    [SerializeField] private TagsManager tagManager;
    [SerializeField] private GameObject ContentContainer;

    public List<Tag> ListObjs;

    public TagType tagContentType;

    /// <summary>
    /// Guards CreateTags. ResetTag clears it, so the next CreateTags rebuilds the column.
    /// </summary>
    bool alreadyCreated;

    public void CreateTags()
    {
        if (alreadyCreated)
            return;

        // Existing tags are destroyed before rebuilding, so a rebuild replaces the list instead of
        // appending to it.
        if (ListObjs.Count > 0)
        {
            foreach (Tag tag in ListObjs)
            {
                Destroy(tag.gameObject);
            }
            ListObjs.Clear();
        }

        // Only Style and Theme are built. Any other TagType value leaves the list empty but still
        // marks it as created.
        switch (tagContentType)
        {
            case TagType.Style:
                foreach (TagsData.TagsInformation tagInfo in tagManager.data.StyleInformation)
                {
                    Tag newTag = CreateTag(tagInfo.Name);
                    ListObjs.Add(newTag);
                }
                break;

            case TagType.Theme:
                foreach (TagsData.TagsInformation tagInfo in tagManager.data.ThemeInformation)
                {
                    Tag newTag = CreateTag(tagInfo.Name);
                    ListObjs.Add(newTag);
                }
                break;
        }
        alreadyCreated = true;
    }

    public void OnDisableOtherTags(string nameType)
    {
        if (tagContentType == TagType.Style)
        {
            foreach (Tag tag in ListObjs)
            {
                // Unticking another tag raises its onValueChanged with false. That does not
                // re-enter this method, because the handler only calls it on true.
                if(tag.NameTag != nameType)
                {
                    tag.tagToogle.isOn = false;
                }
            }
        }
    }

    Tag CreateTag(string Name)
    {
        Tag newTag = Instantiate(tagManager.TagPrefab, ContentContainer.transform);
        newTag.text.text = Name;
        newTag.NameTag = Name;
        newTag.type = tagContentType;
        newTag.content = this;

        // Listeners are cleared before the exclusivity handler is added. The Tag's own Start runs
        // later and adds its command-recording listener after this one.
        newTag.tagToogle.onValueChanged.RemoveAllListeners();
        newTag.tagToogle.onValueChanged.AddListener((state) =>
        {
            // Theme tags get this handler too, but OnDisableOtherTags does nothing outside the
            // style column.
            if(state) OnDisableOtherTags(Name);
        });
        return newTag;
    }

    public List<string> setTagList()
    {
        List<string> newList = new List<string>();

        //Get all tags with the right state
        foreach (Tag tag in ListObjs)
        {
            // The Contains check keeps the names unique even if two tags share a name.
            if (tag.tagToogle.isOn && !newList.Contains(tag.NameTag))
            {
                newList.Add(tag.NameTag);
            }
        }
        return newList;
    }

    public void ResetTag()
    {
        foreach (Tag tag in ListObjs)
        {
            // Recording is off during the reset, so no tag commands are created. The exclusivity
            // handler still fires, but it ignores false.
            tag.shouldProcess = false;
            tag.tagToogle.isOn = false;
            tag.shouldProcess = true;
        }
        alreadyCreated = false;
    }

    public void Load()
    {
        // Toggles are set while shouldProcess is true, so each tick can record a tag command. In
        // the style column each tick also unticks the rest, which leaves on only the last matching
        // tag in list order.
        switch (tagContentType)
        {
            case TagType.Style:
                foreach (Tag tag in ListObjs)
                {
                    if (Save_Load.instance.currentData.Tags.StyleTags.Contains(tag.NameTag))
                    {
                        tag.tagToogle.isOn = true;
                    }
                }
                Debug.Log("Loaded Style Tags");
                break;

            case TagType.Theme:
                foreach (Tag tag in ListObjs)
                {
                    if (Save_Load.instance.currentData.Tags.ThemeTags.Contains(tag.NameTag))
                    {
                        tag.tagToogle.isOn = true;
                    }
                }
                Debug.Log("Loaded Theme Tags");
                break;
        }
    }
}
