/*
 * ScriptableObject asset holding three lists of named tags: sensitive content, style and theme.
 * Each entry carries only a Name, which the UI displays and uses to match saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NFT_Tags_Data", menuName = "FenveNix/NFT Tags Information", order = 1)]
public class TagsData : ScriptableObject
{
    [Serializable]
    public class TagsInformation
    {
        public string Name;
    }

    public List<TagsInformation>  SensitiveContent;

    public List<TagsInformation>  StyleInformation;
    public List<TagsInformation>  ThemeInformation;
}
