/*
 * Loads and unloads the additive editor scene and keeps its NftEditor in static state for the rest
 * of the app. LoadEditorAsync loads the scene, removes root objects carrying an EventSystem or
 * Light, finds the NftEditor on a root object and sets its mode. UnloadEditorAsync reverses this
 * and clears the fields. _loadedEditorScene is the guard that turns a second load or unload into a
 * warning.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class EditorSceneController
{
    public static bool IsEditorLoaded = false;
    public static NftEditor NftEditor;

    private static readonly string _editorSceneName = "NFTEditorScene";
    private static readonly Type[] _typesToClear = { typeof(EventSystem), typeof(Light) };
    private static Scene _loadedEditorScene;

    public static bool CheckIfEditorIsLoaded()
    {
        // Checks the loaded scenes by name, independent of the static fields set by the load and
        // unload methods.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.name == _editorSceneName)
                return true;
        }
        return false;
    }

    public static async UniTask<NftEditor> LoadEditorAsync(NftEditor.NftEditorMode editorMode = NftEditor.NftEditorMode.Preview)
    {
        if (_loadedEditorScene != default)
        {
            Debug.LogWarning("Editor scene already loaded, ignoring...");
            return null;
        }

        await SceneManager.LoadSceneAsync(_editorSceneName, LoadSceneMode.Additive);
        IsEditorLoaded = true;
        // The scene is recorded as loaded before the NftEditor lookup, so if the lookup fails the
        // scene stays loaded and later loads are ignored until UnloadEditorAsync runs.
        _loadedEditorScene = SceneManager.GetSceneByName(_editorSceneName);
        // Object.Destroy takes effect at the end of the frame, so the following lookup still sees
        // every root object.
        ClearEditorScene(_loadedEditorScene);
        var nftEditor = GetNFTEditorFromScene(_loadedEditorScene);
        if (!nftEditor)
        {
            Debug.LogError("Couldn't find the nft editor component from the editor scene!");
            return null;
        }

        NftEditor = nftEditor;
        nftEditor.SetMode(editorMode);
        return nftEditor;
    }

    public static async UniTask<bool> UnloadEditorAsync(Action onEditorSceneUnloaded = null)
    {
        if (_loadedEditorScene == default)
        {
            Debug.LogWarning("Editor scene already unloaded, ignoring...");
            return false;
        }

        await SceneManager.UnloadSceneAsync(_editorSceneName);
        IsEditorLoaded = false;
        NftEditor = null;
        _loadedEditorScene = default;
        onEditorSceneUnloaded?.Invoke();
        return true;
    }

    private static NftEditor GetNFTEditorFromScene(Scene loadedEditorScene)
    {
        if (!loadedEditorScene.IsValid())
            return null;

        var rootGameObjects = loadedEditorScene.GetRootGameObjects();
        // Only root objects are searched, not their children; the first match wins.
        foreach (var rootGameObject in rootGameObjects)
        {
            if (rootGameObject.TryGetComponent<NftEditor>(out var nftEditor))
                return nftEditor;
        }
        return null;
    }

    private static void ClearEditorScene(Scene loadedEditorScene)
    {
        if (!loadedEditorScene.IsValid())
            return;

        var rootGameObjects = loadedEditorScene.GetRootGameObjects();
        foreach (var rootGameObject in rootGameObjects)
        {
            foreach (var typeToClear in _typesToClear)
            {
                var component = rootGameObject.TryGetComponent(typeToClear, out var compObj);
                // The whole root object, children included, is destroyed, not just the matching
                // component.
                if (component)
                    Object.Destroy(rootGameObject);
            }
        }
    }
}
