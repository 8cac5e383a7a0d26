/*
 * Coordinates the tag columns: it creates, resets and loads every TagContent in tagsContent, and
 * collects the ticked style and theme names into StyleTags and ThemeTags. Columns read data and
 * TagPrefab from here when they build their tags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TagsManager : MonoBehaviour
{
    [SerializeField] public TagsData data;
    [SerializeField] public Tag TagPrefab;

    [SerializeField] private List<TagContent> tagsContent;

    public List<string> StyleTags;
    public List<string> ThemeTags;

    public void CreateTagLists()
    {
        foreach (TagContent content in tagsContent)
        {
            content.CreateTags();
        }
    }

    void setTagsList()
    {
        if(StyleTags.Count > 0)
        {
            StyleTags.Clear();
        }
        if (ThemeTags.Count > 0)
        {
            ThemeTags.Clear();
        }

        // Each matching column replaces the list outright. With two style columns, only the last
        // one's names remain.
        foreach (TagContent content in tagsContent)
        {
            switch (content.tagContentType)
            {
                case TagType.Style:
                    StyleTags = content.setTagList(); 
                    break;
                case TagType.Theme:
                    ThemeTags = content.setTagList();
                    break;
            }
        }
    }

    public bool VerifyIfTheresTags()
    {
        setTagsList();

        // Returns true only when at least one style tag and at least one theme tag are ticked.
        // Either kind alone gives false.
        if(StyleTags.Count > 0 && ThemeTags.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ResetTags()
    {
        foreach (TagContent content in tagsContent)
        {
            content.ResetTag();
        }
        // After a reset both lists stay empty until the next VerifyIfTheresTags call refills them.
        StyleTags.Clear();
        ThemeTags.Clear();
    }

    public void LoadTags()
    {
        // Nothing is loaded unless Save_Load reports loaded data. Loading only ticks saved names
        // and never unticks others.
        if (Save_Load.instance.isLoaded)
        {
            foreach(TagContent content in tagsContent)
            {
                content.Load();
            }
        }
    }
}
