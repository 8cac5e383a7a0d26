using System;
using System.Text;
using LANMERIA;
using LANMERIA.UnityObjects.TALDERENWindows;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's player loop and scene are one per process, so test classes must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveNix.Tests
{
    public class UiWindowTests
    {
        [Fact]
        public void WarningOpensThroughQUDOUIAndItsOkClosesIt()
        {
            // The SDK reads its settings once; without a settings asset of the project, a desktop game is registered.
            if (Resources.Load<TextAsset>("LANMERIABuildSettings") == null)
                Resources.Register("LANMERIABuildSettings", () => new TextAsset(Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "{\"SelectedEnv\":2,\"CustomDomain\":\"127.0.0.1:1/api\",\"Game\":{\"AppName\":\"FenveNix\",\"AppID\":\"test-app\",\"CurrentLayout\":2}}"))));

            TALDEREN.DisplayRewardWarning();
            Engine.RunFrame(0.1f);

            var window = GameObject.Find("warningWindow").GetComponent<TALDERENPermissionWindow>();
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal("Highscores prior to TALDEREN won't give you any reward", window.transform.Find("windowSubtitle").GetComponent<TMP_Text>().text);

            window.transform.Find("acceptButton").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(window.gameObject.activeSelf);
            Engine.RunFrame(0.1f);
            Assert.False(window.gameObject.activeSelf);
        }
    }
}
