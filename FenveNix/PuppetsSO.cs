/*
 * Asset types for the puppet catalogue. A PuppetDataInformation asset holds categories of
 * PuppetType assets. Each PuppetType carries display data, a prefab and the secondary types it
 * fits or prefers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "FenveNix/IGAs/Puppet/IGA Puppets", fileName = "IGAPuppets", order = 1)]
public class PuppetDataInformation: ScriptableObject
{
    public List<PuppetCategoryType> PuppetsData;

}


[CreateAssetMenu(menuName = "FenveNix/IGAs/Puppet/IGAPuppet Type", fileName = "IGAPuppet Type", order = 2)]
public class PuppetType: ScriptableObject
{
    [Header ("Puppet Information")]
    public string puppetName;
    public string puppetId;
    public Sprite puppetImage;
    public GameObject puppetPrefab;

    [Header("Puppet Text")]
    [TextArea(1, 20)]
    public string PuppetInformation;


    [Header("Puppets Handler")]
    public List<IGASecondaryInformation> CanFitIn;
    public List<IGASecondaryInformation> PreferedFitIn;
}
