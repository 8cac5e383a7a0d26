/*
 * Declares a plain data class holding a name, an object reference, two type property sets and
 * integer stat points grouped by weapon kind. It also declares a MonoBehaviour singleton that
 * keeps one NFTPoints instance and a prefab for drawing properties.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class NFTPoints
{
    public string name;
    public GameObject nftObject;

    public NftTypeProperties TypeProperties;
    public NftTypeProperties SubTypeProperties;

    //Weapons
    public int AttackPoints;
    public int AmmoPoints;
    public int EfficiencyPoints;
    public int WeightPoints;
    
    //Grenade
    public int DamageAPoints;
    public int AreaPoints;
    
    //Auto Rifle
    public int FireRatePoints;
    public int BulletsPerShotPoints;
    public int MagazinePoints;
    
    //Handgun
    public int CarryingPoints;
    public int AccuracyPoints;
    public int RangePoints;
    
    //Pistol
    public int RecoilPoints;
    public int ReloadSpeedPoints;
    
    //Sniper Gun
    public int SpeedPoints;
    
    //Melee
    public int DamageWPoints;
    
}

public class NFTPropertiesHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance. A later instance removes only its own component and
    /// leaves its GameObject in place.
    /// </summary>
    public static NFTPropertiesHandler PropertiesHandler { get; private set; }

    private NFTPropertyPoints propertiesResource;

    public NFTPoints createdNFT;

    public GameObject propertyDrawerPrefab;

    void Awake()
    {
        if (PropertiesHandler != null && PropertiesHandler != this)
        {
            Destroy(this);
        }
        else
        {
            PropertiesHandler = this;
        }
    }

    public void SaveNFTFile()
    {
        
    }
}
