using UnityEngine;

/// <summary>
/// The reference character shown in the editor so the asset can be placed facing the right way; it
/// can be hidden, and it plays the pose of the puppet chosen for the asset.
/// </summary>
public class CharacterDirectionController : MonoBehaviour
{
    [SerializeField] private GameObject character;

    private GameObject Character => character != null ? character : gameObject;

    /// <summary>
    /// Flips the character's visibility and returns the new state.
    /// </summary>
    public bool DisableActivateCharacter()
    {
        Character.SetActive(!Character.activeSelf);
        return Character.activeSelf;
    }

    /// <summary>
    /// Triggers the animation named after the puppet id on the character's animator, if it has one.
    /// </summary>
    public void PlayCharacterAnimation(string id)
    {
        Animator animator = Character.GetComponentInChildren<Animator>(true);
        if (animator != null)
        {
            animator.SetTrigger(id);
        }
    }
}
