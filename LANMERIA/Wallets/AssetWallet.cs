/*
 * Keeps two views of one user's in-game assets, both keyed by TemplateID: the assets loaded from
 * the server, and the subset marked as imported. LoadAssets fills the loaded map. The
 * Add/RemoveImportedAsset methods edit the imported map and flip each asset's imported flag. The
 * two internal sync methods exchange the imported IDs with the backend through an
 * IAssetWalletService. FetchAssetWalletData relies on a user being set, since it calls LoadAssets,
 * and it rebuilds imported state only from assets that loading returned. Reset empties both maps
 * and drops the user, after which LoadAssets returns an empty list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Users;

namespace LANMERIA.Wallets
{
    public class AssetWallet
    {
        private const string ExceptionCaller = "[TALDEREN ASSET WALLET]";
        private TALDERENUser currentUser;
        private IAssetWalletService _assetWalletService;

        /// <summary>
        /// Assets the user has chosen as imported. AddOrUpdate keeps one entry per TemplateID, so a
        /// later add with the same ID replaces the earlier object.
        /// </summary>
        private ConcurrentDictionary<int, IGAData> ImportedAssets { get; set; }

        /// <summary>
        /// Every asset returned by LoadAssets, keyed by TemplateID. Entries are upserted and
        /// removed only by Reset, so assets missing from a newer load stay here.
        /// </summary>
        private ConcurrentDictionary<int, IGAData> LoadedAssets { get; set; }

        public AssetWallet(TALDERENUser user)
        {
            ImportedAssets = new ConcurrentDictionary<int, IGAData>();
            LoadedAssets = new ConcurrentDictionary<int, IGAData>();
            currentUser = user;

            _assetWalletService = new AssetWalletDefaultService(); //Create it just once and not everytime they want to update
        }

        public async Task<List<IGAData>> LoadAssets()
        {
            // Without a user nothing is requested, and the caller gets an empty list rather than
            // null or an exception.
            if (currentUser == null)
            {
                TALDERENUtils.PrintError("Asset Wallet -> No user defined, can't load user IGAs", null, ExceptionCaller);
                return Array.Empty<IGAData>().ToList();
            }

            try
            {
                List<IGAData> assets = await IGARequester.GetUserIGAsAsync(currentUser);
                AddLoadedAsset(assets);
                return assets;
            }
            catch (Exception e)
            {
                // The failure is logged and rethrown, so callers such as FetchAssetWalletData see
                // the exception. LoadedAssets is unchanged when the request threw.
                TALDERENUtils.PrintError("Error while loading the the user assets! Error: " + e.Message + " \n Stacktrace: " + e.StackTrace, null, ExceptionCaller);
                throw;
            }
        }

        /// <summary>
        /// Fetches all assets rather than the user's, and stores them in neither map.
        /// </summary>
        public async Task<List<IGAData>> LoadAllAssetsDEBUG()
        {
            return await IGARequester.GetAllIGAs();
        }

        public void AddImportedAsset(IGAData igaData)
        {
            if (!igaData.IsValid())
            {
                TALDERENUtils.PrintError("Trying to add an invalid IGA Data, please check this.", null, ExceptionCaller);
                return;
            }

            try
            {
                var validData = igaData;
                // Both the add and update paths store the new object, so the last call for a
                // TemplateID wins. The imported flag is set only after the entry is stored.
                ImportedAssets.AddOrUpdate(igaData.TemplateID, igaData, (key, oldValue) =>
                {
                    return validData;
                });
                validData.SetImported(true);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("An error occurred when adding one imported asset! Error " + e.Message + " \n Stacktrace: " + e.StackTrace, null, ExceptionCaller);
            }
        }

        public void AddImportedAsset(IEnumerable<IGAData> igaDatas)
        {
            List<int> toUpdateIDs = new List<int>();

            try
            {
                // Invalid items are skipped one by one. An exception midway leaves the items
                // processed before it stored and flagged, and the rest untouched.
                foreach (IGAData igaData in igaDatas)
                {
                    if (!igaData.IsValid())
                    {
                        TALDERENUtils.PrintError("Trying to add an invalid IGA Data, please check this.", null, ExceptionCaller);
                        continue;
                    }

                    ImportedAssets.AddOrUpdate(igaData.TemplateID, igaData, (key, oldValue) =>
                    {
                        return igaData;
                    });

                    toUpdateIDs.Add(igaData.TemplateID);
                    igaData.SetImported(true);
                }
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("An error occurred when adding an list of imported assets! Error " + e.Message + " \n Stacktrace: " + e.StackTrace, null, ExceptionCaller);
            }
        }



        public void RemoveImportedAsset(IGAData igaData)
        {
            // Removal is by TemplateID, so the flag is cleared on the stored instance, which may
            // be a different object from the argument carrying the same ID.
            if (!ImportedAssets.TryRemove(igaData.TemplateID, out var removedData))
            {
                TALDERENUtils.PrintError("Failed to remove IGA Data, it may not exist.", null, ExceptionCaller);
                return;
            }

            removedData.SetImported(false);
        }

        public void RemoveImportedAsset(IEnumerable<IGAData> nftDatas)
        {
            foreach (IGAData nftData in nftDatas)
            {
                RemoveImportedAsset(nftData);
            }
        }

        private void AddLoadedAsset(IEnumerable<IGAData> nftDataList)
        {
            foreach (IGAData nftData in nftDataList)
            {
                LoadedAssets.AddOrUpdate(nftData.TemplateID, nftData, (key, oldValue) =>
                {
                    return nftData;
                });
            }
        }
        public List<IGAData> GetLoadedAssets()
        {
            // Values is copied into a new list, so later changes to the map do not show in the
            // returned list.
            return LoadedAssets.Values.ToList();
        }

        public List<IGAData> GetImportedAssets()
        {
            return ImportedAssets.Values.ToList();
        }

        public void PrintLoadedAssets()
        {
            foreach (KeyValuePair<int, IGAData> nftData in LoadedAssets)
            {
                TALDERENUtils.Print($"Asset loaded with data -> Name : {nftData.Value.Name} || ID: {nftData.Value.TemplateID} || Type: {nftData.Value.Type}", null, ExceptionCaller);
            }
        }

        public void PrintImportedAssets()
        {
            foreach (KeyValuePair<int, IGAData> nftData in ImportedAssets)
            {
                TALDERENUtils.Print($"Asset imported with data -> Name : {nftData.Value.Name} || ID: {nftData.Value.TemplateID} || Type: {nftData.Value.Type}", null, ExceptionCaller);
            }
        }

        internal void Reset()
        {
            // _assetWalletService is kept, along with the last ID list it cached.
            ImportedAssets.Clear();
            LoadedAssets.Clear();
            currentUser = null;
        }

        #region Updated Asset Wallet

        internal async Task UpdateAssetWalletData()
        {
            // Sends the IDs of every imported asset. The service skips the request when this set
            // matches the last one it sent.
            List<int> importedIDs = ImportedAssets.Values.Select(asset => asset.TemplateID).ToList();
            await _assetWalletService.UpdateData(currentUser, importedIDs);
        }

        internal async Task FetchAssetWalletData()
        {
            // The backend list is fetched first. If the fetch fails the list is empty, so no asset
            // is newly marked imported, while assets already imported stay so.
            var fetchedImportedData = await _assetWalletService.FetchData(currentUser);
            var loadedAssets = await LoadAssets();

            foreach (var asset in loadedAssets)
            {
                // Only loaded assets whose TemplateID the backend lists become imported. For
                // example, backend [4, 9] with loaded IDs 4 and 7 imports only asset 4; ID 9 is
                // ignored because it was not loaded.
                if (fetchedImportedData.Contains(asset.TemplateID))
                {
                    AddImportedAsset(asset);
                }
            }

        }

        #endregion
    }
}
