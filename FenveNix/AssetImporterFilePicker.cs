/*
 * Wraps SimpleFileBrowser's load dialog as a coroutine that reports success through a callback and
 * keeps the chosen path in a static field for the caller to read.
 */
using System.Collections;
using UnityEngine;
using SimpleFileBrowser;

public class AssetImporterFilePicker
{
    private static string lastLoadedFile;
    public static string LastLoadedFile => lastLoadedFile;
    public static IEnumerator LoadFile(string[] allowedFileTypes, System.Action<bool> callback)
    {
        if (allowedFileTypes != null)
            FileBrowser.SetFilters(false, allowedFileTypes);
        // Single-file selection, so Result[0] is the only picked path.
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load model file...", "Select");

        if (FileBrowser.Success)
        {
            Debug.Log("Selected file: " + FileBrowser.Result[0]);
            lastLoadedFile = FileBrowser.Result[0];
            // Restores the all-files filter, but only after a successful pick.
            FileBrowser.SetFilters(true);
            callback(true);
        }
        else
        {
            Debug.LogWarning("File Picker encountered an error or was cancelled");
            callback(false);
        }
    }

    public static void SaveFile(string filePath)
    {

    }
}
