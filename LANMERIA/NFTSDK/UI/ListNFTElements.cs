/*
 * Fills a scroll list with one element per valid asset in the logged-in user's wallet, showing a
 * loading area while the asset list is fetched. Each element is created and then given its name, a
 * sprite built from the asset's image, and the asset data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANMERIA;
using LANMERIA.Data;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NFTSDK.UI
{
    public class ListNFTElements : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] RectTransform parentContent;
        [SerializeField] NFTElement prefabNftElement;

        [SerializeField] GameObject LoadingArea;
        
        [Header("Settings")]
        [Tooltip("By default we load the list with Assets, but this can be use to load specific Assets")]
        [SerializeField] private bool LoadOnStart = true;
        
        private GameObject _currObject;

        private void Start()
        {
            if (LoadOnStart)
            {
                LoadingArea.SetActive(true);
                LoadUserIGA();
            }
        }

        /// <summary>
        /// Runs as async void from Start, so nothing awaits it and exceptions from the wallet or
        /// image loads are not returned to any caller.
        /// </summary>
        private async void LoadUserIGA()
        {
            TALDERENUser user = TALDEREN.GetActiveUserSession();

            if (user == null)
            {
                Debug.LogWarning("No user is logged-in/active!");
                // Returning here leaves the loading area shown, because it is only hidden after
                // the assets load.
                return;
            }

            List<IGAData> assetList = await user.AssetWallet.LoadAssets();

            if (LoadingArea)
            {
                LoadingArea.SetActive(false);
            }

            // Each element is awaited in turn, so elements appear in the wallet's order, one after
            // another, with each one waiting for its image before the next is created.
            foreach (var igaData in assetList)
            {
                if (igaData.IsValid())
                    await SetupListElement(igaData);
            }
        }


        private async Task SetupListElement(IGAData igaData)
        {
            
            // The element is parented and visible before its image has loaded; its title and
            // sprite are set only after the await.
            NFTElement element = Instantiate(prefabNftElement, parentContent);

            element.SetupElement(igaData.Name,
                await GetNFTImageAsync(igaData), 
                igaData);
        }

        private async Task<Sprite> GetNFTImageAsync(IGAData igaData)
        {
            if (!igaData.IsValid())
            {
                Debug.LogWarning("NFT data used to Get the NFT Image is not valid");
                return null;
            }

            Texture2D tex = await igaData.GetImage();

            // Uses the whole texture with a bottom-left pivot (Vector2.zero).
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        }
    }
}
