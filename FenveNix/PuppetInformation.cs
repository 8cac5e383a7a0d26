/*
 * Asset that groups Puppet entries by a type ID string; PuppetManager searches these groups for
 * the puppet to place.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Puppet Information", menuName = "IGA Samples/Puppet Information", order = 1)]
public class PuppetInformation : ScriptableObject
{
    [System.Serializable]
    public struct PuppetCategory
    {
        public string PuppetTypeID;
        public List<Puppet> ListPuppets;
    }

    public List<PuppetCategory> PuppetList;
}
