/*
 * Instantiates a given puppet prefab as a child of PuppetRoot and returns the new instance.
 */
using UnityEngine;

public class PuppetPlacer : MonoBehaviour
{
    [SerializeField] Transform PuppetRoot;

    public GameObject PlacePuppet(GameObject puppet)
    {
        GameObject currentPuppet = Instantiate(puppet, PuppetRoot);
        return currentPuppet;
    }
}
