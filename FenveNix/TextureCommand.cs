using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Undoable texture change that stores the texture and its preview sprite as a pair, so both are
/// restored together.
/// </summary>
public class TextureCommand : ICommand
{
    Texture2D currentTexture;
    Texture2D LastTexture;

    Sprite currentSprite;
    Sprite LastSprite;

    Texture_Inspector inspector;
    public void InitializeCommand(Texture2D current, Texture2D last, Sprite currentSprite, Sprite lastSprite, Texture_Inspector inspector)
    {
        currentTexture = current;
        LastTexture = last;

        this.currentSprite = currentSprite;
        LastSprite = lastSprite;

        this.inspector = inspector;
        Debug.Log("InitializeCommand -> ~TextureCommand");
        return;
    }

    public void Execute()
    {
        inspector.TextureCommand(currentTexture, currentSprite);
        Debug.Log("Execute -> ~TextureCommand");
    }

    public void Undo()
    {
        inspector.TextureCommand(LastTexture, LastSprite);
        Debug.Log("Undo -> ~TextureCommand");
    }


}
