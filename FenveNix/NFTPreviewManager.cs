using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared state of the sample game that previews a weapon: the world scene in use, where the player
/// starts for each camera view, the ammo label, and the speed factor that a weapon's weight gives
/// the player when weight is on.
/// </summary>
public class NFTPreviewManager : MonoBehaviour
{
    public static NFTPreviewManager instance;

    public bool useWeight;
    public float PlayerSpeedModifierValue = 1;
    public TMP_Text bulletsTxt;

    [Header("Spawn points")]
    [SerializeField] private Vector3 fpsSpawnPoint;
    [SerializeField] private Vector3 thirdPersonSpawnPoint;
    [SerializeField] private Vector3 topDownSpawnPoint;
    [SerializeField] private Vector3 sideScrollSpawnPoint;

    private string _currentWorldScene = "Preview3DWorld";

    private void Awake()
    {
        instance = this;
    }

    public Vector3 SpawnAt(CamerasController.CameraType cameraType)
    {
        switch (cameraType)
        {
            case CamerasController.CameraType.ThirdPerson:
                return thirdPersonSpawnPoint;
            case CamerasController.CameraType.TopDown:
                return topDownSpawnPoint;
            case CamerasController.CameraType.SideScroll:
                return sideScrollSpawnPoint;
            default:
                return fpsSpawnPoint;
        }
    }

    /// <summary>
    /// Replaces the loaded world scene with another, loaded alongside the preview scene.
    /// </summary>
    public void SwitchScene(string sceneName)
    {
        if (sceneName == _currentWorldScene)
        {
            return;
        }

        SceneManager.UnloadSceneAsync(_currentWorldScene);
        _currentWorldScene = sceneName;
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    }
}
