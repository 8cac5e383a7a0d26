/*
 * Scratch component whose TestMessages sends two sample dialogs, an info and an error, to
 * GarageWindow.AddMessage. Each has OK and Cancel labels and a callback that logs the chosen
 * button.
 */
using FenveNix.NFTLoader;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public Image testImage;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Completes with true immediately; nothing is awaited.
    /// </summary>
    async UniTask<bool> TestNfts()
    {
        return true;
    }

    void TestMessages()
    {
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            MessageType = GarageWindow.DisplayMessageType.INFO,
            Title = "Just a test",
            Subtitle = "This is a subtitle test and it's meant as a simple message test",
            PositiveMessage = "OK",
            NegativeMessage = "Cancel",
            OnConfirmedAction = (bool isPositive) =>
            {
                Debug.Log($"Did the user clicked in positive button? {(isPositive ? "yes" : "no")}");
            }
        });
        
        // This message uses the same button labels and callback as the first; only the message
        // type and texts differ.
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage
        {
            MessageType = GarageWindow.DisplayMessageType.ERROR,
            Title = "This is an error!",
            Subtitle = "This should be some sort of info related to the error",
            PositiveMessage = "OK",
            NegativeMessage = "Cancel",
            OnConfirmedAction = (bool isPositive) =>
            {
                Debug.Log($"Did the user clicked in positive button? {(isPositive ? "yes" : "no")}");
            }
        });
    }
}
