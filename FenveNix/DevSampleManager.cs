/*
 * Hides the sample panel on Awake, and can wire a button to load a scene chosen by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class DevSampleManager : MonoBehaviour
{
    [SerializeField] GameObject SampleContent;
    [Serializable]
    public struct SampleInfo
    {
        public string IGASceneName;
        public Button IGAButton;
    }


    [Header("Scenes")]
    [SerializeField] SampleInfo WeaponIGASceneName;

    private void Awake()
    {
        SampleContent.SetActive(false);
    }
    void LoadScene(string namescene)
    {
        // With no mode given, the scene loads in single mode and replaces the loaded scenes.
        SceneManager.LoadSceneAsync(namescene);
    }
    void ButtonsSetup()
    {
        // The lambda reads the struct field when the click happens, so it uses the scene name
        // current at that time.
        WeaponIGASceneName.IGAButton.onClick.AddListener(() => { LoadScene(WeaponIGASceneName.IGASceneName); });
    }

}
