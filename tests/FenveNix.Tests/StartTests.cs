using FenveNix.Host;
using TMPro;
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
            // Loaded additively, on top of whatever is already open; the buttons are then found
            // under MainContent by name.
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
                // One frame after Ok the alert is gone, so the next button's lookup finds its own
                // new alert rather than this one.
                Assert.Null(Object.FindObjectOfType<AlertWindow>());
            }
        }

        [Fact]
        public void APreferenceSetOnThePreferenceScreenIsThereAfterTheGarageIsBuiltAgain()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            Engine.RunFrame(0.1f);
            Toggle coachMarks = OpenPreferences();
            // The wanted value is the opposite of the current one, so the check fails if the
            // reloaded scene merely shows its starting value.
            bool wanted = !coachMarks.isOn;
            coachMarks.isOn = wanted;
            Click("Canvas/Menu/PreferenceScreen/acceptPreferencesButton");

            // The garage again: the first one is destroyed, and keeps what it holds as it goes.
            SceneManager.LoadScene(Scenes.First);
            Engine.RunFrame(0.1f);
            Assert.Equal(wanted, OpenPreferences().isOn);
            SceneManager.UnloadSceneAsync(Scenes.First);
        }

        [Fact]
        public void RegisteringInTheLoginWindowWaitsForAMatchingConfirmation()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            Engine.RunFrame(0.1f);
            Click("switchToRegisterButton");
            string user = "w" + System.Guid.NewGuid().ToString("N").Substring(0, 10);
            foreach (var (input, text) in new[] { ("emailRegisterInput", user + "@example.com"), ("usernameRegisterInput", user),
                         ("passwordRegisterInput", "Passw0rd"), ("passwordConfirmRegisterInput", "Passw0rd1") })
                GameObject.Find(input).GetComponent<TMP_InputField>().text = text;
            GameObject.Find("acceptTermsAndConditionsToggle").GetComponent<Toggle>().isOn = true;
            GameObject.Find("consentToAccountRelatedCommunicationsToggle").GetComponent<Toggle>().isOn = true;

            Click("registerButton");
            // The first attempt uses a confirmation one character longer than the password; the
            // warning window's subtitle is polled until it shows the mismatch message.
            SdkJobTests.Until(() => Warning() == "Password confirmation does not match.");
            GameObject.Find("passwordConfirmRegisterInput").GetComponent<TMP_InputField>().text = "Passw0rd";
            Click("registerButton");
            SdkJobTests.Until(() => Warning()?.StartsWith("You have been registered!") == true);
            SceneManager.UnloadSceneAsync(Scenes.First);
        }

        /// <summary>
        /// Yields null while no warning window is active, which lets Until keep polling instead of
        /// throwing.
        /// </summary>
        private static string Warning() => GameObject.Find("warningWindow")?.transform.Find("windowSubtitle").GetComponent<TMP_Text>().text;

        private static Toggle OpenPreferences()
        {
            Click("Canvas/Menu/HamburguerMenuButton");
            Click("Canvas/Menu/MenuRoot/preferenceButton");
            return GameObject.Find("Canvas/Menu/PreferenceScreen/PreferenceController/coachMarkToogle").GetComponent<Toggle>();
        }

        private static void Click(string path)
        {
            GameObject.Find(path).GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Engine.RunFrame(0.1f);
        }
    }
}
