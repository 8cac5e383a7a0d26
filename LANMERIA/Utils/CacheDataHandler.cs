using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

namespace LANMERIA.Utils
{
    /// <summary>
    /// Handler responsible for reading and persisting the CachedData
    /// </summary>
    internal static class CacheDataHandler
    {
        /// <summary>
        /// The PlayerPrefs key and also the field name of the body posted to the backend.
        /// </summary>
        private const string CACHED_DATA = "CachedData";
        /// <summary>
        /// Set once a refresh starts. LoadCachedDataAsync waits on it so reads do not race a
        /// running refresh. It stays null until the first refresh.
        /// </summary>
        private static TaskCompletionSource<bool> refreshCompletionSource;

        /// <summary>
        /// Method responsible for refreshing the CachedData once the application starts (or asynchronously if needed) 
        /// </summary>
        /// <param name="currUser">The user responsible for the request</param>
        /// <returns></returns>
        internal static async Task RefreshCachedData(TALDERENUser currUser)
        {
            try
            {
                // Mark the refresh as in progress
                refreshCompletionSource = new TaskCompletionSource<bool>();

                // Request the cached data from the backend
                RequestResponse<string> response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                    "profile/importedigas", 
                    "", 
                    RestMethodType.GET, 
                    TALDERENState.OTHER, 
                    true);

                // Check the success flag
                if (!response.Success)
                {
                    Debug.LogWarning("Could not refresh the cached data for the user. Back-End returned error: " + response.ErrorMessage);
                    refreshCompletionSource.SetResult(false); //Finished with an error
                    return;
                }

                // Read the current Cached Data
                CachedData currLocalCachedData = ReadCachedData();

                // Read the data received from the backend
                CachedData responseData = RevertFromHash(response.Data);

                // If we have no data returned from Backend, but a local cache, push the cache to the backend
                if (responseData == null && currLocalCachedData != null)
                {
                    await UpdateCachedDataBackEnd(currUser, currLocalCachedData);
                    refreshCompletionSource.SetResult(true);    //Finished successfully
                    return;
                }

                // Compare timestamps and update cached data if needed
                if (currLocalCachedData == null || currLocalCachedData.LastUpdated < responseData.LastUpdated)
                {
                    SaveCachedData(responseData);
                    refreshCompletionSource.SetResult(true);    //Finished successfully
                    return;
                }

                // If our local data is more recent than the backend
                await UpdateCachedDataBackEnd(currUser, currLocalCachedData);
                refreshCompletionSource.SetResult(true);    //Finished successfully
            }
            catch (Exception e)
            {
                Debug.LogError($"Error when refreshing the Imported assets! Not persisting the cached data. Error: {e.Message}");
                refreshCompletionSource.SetResult(false); //Finished with an error
            }
        }

        /// <summary>
        /// Method responsible for writing CachedData to the unity PlayerPrefs API
        /// </summary>
        /// <param name="data">The data object to be saved</param>
        internal static void SaveCachedData(CachedData data)
        {
            // Validate
            if (data == null)
            {
                Debug.LogWarning("Trying to save a null or empty cached data, not saving...");
                return;
            }

            // Update timestamp
            data.LastUpdated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // Serialize and save the PlayerPrefs dumb way
            string cachedDataSerialized = TALDERENJson.Serialize(data);
            PlayerPrefs.SetString(CACHED_DATA, cachedDataSerialized);
            // Flushes to disk immediately so the cache survives a crash.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Method responsible for pushing changes to the backend
        /// </summary>
        /// <param name="currUser">The user responsible for pushing the changes to the backend</param>
        /// <param name="cachedData">The cached data to push</param>
        /// <returns></returns>
        internal static async Task UpdateCachedDataBackEnd(TALDERENUser currUser, CachedData cachedData)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    { CACHED_DATA, ConvertToHash(cachedData) }
                };

                // Push the cached data to the backend
                RequestResponse<string> response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                    "profile/importedigas",
                    TALDERENJson.Serialize(body),
                    RestMethodType.POST,
                    TALDERENState.OTHER,
                    true);

                // Check the success flag
                if (!response.Success)
                {
                    Debug.LogWarning("Could not update the cached data for the user. Back-End returned error: " + response.ErrorMessage);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error while updating cached data on the back-end! Error : " + e.Message);
            }
        }

        /// <summary>
        /// Method responsible for reading cached data from the unity PlayerPrefs API
        /// </summary>
        /// <returns>A Task containing the data object read</returns>
        internal static async Task<CachedData> LoadCachedDataAsync()
        {
            // Make sure that we wait until any refresh operation is done
            if (refreshCompletionSource != null)
            {
                await refreshCompletionSource.Task;
            }

            return ReadCachedData();
        }

        /// <summary>
        /// A missing or empty entry returns an empty CachedData, not null. Only a deserialization
        /// error returns null.
        /// </summary>
        private static CachedData ReadCachedData()
        {
            try
            {
                // Load the string
                string serializedData = PlayerPrefs.GetString(CACHED_DATA);

                // Check for validity
                if (string.IsNullOrEmpty(serializedData))
                {
                    return new CachedData(); // Return an empty Cached Data, this is fine
                }

                // Deserialize and return
                CachedData cachedData = TALDERENJson.Deserialize<CachedData>(serializedData);
                return cachedData;

            } catch (Exception e) {
                Debug.LogError($"Error while loading cached data! Error: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Despite the name, this is reversible: UTF-8 JSON encoded as base64. Null input gives an
        /// empty string, and a failure gives null.
        /// </summary>
        internal static string ConvertToHash(CachedData cachedData)
        {
            if (cachedData == null)
                return string.Empty;

            try
            {
                var jsonString = JsonConvert.SerializeObject(cachedData, new JsonSerializerSettings
                {
                    Formatting = Formatting.None,
                    StringEscapeHandling = StringEscapeHandling.Default
                });

                byte[] data = Encoding.UTF8.GetBytes(jsonString);
                return Convert.ToBase64String(data);
            }
            catch (Exception e)
            {
                Debug.LogError("Error during ConvertToHash: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Inverse of ConvertToHash. Empty input and any decoding failure both give null.
        /// </summary>
        internal static CachedData RevertFromHash(string hashedCachedData)
        {
            if(string.IsNullOrEmpty(hashedCachedData))
                return null;

            try
            {
                var bytes = Convert.FromBase64String(hashedCachedData);
                string stringBytes = Encoding.UTF8.GetString(bytes);
                CachedData cachedData = TALDERENJson.Deserialize<CachedData>(stringBytes);

                return cachedData;
            }
            catch (Exception e)
            {
                Debug.LogError("Error during RevertFromHash: " + e.Message);
                return null;
            }
        }


    }
}
