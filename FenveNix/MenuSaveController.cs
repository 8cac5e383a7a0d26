/*
 * Persists menu settings as JSON in a text file under Application.dataPath and does nothing unless
 * useFiles is set. SaveContent lets each MenuBase write into currentMenuData and then writes the
 * file. LoadContent reads the file into currentMenuData and lets each MenuBase read from it. Awake
 * must set m_Path before either call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSaveController : MonoBehaviour
{
    public bool useFiles;
    public static MenuSaveController instance;
    public string m_Path;
    [Space(10f)]
    public SaveMenuData currentMenuData;
    public List<MenuBase> ListOfMenuContent;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Recomputed on every Awake, so a value set in the Inspector is replaced.
        m_Path = Application.dataPath + "/NFTGarageSettings.txt";
    }

    public void SaveContent()
    {
        if (useFiles) { 
        //Save content from the List of Content
            foreach (var item in ListOfMenuContent)
            {
                item.SaveContent(currentMenuData);
            }

            try
            {
                string path = System.IO.Path.Combine(m_Path);

                string json = JsonUtility.ToJson(currentMenuData);

                // FileMode.Create truncates any existing file, so each save replaces the whole
                // settings file.
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fs))
                    {
                        writer.Write(json);
                    }
                }

            }
            catch (System.Exception e)
            {

                // Failures are only logged; the caller is not told that the save failed.
                Debug.Log("Error trying to save data \n " + e);
            }
        }
    }

    public void LoadContent()
    {
        if (useFiles) { 

            // When no file exists, the menus are not called and keep their current state.
            if (System.IO.File.Exists(m_Path))
            {
                try
                {
                    string text = "";
                    using (System.IO.FileStream fs = new System.IO.FileStream(m_Path, System.IO.FileMode.Open))
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(fs))
                        {
                            text = reader.ReadToEnd();
                        }
                    }
                    currentMenuData = JsonUtility.FromJson<SaveMenuData>(text);
                }
                catch (System.Exception e)
                {

                    // On a read or parse failure, currentMenuData keeps its previous value, and
                    // the loop below still passes it to the menus.
                    Debug.Log("Error trying to Load data \n " + e);
                }
            
            //Load content into the List of Content
                foreach (var item in ListOfMenuContent)
                {
                    item.LoadContent(currentMenuData);
                }
            }
        }


    }

}
