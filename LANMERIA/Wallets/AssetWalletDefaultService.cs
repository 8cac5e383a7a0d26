/*
 * Sends and reads the user's imported asset IDs for the configured app through the backend's
 * profile/importedigas endpoint. UpdateData POSTs the whole ID list with the current Unix time in
 * seconds, skipping the call when the list matches the cached set. FetchData GETs the list with
 * AppName as a query parameter. Neither method reads its currentUser argument.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.Wallets
{
    /// <summary>
    /// Backend sync for the imported list, with a cache of the last list it sent.
    /// </summary>
    public class AssetWalletDefaultService : IAssetWalletService
    {
        /// <summary>
        /// Starts empty, so a first UpdateData with an empty list sends nothing.
        /// </summary>
        ConcurrentBag<int> cachedImportedListUpdate = new ConcurrentBag<int>();

        async Task IAssetWalletService.UpdateData(TALDERENUser currentUser, List<int> AssetTemplateIds)
        {
            HashSet<int> copyCurrentUpdate = new HashSet<int>(cachedImportedListUpdate);
            // Lists are compared as sets, ignoring order and duplicates. A cache of {3, 5} and a
            // new list [5, 3, 3] match, and no request is made.
            if (copyCurrentUpdate.SetEquals(AssetTemplateIds))
            {
                return;
            }

            // The cache is replaced before the request and restored if the request fails, so the
            // same list can be sent again.
            ConcurrentBag<int> previousImportedListUpdate = cachedImportedListUpdate;
            cachedImportedListUpdate = new ConcurrentBag<int>(AssetTemplateIds);

            Dictionary<string, object> reqValues = new Dictionary<string, object>()
            {
                {"AppName", TALDERENConfigurations.Instance.AppName},
                {"ImportedAssets", AssetTemplateIds},
                {"LastUpdateTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds()},
            };

            RequestResponse<ImportedAssets> request = await TALDERENRequesterHandler.Instance.CreateRequestAsync<ImportedAssets>("profile/importedigas", TALDERENJson.Serialize(reqValues), RestMethodType.POST, TALDERENState.OTHER, true);
            if (!request.Success)
            {
                cachedImportedListUpdate = previousImportedListUpdate;
                TALDERENUtils.PrintError("Error updating Asset Wallet data! Error: " + request.ErrorMessage, null, "[TALDEREN WALLET]");
                return;
            }

            Debug.Log("Successfully updated Asset Wallet data to back-end.");
        }

        async Task<List<int>> IAssetWalletService.FetchData(TALDERENUser currentUser)
        {
            RequestResponse<ImportedAssets> response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<ImportedAssets>($"profile/importedigas?AppName={TALDERENConfigurations.Instance.AppName}", null, RestMethodType.GET, TALDERENState.OTHER, true);
            if (!response.Success)
            {
                TALDERENUtils.PrintError("Error on the Fetching the Asset Wallet data! Error message: " + response.ErrorMessage, null, "[TALDEREN WALLET]");
                // A failed fetch yields an empty list instead of throwing, which callers cannot
                // tell apart from a user with no imported assets.
                return Array.Empty<int>().ToList();
            }

            return response.Data.TemplateAssetIDs;

        }
    }
}
