/*
 * Keeps one puppet model under this object. At start it spawns the puppet whose id matches the
 * saved puppet id, and ChangePuppet swaps in the puppet with a given id. Each spawn destroys the
 * previous model, places the new one at the local origin and has the direction controller play
 * that puppet's animation. Start publishes this component as the static instance.
 */
using UnityEngine;

public class SwitchPuppet : MonoBehaviour
{

    [SerializeField] CharacterDirectionController directionController;
    [SerializeField] PuppetDataInformation puppetsInfo;
    GameObject currentPuppet;

    public static SwitchPuppet instance { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        instance = null;
        if (instance == null)
        {
            instance = this;

        }
        InitializePuppets();
    }


    void InitializePuppets()
    {
        foreach (var puppets in puppetsInfo.PuppetsData)
        {
            foreach (var puppet in puppets.puppets)
            {
                if (puppet.puppetId == Save_Load.instance.currentData.puppetInfo.PuppetID)
                {
                    // If several puppets share the id, each is spawned in turn and only the last
                    // one remains.
                    SpawnPuppet(puppet.puppetPrefab, puppet.puppetId);
                }
            }
        }


    }

    public void ChangePuppet(string PuppetID)
    {
        foreach (var puppets in puppetsInfo.PuppetsData)
        {
            foreach (var puppet in puppets.puppets)
            {
                // An id with no match leaves the current model in place.
                if (puppet.puppetId == PuppetID)
                {
                    SpawnPuppet(puppet.puppetPrefab, puppet.puppetId);
                }
            }
        }

    }

    void SpawnPuppet(GameObject puppet, string id)
    {
        if (currentPuppet != null)
        {
            Destroy(currentPuppet);
            currentPuppet = null;

        }

        currentPuppet = Instantiate(puppet, transform);

        currentPuppet.transform.localPosition = Vector3.zero;
        // Called after the spawn, with the id of the puppet now shown.
        directionController.PlayCharacterAnimation(id);
    }
}
