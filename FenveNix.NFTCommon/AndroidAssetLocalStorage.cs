/*
 * Stores an asset's named byte pieces as separate files in one directory per id, under a fixed
 * storage folder inside a data root chosen in the constructor, and implements the handler
 * interface over that layout. Every public method builds its paths through GetStoragePath, so the
 * directory layout is the only state shared between calls. StoreAsync and RetrieveAsync make sure
 * the id directory exists first, and the delete methods check for the target before removing it.
 * Exceptions thrown while reading or writing file contents are logged and returned as null or
 * false.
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
    /// Keeps each asset's pieces as files under
    /// persistentDataPath/StreamingAssets/TALDERENNftDatabase/{id}/{objectName}; a non-null
    /// customDataPath replaces persistentDataPath as the root.
    /// </summary>
    public class AndroidAssetLocalStorage : IAssetDatabaseHandler
    {
        private const string DEFAULT_STORAGE_LOCATION = "TALDERENNftDatabase";
        /// <summary>
        /// Root of every path built by GetStoragePath; it is set once in the constructor.
        /// </summary>
        private readonly string _dataPath;

        public AndroidAssetLocalStorage(string customDataPath = null)
        {
            // Only null selects the default root here, and the same root is used on every
            // platform, unlike AssetLocalStorage, which also treats an empty string as unset.
            _dataPath = customDataPath ?? Application.persistentDataPath;
        }
        
        public async UniTask<bool> StoreAsync(string id, string objectName, byte[] data, CancellationToken cancellationToken = default)
        {
            var assetStoragePath = GetStoragePath(id);

            // The id directory has to exist before the write, because File.WriteAllBytesAsync does
            // not create missing parent directories.
            if (!Directory.Exists(assetStoragePath))
            {
                Directory.CreateDirectory(assetStoragePath);
            }
            
            var storagePath = GetStoragePath(id, objectName);
            
            // Existing pieces are never overwritten: storing the same id and object name a second
            // time returns false and keeps the old bytes, so callers must delete first to replace
            // a piece.
            if (File.Exists(storagePath))
            {
                return false;
            }
            
            return await FileWrite(storagePath, data, cancellationToken);
        }
        
        public async UniTask<byte[]> RetrieveAsync(string id, string objectName, CancellationToken cancellationToken = default)
        {
            var assetStoragePath = GetStoragePath(id);
            
            // Reading also creates the id directory, so HasAssetAsync reports true afterwards even
            // when nothing was ever stored under that id.
            if (!Directory.Exists(assetStoragePath))
            {
                Directory.CreateDirectory(assetStoragePath);
            }

            var assetPath = GetStoragePath(id, objectName);

            // A missing file gives null without a log entry, and a read that throws also gives
            // null, but FileRead logs that case.
            return File.Exists(assetPath) ? await FileRead(assetPath, objectName, cancellationToken) : null;
        }
        
        public async UniTask<bool> HasStoredAsync(string id, string objectName, CancellationToken cancellationToken = default)
        {
            // Checks only the piece's file; an id directory can exist with no pieces in it.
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
            // A second delete of the same piece finds no file and returns false.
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
                // The recursive delete removes every piece stored under the id together with its
                // directory.
                Directory.Delete(GetStoragePath(id), true);

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// With root /data, id 42 and objectName mesh, the result is
        /// /data/StreamingAssets/&lt;storage folder&gt;/42/mesh. A null or empty id returns the
        /// storage folder itself and ignores objectName, so DeleteAllAsync with an empty id removes
        /// every stored asset.
        /// </summary>
        private string GetStoragePath(string id, string objectName = null)
        {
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
        /// Catches every exception, including the cancellation exception from a cancelled token,
        /// logs it with the object name and returns null, so callers cannot tell cancellation from
        /// a failed read.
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
        /// Returns true only when the whole write completed; any exception, cancellation included,
        /// is logged with the path and gives false.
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
