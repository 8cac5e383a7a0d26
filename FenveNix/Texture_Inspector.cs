/*
 * Inspector section that shows the selected model's _MainTex as a sprite and lets the user replace
 * it with an image file. LoadNewTextureFromFile blocks UI closing while the picker is open, loads
 * the file into a texture, applies it through ApplyNewTexture and records an undoable
 * TextureCommand. TextureCommand later reapplies a texture and sprite to the material it was built
 * for.
 */
using UnityEngine;
using UnityEngine.UI;
using TS.ColorPicker;
using System;
using System.IO;
using Cysharp.Threading.Tasks;

public class Texture_Inspector : InspectorBase
{
    [SerializeField] Image _image;
    [SerializeField] Button searchButton;

    public Texture2D LastTexture;
    public Texture2D CurrentTexture;

    public Sprite LastSprite;
    public Sprite CurrentSprite;

    public Material currentMaterial;
    public Texture2D currentAlbedo;

    public bool OpenFilePickerInTextureInspector;

    private void Start()
    {
        searchButton.onClick.RemoveAllListeners();
        searchButton.onClick.AddListener(LoadNewTextureFromFile);
    }

    
    public override void OnModelChange(GameObject currentModel)
    {
        base.OnModelChange(currentModel);
        ExtractTextureFromModel(currentModel); 
    }

    /// <summary>
    /// Unlike the colour section, this needs only a MeshRenderer.
    /// </summary>
    public override bool CanOpen(GameObject currentModel)
    {
        if (currentModel.GetComponent<MeshRenderer>() != null)
        {
            return true;
        }
        return false;
    }

    public override void OnHideInspector()
    {
        base.OnHideInspector();
        _image.sprite = null;
        currentMaterial = null;
        currentAlbedo = null;
        LastSprite = null;
        CurrentSprite = null;
    }

    void ExtractTextureFromModel(GameObject currentModel)
    {
        MeshRenderer meshRenderer = currentModel.GetComponent<MeshRenderer>();
        // Uses the renderer's own material instance, which is the same one the colour section
        // edits.
        currentMaterial = meshRenderer.material;
        ExtractTexture("_MainTex");
    }


    public void ApplyNewTexture(Texture2D texture)
    {
        if (texture != null)
        {
            // The outgoing sprite is kept so the command built afterwards can restore it.
            LastSprite = _image.sprite;

            // The sprite covers the whole texture, with a centred pivot at 100 pixels per unit.
            Sprite newSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);

            CurrentSprite = newSprite;

            _image.sprite = newSprite;
            ApplyTexture("_MainTex",texture);
        }
    }

    public void TextureCommand(Material material, Texture2D texture,Sprite sprite)
    {
        // The preview follows only while the command's material is the one inspected.
        if (material == currentMaterial)
            _image.sprite = sprite;
        // The texture is set on the command's material even when another model is being inspected.
        material.SetTexture("_MainTex", texture);
    }
    
    public void LoadNewTextureFromFile()
    {
        // The UI-in-use signal, cantClose and the background alert are raised here. They are
        // lowered again on both the cancel path and the success path.
        GarageManager.instance.UsingUI.Invoke(true);

        fatherElement.cantClose = true;
        GarageWindow.AlertBackgroundChangeState(true);
        FilePicker.RequestFilePathAsync("Pick Sound", "Pick", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new string[] { ".jpg", ".jpeg", ".png" }, ".jpg").ContinueWith(path =>
            {
                if (path is null)
                {
                    GarageWindow.AlertBackgroundChangeState(false);
                    fatherElement.cantClose = false;
                    GarageManager.instance.UsingUI.Invoke(false);
                    return;
                }
                // Read the image file into a byte Array
                byte[] fileData = File.ReadAllBytes(path);

                // Create a new Texture2D
                Texture2D tex = new Texture2D(1, 1);

                // Load the byte Array into that Texture2D
                tex.LoadImage(fileData);
                // The previous albedo becomes the undo value. For example, with wood replaced by
                // stone, LastTexture is wood and CurrentTexture is stone.
                LastTexture = currentAlbedo;
                currentAlbedo = tex;
                CurrentTexture = currentAlbedo;

                // Must run before the command is built, because it sets CurrentSprite and
                // LastSprite, which the command captures.
                ApplyNewTexture(tex);
                OpenFilePickerInTextureInspector = true;
                TextureCommand Command = new TextureCommand();
                Command.InitializeCommand(CurrentTexture, LastTexture,CurrentSprite,LastSprite, this);
                CommandManager.SavedExecutedCommand(Command);
                GarageWindow.AlertBackgroundChangeState(false);
                GarageManager.instance.UsingUI.Invoke(false);
            });
    }

    

    /// <summary>
    /// Looks up the named texture slot on currentMaterial. An empty slot clears the preview sprite.
    /// </summary>
    public void ExtractTexture(string type)
    {
        if (currentMaterial.GetTexture(type) != null)
        {
            currentAlbedo = Convert_TextureToTexture2D(currentMaterial.GetTexture(type));
            Sprite newSprite = Sprite.Create(currentAlbedo, new Rect(0.0f, 0.0f, currentAlbedo.width, currentAlbedo.height), new Vector2(0.5f, 0.5f), 100.0f);
            _image.sprite = newSprite;
        }
        else
        {
            _image.sprite = null;
        }
    }

    public void ApplyTexture(string type, Texture2D text)
    {
        currentMaterial.SetTexture(type, text);
    }

    Texture2D Convert_TextureToTexture2D(Texture source)
    {
        return source as Texture2D;
    }
    Texture Convert_Texture2DToTexture(Texture2D source)
    {
        return source;
    }
}
