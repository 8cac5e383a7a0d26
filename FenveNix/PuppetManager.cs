/*
 * Swaps the displayed puppet. PupperPlacer finds the category whose PuppetTypeID matches, looks up
 * the puppet by PuppetID, destroys the previous instance and has PuppetPlacer instantiate the new
 * prefab.
 */
using UnityEngine;

public class PuppetManager : MonoBehaviour
{
    [SerializeField] PuppetInformation puppetInfo;
    [SerializeField] PuppetPlacer puppetPlacer;
    public Puppet currentPuppet;
    public GameObject currentInstantiatePuppet;

    public void PupperPlacer(string PuppetID, string PuppetTypeID)
    {
        // Every matching category is processed, so with duplicate type IDs the puppet is replaced
        // once per match and the last one remains.
        foreach (PuppetInformation.PuppetCategory puppetCategory in puppetInfo.PuppetList)
        {
            if (puppetCategory.PuppetTypeID == PuppetTypeID)
            {
                currentPuppet = puppetCategory.ListPuppets.Find(x => x.PuppetID == PuppetID);
                if (currentInstantiatePuppet != null)
                {
                    Destroy(currentInstantiatePuppet.gameObject);
                    currentInstantiatePuppet = null;
                }
                currentInstantiatePuppet = puppetPlacer.PlacePuppet(currentPuppet.PuppetPrefab);
            }
        }
    }
}
