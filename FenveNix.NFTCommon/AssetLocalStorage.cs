/*
 * Persists an asset's named byte pieces as files in one directory per id, under a storage folder
 * inside a data root that is resolved once in the constructor, and implements the handler
 * interface over that layout. All operations derive their paths from GetStoragePath, so the file
 * system is the only state shared between calls. StoreAsync and RetrieveAsync call
 * Directory.CreateDirectory unconditionally before touching files. Read and write exceptions are
 * caught in FileRead and FileWrite, logged, and returned as null or false.
 */
using System;
using System.IO;
using System.Threading;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTCommon
{
    /// <summary>
    /// Provide an interface with file and database IO's.
    /// Please categorize custom data using the IAssetDatabaseHandler
    /// </summary>
    public class AssetLocalStorage : IAssetDatabaseHandler
    {
        private const string DEFAULT_STORAGE_LOCATION = "TALDERENNftDatabase";
        
        /// <summary>
        /// Root for every path, resolved once by GenerateDataPath.
        /// </summary>
        private readonly string _dataPath;

        public AssetLocalStorage(string customDataPath = null)
        {
            _dataPath = GenerateDataPath(customDataPath);
        }

        public async UniTask<bool> StoreAsync(string id, string objectName, byte[] data, CancellationToken cancellationToken = default)
        {
            // CreateDirectory does nothing when the directory already exists, so no check is
            // needed. It must run before the write because File.WriteAllBytesAsync does not create
            // parent directories.
            Directory.CreateDirectory(GetStoragePath(id));
            
            var storagePath = GetStoragePath(id, objectName);
            
            // Storing a name that already exists returns false and leaves the old bytes in place;
            // delete the piece first to replace it.
            if (File.Exists(storagePath))
            {
                return false;
            }
            
            return await FileWrite(storagePath, data, cancellationToken);
        }
        
        public async UniTask<byte[]> RetrieveAsync(string id, string objectName, CancellationToken cancellationToken = default)
        {
            // Reading also creates the id directory, so HasAssetAsync returns true afterwards even
            // for an id with no stored pieces.
            Directory.CreateDirectory(GetStoragePath(id));

            var assetPath = GetStoragePath(id, objectName);

            // Null covers both a missing file (not logged) and a read that threw (logged in
            // FileRead).
            return File.Exists(assetPath) ? await FileRead(assetPath, objectName, cancellationToken) : null;
        }

        public async UniTask<bool> HasStoredAsync(string id, string objectName, CancellationToken cancellationToken = default)
        {
            var storagePath = GetStoragePath(id, objectName);

            return File.Exists(storagePath);
        }
        
        public async UniTask<bool> HasAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            var assetStoragePath = GetStoragePath(id);
            
            return Directory.Exists(assetStoragePath);
        }

        public async UniTask<bool> DeleteStoredAsync(string id, string objectName, CancellationToken cancellationToken = default)
        {
            // Returns false when the piece is absent, so repeating a delete is reported as false.
            if (await HasStoredAsync(id, objectName, cancellationToken))
            {
                File.Delete(GetStoragePath(id, objectName));

                return true;
            }

            return false;
        }

        public async UniTask<bool> DeleteAllAsync(string id, CancellationToken cancellationToken = default)
        {
            if (await HasAssetAsync(id, cancellationToken))
            {
                // Recursive, so all pieces under the id are removed along with the directory.
                Directory.Delete(GetStoragePath(id), true);

                return true;
            }

            return false;
        }

        private string GetStoragePath(string id, string objectName = null)
        {
            // For root C:/Game/Data, id abc and objectName tex, the path is
            // C:/Game/Data/StreamingAssets/<storage folder>/abc/tex. A null or empty id yields the
            // storage folder alone and objectName is dropped, so DeleteAllAsync with an empty id
            // deletes every asset.
            var path = _dataPath + $"/{"StreamingAssets"}/{DEFAULT_STORAGE_LOCATION}";
            
            if (!string.IsNullOrEmpty(id))
            {
                path += $"/{id}";

                if (!string.IsNullOrEmpty(objectName))
                {
                    path += $"/{objectName}";
                }
            }

            return path;
        }

        /// <summary>
        /// Any exception, including cancellation of the token, is logged with the object name and
        /// turned into null.
        /// </summary>
        private static async UniTask<byte[]> FileRead(string path, string objectName, CancellationToken cancellationToken = default)
        {
            try
            {
                return await File.ReadAllBytesAsync(path, cancellationToken);
            }
            catch (Exception e)
            {
                Debug.LogError(
                    "There was an issue when reading the object: " + objectName + $"!\n{e.Message}\n{e.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Any exception, including cancellation, is logged with the path and turned into false;
        /// true means the write finished.
        /// </summary>
        private static async UniTask<bool> FileWrite(string path, byte[] data, CancellationToken cancellationToken = default)
        {
            try
            {
                await File.WriteAllBytesAsync(path, data, cancellationToken);

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError($"There was an issue when storing the object at path: {path}!\n{e.Message}\n{e.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Either a null or an empty custom path falls back to the platform default. For example, a
        /// Windows player with no custom path stores under its Application.dataPath, while macOS
        /// and iOS players use persistentDataPath.
        /// </summary>
        private string GenerateDataPath(string customDataPath)
        {
            if (!string.IsNullOrEmpty(customDataPath))
            {
                return customDataPath; 
            }

            // macOS and iOS players store data in the persistent data path
            return Application.platform is RuntimePlatform.OSXPlayer or RuntimePlatform.IPhonePlayer
                ? Application.persistentDataPath //macOS | iOS
                : Application.dataPath;          //other platforms
        }

        private static bool IsFileLocked(string filepath)
        {
            try
            {
                using Stream stream = new FileStream(filepath, FileMode.Open);
                stream.Close();
            }
            catch (IOException exc)
            {
                Debug.Log($"File at path {filepath}, is locked with expection: {exc.Message} || \\n {exc.StackTrace}");
                return true;
            }

            return false;
        }
    }
}
