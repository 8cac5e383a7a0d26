/*
 * Settings tree serialized to JSON by JsonUtility; it holds only the tutorial tips flag.
 */
using UnityEngine;

[System.Serializable]
public class SaveMenuData
{
    [System.Serializable]
    public class Menu_TutorialTips
    {
        public bool TutorialStatus;

        public Menu_TutorialTips(bool status)
        {
            TutorialStatus = status;
        }
    }

    public Menu_TutorialTips TutorialTips_Data;
}
