/*
 * Wraps the GLTFUtility importer to load a model file asynchronously with default import settings,
 * and exports by saving the picker's last loaded file.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Siccity.GLTFUtility;
using UnityEngine;

public class GLTFLoader : IModelLoader
{
    private GameObject parentGO;
    public async UniTask<GameObject> ImportModelAsync(string path, CancellationToken cancellationToken = default)
    {
        return await Importer.LoadFromFileAsync(path,new ImportSettings(), null);
    }

    public void ExportFinalModel()
    {
        FilePicker.SaveFile(FilePicker.LastLoadedFile);
    }
}
