/*
 * Fills the dropdown list each time it is enabled and removes the entries when it is disabled.
 * OnEnable creates one option for each hierarchy entry that is not a default model and registers
 * it in the controller's AllOptions. OnDisable unregisters and destroys those options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectorDropdownContent : MonoBehaviour
{
    [SerializeField] public GameObject contentParent;
    [SerializeField] private ObjectSelectotController controller;
    [SerializeField] private GameObject ModelOptionLable;

    public List<GameObject>  modelsList = new List<GameObject>();
    public List<SelectorDropdowOption> dropdownList = new List<SelectorDropdowOption>();

    private void OnEnable()
    {
        foreach (HierarchyEntry element in controller.Hierarchy.Elements)
        {

            // Entries whose model the default models controller recognises get no option.
            if (controller.DefaultModelscontroller.VerifyIfModelExists(element.Model.gameObject))
            { }
            else
            {
                GameObject model = Instantiate(ModelOptionLable, contentParent.transform);
                model.GetComponent<SelectorDropdowOption>().InitializedOption(element.Model.name, element.Model.transform, controller.hierarchyManager);
                model.SetActive(true);
                modelsList.Add(model);
                controller.AllOptions.Add(model.GetComponent<SelectorDropdowOption>());
                dropdownList.Add(model.GetComponent<SelectorDropdowOption>());

            }

        }
    }


    private void OnDisable()
    {
        // Checking modelsList is enough because both lists gain one entry together for each
        // option.
        if (modelsList.Count > 0)
        {
            foreach (SelectorDropdowOption drop in dropdownList)
            {
                if (controller.AllOptions.Contains(drop))
                {
                    controller.AllOptions.Remove(drop);
                }

            }

            foreach (GameObject g in modelsList)
            {
                Destroy(g);
            }
            // Clearing both lists lets the next OnEnable start empty instead of adding to the old
            // options.
            modelsList.Clear();
            dropdownList.Clear();
        }
    }




}
