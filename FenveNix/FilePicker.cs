/*
 * Wraps the SimpleFileBrowser load dialog as a coroutine or an awaitable task, and remembers the
 * last model file chosen through LoadFile.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using SimpleFileBrowser;
using UnityEngine;
using Object = UnityEngine.Object;
using Directory = System.IO.Directory;
using Image = UnityEngine.UI.Image;
using Path = System.IO.Path;

public static class FilePicker
{
    static string lastLoadedFile;
    public static string LastLoadedFile => lastLoadedFile;

    public static async UniTask<string> RequestFilePathAsync(string title, string loadButtonText, bool allowMultiSelection = false, FileBrowser.PickMode pickMode = FileBrowser.PickMode.Files, IEnumerable<string> filesFilter = null, string defaultFilter = null)
    {
        var filePath = string.Empty;
        // Keeps only the first picked path, so multi-selection still returns one path; a cancelled
        // or failed dialog returns null.
        await RequestFilePath(pickedPaths => filePath = pickedPaths != null ? pickedPaths[0] : null,
            title, loadButtonText, allowMultiSelection, pickMode, filesFilter, defaultFilter).ToUniTask();
        return filePath;
    }

    public static IEnumerator RequestFilePath(System.Action<string[]> returnFilePathCallback, string title, string loadButtonText, bool allowMultiSelection = false, FileBrowser.PickMode pickMode = FileBrowser.PickMode.Files, IEnumerable<string> filesFilter = null, string defaultFilter = null)
    {
        // Filters and the default filter are changed only when given.
        if (filesFilter != null)
            FileBrowser.SetFilters(true, filesFilter);

        if (defaultFilter != null)
            FileBrowser.SetDefaultFilter(defaultFilter);

        yield return FileBrowser.WaitForLoadDialog(pickMode, allowMultiSelection, null, null, title, loadButtonText);

        // The result is passed only on success, so callers get null on cancel.
        returnFilePathCallback?.Invoke(FileBrowser.Success ? FileBrowser.Result : null);
    }

    public static IEnumerator LoadFile(System.Action<bool> callback)
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Load model file...", "Select");

        if (FileBrowser.Success)
        {
            Debug.Log($"Selected file: {FileBrowser.Result[0]}");
            // Stored before the callback runs, so the callback can read LastLoadedFile. The
            // callback is invoked without a null check, so it must be supplied.
            lastLoadedFile = FileBrowser.Result[0];
            callback.Invoke(true);
        }
        else
        {
            Debug.Log("File Picker encountered an error or was cancelled");
            callback.Invoke(false);
        }
    }

    public static void SaveFile(string filePath)
    {
    }
}
