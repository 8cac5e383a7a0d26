/*
 * Defines a menu-creatable asset of nested prefab lookups. Each NFT type lists weapon types, and
 * each weapon type holds a third-person and a first-person prefab.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "NFTWeaponTypePreviewResource", menuName = "FenveNix/NFT WeaponType Preview", order = 1)]
public class PreviewWeaponTypeSet : ScriptableObject
{

    /// <summary>
    /// FormerlySerializedAs keeps data that was saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("types")] public NFTTypeData[] NFTTypePreview;

    
}
[System.Serializable]
public class NFTTypeData
{
    public string NFTType;
    public WeaponTypeData[] weaponTypePreview;
}


[System.Serializable]
public class WeaponTypeData
{
    public string WeaponType;

    [Header("Weapon PrefabSpawn")]
    public GameObject ThirdPerson_Weapon;
    public GameObject FristPerson_Weapon;
}
