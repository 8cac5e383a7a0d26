using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "IGA Informations", menuName = "IGA Samples/IGA Informations", order = 1)]
public class IGAInformations : ScriptableObject
{
    /// <summary>
    /// List of all IGA Data with it's IGAID and IGAName
    /// </summary>
    public List<IGADataInformation> DataIGAinformation;


    /// <summary>
    /// Get the IGAID of the specific IGANAME 
    /// </summary>
    /// <param name="Name">IGA Name (Default name in Designer)</param>
    /// <returns></returns>
    public string GetDataID(string Name)
    {
        // Find returns a default struct when nothing matches, so an unknown name gives null rather
        // than an exception; with duplicate names the first entry wins.
        return DataIGAinformation.Find(data => data.DataName == Name).DataID;
    }

    /// <summary>
    /// Get the Name of the specific IGAID 
    /// </summary>
    /// <param name="Name">IGA ID (Default ID in Metadata)</param>
    /// <returns></returns>
    public string GetDataName(string Name)
    {
        // Same lookup in reverse: an unknown ID returns null, which callers passing it as a
        // dictionary key will not tolerate.
        return DataIGAinformation.Find(data => data.DataID == Name).DataName;
    }

    /// <summary>
    /// IGA Struct with the information of the IGA Name (Default name in Designer) and IGA ID (Default ID in Metadata)
    /// </summary>
    [System.Serializable]
    public struct IGADataInformation
    {
        public string DataName;
        public string DataID;
    }
}
