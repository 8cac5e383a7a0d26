using FenveNix.Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace FenveNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutLoginEachMainButtonAnswersLoginRequired()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First, LoadSceneMode.Additive);
            Engine.RunFrame(0.1f);

            foreach (string button in new[] { "previewNFTButton", "loadNFTButton", "createNFTButton" })
            {
                GameObject.Find("MainContent/" + button).GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
                Engine.RunFrame(0.1f);

                var alert = Object.FindObjectOfType<AlertWindow>();
                Assert.Equal("TALDEREN Login Required!", alert.title.text);
                alert.positiveButton.OnPointerClick(new PointerEventData(EventSystem.current));
                Engine.RunFrame(0.1f);
                Assert.Null(Object.FindObjectOfType<AlertWindow>());
            }
        }
    }
}
