using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Undoable texture change that stores the texture and its preview sprite as a pair, so both are
/// restored together, on the material that was inspected when the change was made.
/// </summary>
public class TextureCommand : ICommand
{
    Texture2D currentTexture;
    Texture2D LastTexture;

    Sprite currentSprite;
    Sprite LastSprite;

    Texture_Inspector inspector;
    Material material;
    public void InitializeCommand(Texture2D current, Texture2D last, Sprite currentSprite, Sprite lastSprite, Texture_Inspector inspector)
    {
        currentTexture = current;
        LastTexture = last;

        this.currentSprite = currentSprite;
        LastSprite = lastSprite;

        this.inspector = inspector;
        material = inspector.currentMaterial;
        Debug.Log("InitializeCommand -> ~TextureCommand");
        return;
    }

    public void Execute()
    {
        inspector.TextureCommand(material, currentTexture, currentSprite);
        Debug.Log("Execute -> ~TextureCommand");
    }

    public void Undo()
    {
        inspector.TextureCommand(material, LastTexture, LastSprite);
        Debug.Log("Undo -> ~TextureCommand");
    }


}
