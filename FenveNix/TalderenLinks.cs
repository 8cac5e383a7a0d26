/*
 * Connects two buttons at start so that each opens a web page in the platform's browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalderenLinks : MonoBehaviour
{
    [SerializeField] Button TALDEREN_Button;
    [SerializeField] Button SUPPORT_Button;

    // Start is called before the first frame update
    void Start()
    {
        // Existing listeners are removed first, so each click opens the page only once.
        TALDEREN_Button.onClick.RemoveAllListeners();
        TALDEREN_Button.onClick.AddListener(OpenTALDEREN);

        SUPPORT_Button.onClick.RemoveAllListeners();
        SUPPORT_Button.onClick.AddListener(OpenSupport);
    }

    void OpenTALDEREN()
    {


        Application.OpenURL("https://talderen.io");
    }

    private void OpenSupport()
    {
        Application.OpenURL("https://talderen.io");    
    }
}
