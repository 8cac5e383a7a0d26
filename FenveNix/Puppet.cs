/*
 * Serializable data pairing a puppet identifier with its prefab, and grouping puppet types under
 * primary type info.
 */
using System;
using System.Collections.Generic;
using ScriptableObjects;
using UnityEngine;

[Serializable]
public struct Puppet
{
    public string PuppetID;
    public GameObject PuppetPrefab;
}

[Serializable]
public struct PuppetCategoryType
{
    public IGAPrimaryTypeInfo PrimaryTypeInfo;
    public List<PuppetType> puppets;
}
