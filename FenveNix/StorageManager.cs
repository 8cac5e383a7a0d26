using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the garage settings (coach marks, editor preferences) in a JSON file in the player's data
/// folder; they are read once, on first use, and written on request.
/// </summary>
public class StorageManager
{
    private const string GarageDataFileName = "GarageData.json";

    private static StorageManager _instance;
    public static StorageManager Instance => _instance ??= new StorageManager { data = LoadFromJson() ?? new GarageData() };

    public GarageData data;

    private static string GarageDataPath => Path.Combine(Application.persistentDataPath, GarageDataFileName);

    public static GarageData GetGarageData()
    {
        return Instance.data;
    }

    /// <summary>
    /// The saved settings, or null when nothing has been saved yet or the file cannot be read.
    /// </summary>
    public static GarageData LoadFromJson()
    {
        if (!File.Exists(GarageDataPath))
        {
            return null;
        }

        try
        {
            return JsonUtility.FromJson<GarageData>(File.ReadAllText(GarageDataPath));
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Couldn't read the garage settings: " + e.Message);
            return null;
        }
    }

    public static void SaveGarageInformation()
    {
        File.WriteAllText(GarageDataPath, JsonUtility.ToJson(Instance.data, true));
    }
}
