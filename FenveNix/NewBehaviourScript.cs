/*
 * Renders a thumbnail of a newly created cube through ThumbnailManager, stores it as a sprite, and
 * can assign that sprite to a UI Image. RequestThumbnail must succeed before AssignThumbnail has
 * anything to show.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{

    [SerializeField]
    private ThumbnailManager thumbnailManager;
    public Sprite retrievedThumbnail;

    public async UniTask<bool> RequestThumbnail()
    {
        bool success = false;
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        var tex = await thumbnailManager.CreateThumbnail(go, 500, 500);
        
        if (tex != null)
        {
            success = true;
            
            // Pivot (0,0) anchors the sprite at its bottom-left corner, and the rect covers the
            // whole texture.
            retrievedThumbnail = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0) );

        }

        return success;
        

    }


    public void AssignThumbnail(Image imageComponent)
    {
        imageComponent.sprite = retrievedThumbnail;
    }

}
