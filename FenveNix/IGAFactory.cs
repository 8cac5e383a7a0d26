/*
 * Turns a user's wallet assets into game objects and attaches a behaviour component chosen by each
 * asset's type. FabricateIGAAsync builds the model through IGAPortal, then SetIGAType maps the
 * type ID to a designer name via IGAInformations. That name keys IGATypeMap, whose entries call
 * AddIGABehaviour. AddIGABehaviour looks the component up in ComponentMap and hands it the static
 * manager. The same factory also reads asset images and custom-data puppet entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveNix.NFTLoader;
using LANMERIA.Data;
using LANMERIA.Users;
using UnityEngine;
using FenveNix.NFTCommon;

public class IGAFactory
{
    //Variables
    public IGAInformations igaInfo;

    /// <summary>
    /// Static, so every factory instance and every added behaviour share the most recently supplied
    /// manager.
    /// </summary>
    public static ManagerFather manager;

    // For NFTS
    public IGAFactory(IGAInformations info, ManagerFather weaponManager = null)
    {
        // Configuração inicial
        if (info == null)
        {
            // Thrown before any field is assigned, so a failed construction leaves the static
            // manager untouched.
            throw new ArgumentNullException(paramName: nameof(info), "Please assign IGAInformations ScriptableObject!!");
        }
        igaInfo = info;

        // A null argument keeps whatever manager an earlier construction stored instead of
        // clearing it.
        if (weaponManager != null) { manager = weaponManager; }
    }

    #region Methods
    /// <summary>
    /// Both loaders only await the user's wallet; no filtering or validation happens in this class.
    /// </summary>
    public async Task<List<IGAData>> GetIGAsInformation(TALDERENUser user)
    {
        return await user.AssetWallet.LoadAssets();
    }

    public async Task<List<IGAData>> GetALLIGAsInformation(TALDERENUser user)
    {
        return await user.AssetWallet.LoadAllAssetsDEBUG();
    }

    public async Task<GameObject> FabricateIGAAsync(IGAData IGAData)
    {
        // Invalid data yields null without calling the portal, so callers must check the result.
        if (!IGAData.IsValid())
        {
            Debug.LogWarning("The template argument is null, please define it before passing as an argument!");
            return null;
        }
        Debug.Log($"Creating NFT with data -> Name: {IGAData.Name} || ID: {IGAData.TemplateID} || Type: {IGAData.Type}");
        GameObject IGAModel = await IGAPortal.CreateIGAAsync(IGAData);
        // Returns the same object unchanged when the type has no entry in IGATypeMap.
        IGAModel = SetIGAType(IGAModel, IGAData.Type);
        Debug.Log(IGAData.Type);
        return IGAModel;
    }
    public async Task<Sprite> GetIGAImageAsync(IGAData igaData)
    {
        if (!igaData.IsValid())
        {
            Debug.LogWarning("NFT data used to Get the NFT Image is not valid");
            return null;
        }

        Texture2D igaImage = await igaData.GetImage();
        // The rect spans the whole texture and the zero pivot places the sprite's origin at its
        // bottom-left corner.
        return Sprite.Create(igaImage, new Rect(0.0f, 0.0f, igaImage.width, igaImage.height), Vector2.zero);

    }
    public string GetIGAPuppet(IGAData igaData, string PuppetTypeName)
    {
        // The cast requires CustomData to be a Dictionary<string, object>; any other runtime type
        // throws InvalidCastException.
        foreach (KeyValuePair<string, object> keyValue in (Dictionary<string, object>)igaData.CustomData)
        {
            // If the puppet type name is not listed in IGAInformations, GetDataID yields a null
            // ID. No dictionary key can equal it, so the method returns null. Entries whose value
            // is not a string are skipped even when the key matches.
            if (keyValue.Key == igaInfo.GetDataID(PuppetTypeName))
            {
                string iga = keyValue.Value as string;
                if (iga != null) { return iga; }
            }
        }
        return null;
    }
    #endregion

    #region IGA Behaviours

    public GameObject SetIGAType(GameObject iga, string type)
    {
        // GetDataName dereferences the Find result, so a type ID missing from IGAInformations
        // yields a default struct with a null name, which is treated as an unknown type.
        var typeName = igaInfo.GetDataName(type);
        if (typeName != null && IGATypeMap.TryGetValue(typeName, out var createIGA))
        {
            return createIGA(iga);
        }
        return iga;
    }

    // Static dictionary to map Type objects to component creation functions 
    private static readonly Dictionary<Type, Func<GameObject, IGA>> ComponentMap = new Dictionary<Type, Func<GameObject, IGA>>()
    {
        { typeof(RifleIGA), gameObject => gameObject.AddComponent<RifleIGA>() },
        { typeof(SmgIGA), gameObject => gameObject.AddComponent<SmgIGA>() },
        { typeof(PistolIGA), gameObject => gameObject.AddComponent<PistolIGA>() },
        { typeof(SniperIGA), gameObject => gameObject.AddComponent<SniperIGA>() },
        { typeof(ShotgunIGA), gameObject => gameObject.AddComponent<ShotgunIGA>() },
        { typeof(ThrowableIGA), gameObject => gameObject.AddComponent<ThrowableIGA>() },
        { typeof(MeleeIGA), gameObject => gameObject.AddComponent<MeleeIGA>() },
        { typeof(FlametrowerIGA), gameObject => gameObject.AddComponent<FlametrowerIGA>() },
        { typeof(ProjectileLauncherIGA), gameObject => gameObject.AddComponent<ProjectileLauncherIGA>() },
        { typeof(CarIGA), gameObject => gameObject.AddComponent<CarIGA>() },
    };

    // Static dictionary to map type names to component creation functions
    private static readonly Dictionary<string, Func<GameObject, GameObject>> IGATypeMap = new Dictionary<string, Func<GameObject, GameObject>>()
    {
        { "Rifle", iga => AddIGABehaviour<RifleIGA>(iga) },
        { "Shotgun", iga => AddIGABehaviour<ShotgunIGA>(iga) },
        { "Sniper", iga => AddIGABehaviour<SniperIGA>(iga) },
        { "SMG", iga => AddIGABehaviour<SmgIGA>(iga) },
        { "Projectile Launcher", iga => AddIGABehaviour<ProjectileLauncherIGA>(iga) },
        { "Pistol", iga => AddIGABehaviour<PistolIGA>(iga) },
        { "Melee", iga => AddIGABehaviour<MeleeIGA>(iga) },
        { "Throwable", iga => AddIGABehaviour<ThrowableIGA>(iga) },
        { "Flametrower", iga => AddIGABehaviour<FlametrowerIGA>(iga) },
    };

    /// <summary>
    /// The GameObject is returned as given so IGATypeMap entries can pass it straight back through
    /// SetIGAType.
    /// </summary>
    public static GameObject AddIGABehaviour<T>(GameObject IGAModel) where T : IGA
    {
        Type iga = typeof(T);
        if (ComponentMap.TryGetValue(iga, out var addComponentFunc))
        {
            IGA weaponBehaviour = addComponentFunc(IGAModel);

            //Set Manager dependencie
            if (manager != null)
            {
                // Without a stored manager the behaviour is still added, just without its
                // dependency set.
                weaponBehaviour.SetIGADependencies<ManagerFather>(manager);
            }
            return IGAModel;
        }
        // Reached for any IGA subtype that has no ComponentMap entry.
        throw new ArgumentException("Invalid NFT type");
    }

    #endregion
}
