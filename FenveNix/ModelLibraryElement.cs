/*
 * Fills a UI container with one display element per entry in ModelLibrary.Models, either all of
 * them or only those whose name contains "Grip", and reports the clicked model through
 * onModelPicked. Each element's button listener first moves the highlight border to that element,
 * then raises the event. Start creates the element list and runs the fill once; a refill destroys
 * the previously created elements before building new ones.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModelLibraryElement : MonoBehaviour
{
    public Sprite                        defaultModelSprite;
    public ModelDisplayElement baseElement;
    public RectTransform elementRoot;

    public UnityEvent<ModelLibrary.ModelInfo> onModelPicked;

    /// <summary>
    /// Owns every instantiated element so that a refill can destroy them. It is created in Start
    /// just before the fill, which adds to it.
    /// </summary>
    private List<ModelDisplayElement> _createdElements;
    
    /// <summary>
    /// When false, only models whose names contain "Grip" are listed. It is read at fill time only.
    /// </summary>
    public  bool SearchAll;

    private ModelDisplayElement LastElementChoosed;

    private void Start()
    {
        _createdElements = new List<ModelDisplayElement>();
        FillWithModels();
    }

    private void FillWithModels()
    {
        // Removes the previous model elements if there is any.
        if (_createdElements != null && _createdElements.Count > 0)
        {
            _createdElements.ForEach(x => { Destroy(x.gameObject);});
            _createdElements.Clear();
        }

        // The pattern is unanchored and case-sensitive, so "Big Grip 2" matches but "grip" does
        // not.
        Regex regex = new Regex("Grip");
        
        // Iterates through the stored model infos and creates the element displayers
        foreach (ModelLibrary.ModelInfo models in ModelLibrary.Models)
        {
            if (!SearchAll)
            {
                if (regex.IsMatch(models.Name))
                {
                    // Creates and setups the element base settings
                    ModelDisplayElement newDisplayElement = Instantiate(baseElement, elementRoot);
                    newDisplayElement.nameLabel.text     = models.Name;
                    // Falls back to defaultModelSprite when the model has no preview image.
                    // Unity's implicit bool on the sprite also treats a destroyed sprite as
                    // missing.
                    newDisplayElement.image.sprite       = models.PreviewImage ? models.PreviewImage : defaultModelSprite;
                    // The lambda captures this iteration's element and model, so each button
                    // reports its own model.
                    newDisplayElement.button.onClick.AddListener(() =>
                    {
                        // The highlight moves before the event fires, so listeners see the new
                        // selection already shown.
                        HandleElements(newDisplayElement);
                        OnModelPicked(models);
                    });
    
                    // Stores the created element inside a list
                    _createdElements.Add(newDisplayElement);
                }
            }
            else
            {
                // Creates and setups the element base settings
                ModelDisplayElement newDisplayElement = Instantiate(baseElement, elementRoot);
                newDisplayElement.nameLabel.text = models.Name;
                newDisplayElement.image.sprite   = models.PreviewImage ? models.PreviewImage : defaultModelSprite;
                newDisplayElement.button.onClick.AddListener(() =>
                {
                    HandleElements(newDisplayElement);
                    OnModelPicked(models);
                });

                // Stores the created element inside a list
                _createdElements.Add(newDisplayElement);
            }
        }
    }

    private void OnModelPicked(ModelLibrary.ModelInfo modelInfo)
    {
        onModelPicked?.Invoke(modelInfo);
    }

    private void HandleElements(ModelDisplayElement elemnt)
    {
        // Si ya hay un elemento seleccionado se desactiva
        if (LastElementChoosed != null)
        {
            if(LastElementChoosed.BorderRef.activeInHierarchy)
                LastElementChoosed.BorderRef.SetActive(false);

            LastElementChoosed = null;
        }
        if (elemnt == null) { return; }
        if (elemnt != null)
        {
            elemnt.BorderRef.SetActive(true);
            LastElementChoosed = elemnt;
        }
        
    }
}
