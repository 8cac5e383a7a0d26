/*
 * Checks whether a selected mesh object and its audio clips fit under a size limit before they are
 * sent on. CanBeSended shows a loading indicator and rejects a missing object or an empty clip
 * list. It then builds an asset from the object through NftFactory, converts the asset bytes and
 * each clip's bytes to megabytes, and compares the sum with SendFileSize. Each return path clears
 * the loading indicator before handing back an ErrorState.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTFactory;
using FenveNix.NFTLoader;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MemoryUsageManager : MonoBehaviour
{
    public static MemoryUsageManager instance;
    /// <summary>
    /// Size limit in megabytes, editable in the Inspector; the combined mesh and audio size must
    /// not exceed it.
    /// </summary>
    [SerializeField] private float SendFileSize = 16;

    List<string> AudioTypesNames = new List<string>
    {
        "ShootSound",
        "ReloadSound",
        "ExplosionSound",
        "SlashSound",
        "HitSound"
    };

    void Start()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    /*Mesh gameObject, Audios[AudioClips], Others Things, Scripts[None], Components[None]
     * This function will be called to check if the selected Meshes and Audios are already able to be sent to the Backend.
     *
     * @param file will be the Selected Meshes GameObject.
     * @param audioClips will be a List of all the AudioClips already selected.
     */
    public ErrorState CanBeSended(GameObject file, List<AudioClip> audioClips)
    {
        GarageWindow.SetLoading(true, "Verify Asset ...");
        
        //Verify Meshes.
        if (file == null)
        {
            GarageWindow.SetLoading(false, "");
            return ErroManager.SendErrorInformation(false, "Mesh Error","Meshes not found! Please select one!!", "Gameobject is Null");
        }

        //Verify AudioClips.
        if(audioClips.Count == 0)
        {
            GarageWindow.SetLoading(false, "");
            return ErroManager.SendErrorInformation(false, "Audio Clips Error", "AudioClips not found! Please select one!!", "Audio Clips is Null");
        }

        // The factory is built with null arguments and is used here only to turn the object into
        // an asset and measure its bytes.
        NftFactory f = new NftFactory(null, null);
        AssetObject o = f.CreateAssetFromGameObject(file);

        float MeshesFileSize = 0;
        float MeshBytes = GarageUtils.ConvertBytesToMB(f.GetAssetBytes(o.Asset));
        float AudioClipBytes = 0;

        //Get MB of Audios.
        foreach (var audio in audioClips)
        {
            // One null clip aborts the whole check, even when the other clips are valid.
            if(audio == null)
            {
                GarageWindow.SetLoading(false, "");
                return ErroManager.SendErrorInformation(false, "Audio Clip Error", "AudioClip Empty! Please contact TALDEREN Support!!", "Audio Clip is Null");
            }
            byte[] audiobb = GarageUtils.ConvertAudioClipToByteArray(audio);
            AudioClipBytes += GarageUtils.ConvertBytesToMB(audiobb);
        }

        MeshesFileSize = AudioClipBytes + MeshBytes;

        Debug.Log("Total File Size = " + MeshesFileSize);

        // The comparison is strict. With the default of 16, a 10 MB mesh plus 6 MB of audio totals
        // exactly 16 and passes. A 10.5 MB mesh plus 6 MB fails, and the message lists both parts
        // and the total.
        if (MeshesFileSize > SendFileSize)
        {
            GarageWindow.SetLoading(false, "");
            return new ErrorState { state = false, Title = "File Size Error", errorMessage = "The total file size exceeds the " + SendFileSize + " MB limit. \n\n" +
                "Meshes Total Size: "+MeshBytes + " MB \n" + 
                "Audio Total Size: "+AudioClipBytes + " MB \n" +
                "Total File Size: "+MeshesFileSize +" MB"};
        }
        else
        {
            GarageWindow.SetLoading(false, "");
            return new ErrorState { state = true, Title = "", errorMessage = "" };
        }
    }
}
