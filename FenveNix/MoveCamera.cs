using UnityEngine;

/// <summary>
/// Copies position only and leaves rotation to whatever look script drives it.
/// </summary>
public class MoveCamera : MonoBehaviour
{
    public Transform cameraPos;

  // Update is called once per frame
  void Update()
    {
        transform.position = cameraPos.position;    
    }
}
