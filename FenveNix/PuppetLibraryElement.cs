/*
 * Builds the puppet list of a choose view. Each puppet whose CanFitIn has a type label matching
 * the view's WeaponType gets an entry, with preferred ones first. Picking an entry moves the
 * outline from the previous choice to the new one and writes the choice and its name into the
 * view. It also replaces the spawned puppet model under the view's holder. The list is built once,
 * until ResetLibrary destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PuppetLibraryElement : MonoBehaviour
{
    public ChoosePuppetView mainFather;
    public Sprite defaultModelSprite;
    public PuppetDispalElement baseElement;
    public RectTransform elementRoot;

    List<PuppetDispalElement> _createdElements = new List<PuppetDispalElement>();

   
    /// <summary>
    /// Set only once an entry has been created, so an empty result is built again on the next call.
    /// </summary>
    bool alreadyLoaded;

    public void ResetLibrary()
    {
        if (_createdElements.Count != 0)
        {
            _createdElements.ForEach((x) => { Destroy(x.gameObject); });
            _createdElements.Clear();
            alreadyLoaded = false;
        }
    }

    public void FillWithPuppets()
    {
        if (alreadyLoaded)
        {
            return;
        }

        var OrderedList = OrderDataToPriority(mainFather.puppetsData);

        foreach (var puppetData in OrderedList)
        {

            var temp = Instantiate(baseElement, elementRoot);
            temp.InitializeElement(puppetData);

            puppetData.puppetImage = temp.image.sprite;

            temp.preferedStar.enabled = VerifyIfIsPrefered(puppetData);
       

            // The closure captures each entry's own puppetData.
            temp.button.onClick.AddListener(() => { OnModelPicked(puppetData); });

            _createdElements.Add(temp);
            alreadyLoaded = true;
        }
    }

    /// <summary>
    /// Same ordering as the editor list: only usable puppets, preferred ones first, source order
    /// kept within each part.
    /// </summary>
    private List<PuppetType> OrderDataToPriority(PuppetDataInformation puppetData)
    {
        var returnValue = new List<PuppetType>();
        var nonPrefList = new List<PuppetType>();

        foreach (PuppetCategoryType categories in puppetData.PuppetsData)
        {
            foreach (PuppetType puppet in categories.puppets)
            {
                if (VerifyIfCanUsePuppet(puppet))
                {
                   
                    if (VerifyIfIsPrefered(puppet))
                    {
                        returnValue.Add(puppet);
                    }
                    else
                    {
                        nonPrefList.Add(puppet);
                    }
                }
            }
        }

        returnValue.AddRange(nonPrefList);

        return returnValue;
    }

    private bool VerifyIfCanUsePuppet(PuppetType puppetData)
    {
        foreach (var puppet in puppetData.CanFitIn)
        {
            // Labels are compared with spaces removed on both sides, so "Long Blade" matches
            // "LongBlade".
            if (puppet.TypeLabel.Replace(" ", "") == mainFather.WeaponType.Replace(" ", ""))
            {
                return true;
            }
        }

        return false;
    }

    private bool VerifyIfIsPrefered(PuppetType puppetData)
    {
        foreach (var puppet in puppetData.PreferedFitIn)
        {
            if (puppet.TypeLabel.Replace(" ", "") == mainFather.WeaponType.Replace(" ", ""))
            {
                return true;
            }


        }

        return false;
    }

    /// <summary>
    /// Finds the entry for the view's current choice, not for puppetInfo, which is only checked for
    /// null. It sets the outline on the first entry with a matching id and stops there.
    /// </summary>
    private void OutlinePuppet(PuppetType puppetInfo,bool state)
    {
        if(mainFather.currentChoosedPuppet != null && puppetInfo != null)
        {
            foreach (var element in _createdElements)
            {
                if (element.PuppetID == mainFather.currentChoosedPuppet.puppetId)
                {
                    element.outlinePuppet.enabled = state;
                    break;
                }
            }

        }
        
    }
    public void OnModelPicked(PuppetType puppetData)
    {
        // This must run before the choice changes, because OutlinePuppet looks up the entry by the
        // current choice.
        OutlinePuppet(mainFather.currentChoosedPuppet, false);

        //Set up the chaning info
        mainFather.currentChoosedPuppet = puppetData;
        OutlinePuppet(mainFather.currentChoosedPuppet, true);

        //Changes the name of the puppet
        mainFather.PuppetNameTxt.text = puppetData.puppetName;

        //Change the puppet prefab 
        if(mainFather.currentPuppetGameobject != null)
        {
            // The old model is destroyed before the new prefab is spawned, so only one model stays
            // under the holder.
            Destroy(mainFather.currentPuppetGameobject);
            mainFather.currentPuppetGameobject = null;
        }
        
        mainFather.currentPuppetGameobject = Instantiate(puppetData.puppetPrefab,mainFather.PuppetHolder.transform);


    }
}
