/*
 * Empty component that requires a Camera and allows one per GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class ModelViewerCameraController : MonoBehaviour
{
    
}
