/*
 * Shows or hides two Inspector-assigned groups of objects, general tools and model tools, one
 * whole group at a time. Model tools are hidden in Start. General tools keep their scene state
 * until GeneralTools_Manager is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipManager : MonoBehaviour
{
    [SerializeField] private List<GameObject> GeneralTools = new List<GameObject>();
    [SerializeField] private List<GameObject> ModelTools = new List<GameObject>();

    void Start()
    {
        ModelTools_Manager(false);
    }

    public void ModelTools_Manager(bool state)
    {
        foreach (GameObject tool in ModelTools)
        {
            tool.gameObject.SetActive(state);
        }
    }

    public void GeneralTools_Manager(bool state)
    {
        foreach (GameObject tool in GeneralTools)
        {
            tool.gameObject.SetActive(state);
        }
    }
}
