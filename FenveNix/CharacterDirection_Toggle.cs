/*
 * After the shared base handling, this toggle shows or hides its outline border using the value
 * returned by the character direction controller's DisableActivateCharacter.
 */
using UnityEngine;

public class CharacterDirection_Toggle : ToggleBase
{
    public override void ChangeTo()
    {
        base.ChangeTo();

        OutlineBorder.gameObject.SetActive(NftEditor.instance.characterDirectionController.DisableActivateCharacter());
    }

    public override void Initialize()
    {
        base.Initialize();
    }
}
