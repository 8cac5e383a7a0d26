/*
 * Declares asynchronous model import from a path, cancellable through a token, and a final export.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

public interface IModelLoader {
    UniTask<GameObject> ImportModelAsync(string path, CancellationToken cancellationToken = default);
    void ExportFinalModel();
}
