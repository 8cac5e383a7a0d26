/*
 * Static helpers for the garage: loading an audio file from disk into an AudioClip, pulling a
 * typed value out of a string-keyed dictionary, measuring a byte array in megabytes and flattening
 * an AudioClip's samples into bytes. The helpers share no state. Where they check their input, a
 * failure gives null or default instead of an exception.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public static class GarageUtils
{
    public static async UniTask<AudioClip> RetrieveAudioClipFromPathAsync(string filePath )
    {
        // Null is returned for an empty path, a file that does not exist, or a load that does not
        // succeed.
        if(string.IsNullOrEmpty(filePath)) return null;
        if (File.Exists(filePath))
        {
            // The extension check is case-sensitive, so a path ending in .MP3 keeps
            // AudioType.UNKNOWN.
            AudioType type = AudioType.UNKNOWN;
            if (filePath.EndsWith(".mp3")) type = AudioType.MPEG;
            else if (filePath.EndsWith(".ogg")) type = AudioType.OGGVORBIS;
            else if (filePath.EndsWith(".wav")) type = AudioType.WAV;

            UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip("file://" + filePath, type);
            try
            {
                await request.SendWebRequest();
            }
            catch (UnityWebRequestException)
            {
                // The failed result is checked below.
            }

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError($"Couldn't retrieve the audio clip from '{filePath}'");
                return null;
            }
            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(request);
            audioClip.name = Guid.NewGuid().ToString(); // Randomize the name for unique identification
            return audioClip;
        }

        return null;
    }
    public static T ComponentOrNull<T>(IDictionary<string, object> objectList, string keyName)
    {
        // Returns default (null for reference types) when the dictionary is null or empty, the key
        // is missing, or the stored value is not a T.
        if (objectList == null || objectList.Count == 0)
        {
            return default;
        }

        if (!objectList.ContainsKey(keyName))
        {
            return default;
        }

        try
        {
            // A null stored value fails this test, and GetType in the error message below then
            // throws, so the catch block logs it and default is returned.
            if (objectList[keyName] is T value)
            {
                Debug.Log(string.Format("Get component for keyname {0} || component : {1} ", keyName, value));

                return value;
            }
            Debug.LogError($"Invalid type casting for '{keyName}', wanted '{typeof(T).Name}' but object is '{objectList[keyName].GetType().Name}'");
        }
        catch (Exception ex)
        {
            Debug.LogError($"Can't get type '{typeof(T).Name}' from object named '{keyName}'");
            Debug.LogException(ex);
        }
        return default;
    }
    
    /// <summary>
    /// Calculate de tamanho e converte de bytes para megabyte
    /// </summary>
    public static float ConvertBytesToMB(byte[] byteArray)
    {
        // Divides by 1,048,576; for example 3,145,728 bytes gives 3.0.
        float megabytes = (float)byteArray.Length / (1024 * 1024);

        Debug.Log($"Array size: {megabytes} MB");
        return megabytes;
    }
    /// <summary>
    /// Converte Audio Clip para  byte array
    /// </summary>
    public static byte[] ConvertAudioClipToByteArray(AudioClip audioClip)
    {
        if (audioClip == null)
        {
            Debug.LogError("AudioClip é nulo!");
            return null;
        }

        int sampleCount = audioClip.samples;
        int channelCount = audioClip.channels;
        // GetData fills the buffer with the channels interleaved, so a stereo clip of 44,100
        // samples needs 88,200 floats.
        float[] samples = new float[sampleCount * channelCount];

        audioClip.GetData(samples, 0);

        // Each float takes four bytes in the machine's byte order, so those 88,200 floats become
        // 352,800 bytes.
        byte[] byteArray = new byte[samples.Length * sizeof(float)];
        for (int i = 0; i < samples.Length; i++)
        {
            BitConverter.GetBytes(samples[i]).CopyTo(byteArray, i * sizeof(float));
        }

        return byteArray;
    }

}
