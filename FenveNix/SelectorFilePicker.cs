/*
 * A selector row that lets the user pick a file: audio rows pick a sound, load it as a clip and
 * show a play/stop button, while model rows only record the chosen path. SaveInformation stores
 * the picked path as both selectedPath and selectedObject. Start sets up the play/stop button once
 * according to type, so type must be assigned before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;
using ScriptableObjects;

public class SelectorFilePicker : ObjectSelectorBase
{
    [Header("Audio Info")]
    private AudioSource audioSource;

    [SerializeField]private Image ButtonApperance;
    [SerializeField] private Sprite StopAudio;
    [SerializeField] private Sprite PlayAudio;
    
    public AudioClip clip;

    public Button otherFunction;
    /// <summary>
    /// Volume for the added AudioSource, on Unity's 0 to 1 scale.
    /// </summary>
    private float audioVolume = 0.25f;

    /// <summary>
    /// Set when a click stops playback, so the PlaySound loop ends and the play icon comes back.
    /// </summary>
    private bool stopAudio;
 
    public override void ButtonFuncionality()
    {
        if (type == NftObjectDetails.NftObjectType.Audio)
        {

            // Accepts .ogg, .mp3 and .wav files. The path is saved before the clip loads, and
            // isSelected is set only after loading finishes.
            FilePicker.RequestFilePathAsync("Pick Sound", "Pick", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new string[] { ".ogg", ".mp3", ".wav"}, ".mp3").ContinueWith(path =>
            {
                if (string.IsNullOrEmpty(path)) return;
                SaveInformation(path);

                GarageWindow.SetLoading(true, "Importing Audio ...");
                GarageUtils.RetrieveAudioClipFromPathAsync(path).ContinueWith(audio =>
                {
                    clip = audio;

                    // audioSource exists only if Start has already run for an audio row.
                    if (audioSource != null)
                        audioSource.clip = clip;

                    otherFunction.gameObject.SetActive(true);
                    isSelected = true;
                    GarageWindow.SetLoading(false, "");
                });
            });

        }

        else if (type == NftObjectDetails.NftObjectType.Model)
        {
            // As in the audio branch, an empty or cancelled pick leaves the previous selection
            // untouched.
            FilePicker.RequestFilePathAsync("Pick Model", "Pick", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new string[] { ".qnft", ".fbx", ".glb" }, ".glb").ContinueWith(path =>
            {
                if (string.IsNullOrEmpty(path)) return;
                SaveInformation(path);
                isSelected = true;
            });
        }

    }


    public override void Initialize(string whatToSelect)
    {
        Title.text = whatToSelect;
        selectedNameTXT.text = "";
        base.Initialize(whatToSelect);
    }

    public void SaveInformation(string path)
    {

        selectedPath = path;
        selectedObject = path;
        selectedNameTXT.text = selectedPath;
    }

    private void Start()
    {
        SetOtherFunctionButton();
    }

    private void SetOtherFunctionButton()
    {
        // The button starts hidden; for audio rows it is shown only if a clip was set before
        // Start, for example by LoadContent.
        otherFunction.gameObject.SetActive(false);
        if (type == NftObjectDetails.NftObjectType.Audio)
        {
            if (clip != null)
            {
                otherFunction.gameObject.SetActive(true);
            }
            else otherFunction.gameObject.SetActive(false);

            audioSource = otherFunction.gameObject.AddComponent<AudioSource>();
            audioSource.volume = audioVolume;
            ButtonApperance.sprite = PlayAudio;
            audioSource.playOnAwake = false;

            otherFunction.onClick.AddListener(() =>
            {
                if (audioSource != null)
                {
                    // A clip set by LoadContent is not copied into audioSource, so it is taken
                    // from clip on the first press.
                    if (audioSource.clip == null)
                    {
                        audioSource.clip = clip;
                    }

                    if (audioSource.isPlaying)
                    {
                        stopAudio = true;
                        audioSource.Stop();
                    }
                    else
                    {
                        StartCoroutine(PlaySound());
                    }
                }
            });
        }
    }

    /// <summary>
    /// Shows the stop icon while playing and restores the play icon when the clip ends or a click
    /// stops it; stopAudio is reset so the next playback is not cut short.
    /// </summary>
    IEnumerator PlaySound()
    {
        audioSource.Play();
        ButtonApperance.sprite = StopAudio;

        while (audioSource.isPlaying && !stopAudio)
        {
            yield return null;
        }
        ButtonApperance.sprite = PlayAudio;
        stopAudio = false;


    }



}
