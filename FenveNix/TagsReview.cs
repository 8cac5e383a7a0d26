/*
 * Rebuilds the review screen's tag chips. Every call destroys the style and theme chips from the
 * previous call and instantiates one ReviewTags per string under the matching root. The two
 * tracking lists are created on the first call and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagsReview : MonoBehaviour
{
    [SerializeField] private ReviewTags ReviewTagPrefab;

    [SerializeField] private Transform ContentStyleRoot, ContentThemeRoot;

    /// <summary>
    /// TagsStyleObjs holds the chips made from styleList, and ThemeStyleObjs holds those made from
    /// themeList.
    /// </summary>
    private List<ReviewTags> TagsStyleObjs, ThemeStyleObjs;

    public void InitializeReviewTags(List<string> styleList, List<string> themeList)
    {
        // Destroy takes effect at the end of the frame, so old and new chips share the root until
        // then. Clearing the list means only the new chips are tracked.
        if(TagsStyleObjs != null)
        {
            if(TagsStyleObjs.Count > 0)
            {
                foreach(ReviewTags i in TagsStyleObjs)
                {
                    Destroy(i.gameObject);
                }
                TagsStyleObjs.Clear();
            }
        }
        else
        {
            TagsStyleObjs = new List<ReviewTags>();
        }


        // Each string gets its own chip, duplicates included. An empty list leaves that root with
        // no tracked chips.
        foreach (string i in styleList)
        {
            Debug.Log("New Style tag created");
            ReviewTags newTag = Instantiate(ReviewTagPrefab, ContentStyleRoot);
            newTag.SetReviewTag(i);
            TagsStyleObjs.Add(newTag);
        }

        if (ThemeStyleObjs != null)
        {
            if (ThemeStyleObjs.Count > 0)
            {
                foreach (ReviewTags i in ThemeStyleObjs)
                {
                    Destroy(i.gameObject);
                }
                ThemeStyleObjs.Clear();
            }
        }
        else
        {
            ThemeStyleObjs = new List<ReviewTags>();
        }

        foreach (string i in themeList)
        {
            Debug.Log("New theme tag created");
            ReviewTags newTag = Instantiate(ReviewTagPrefab, ContentThemeRoot);
            newTag.SetReviewTag(i);
            ThemeStyleObjs.Add(newTag);
        }
    }
}
