/*
 * Asset record for one default model: its display name, description, image, prefab and a
 * DefaultModelsType value, created from the StudioTools/IGAs menu.
 */
using FenveNix.NFTCommon.Components;
using UnityEngine;

[CreateAssetMenu(fileName = "Default Model Info",menuName = "StudioTools/IGAs/Default Model Info", order =1) ]
public class DefaultModelsInfo : ScriptableObject
{
    public string DefaultModel_Name;
    public string DefaultModel_Description;
    public Sprite DefaultModel_Image;
    public GameObject DefaultModel_Prefab;
    public DefaultModelsType DefaultModelsType;
}
