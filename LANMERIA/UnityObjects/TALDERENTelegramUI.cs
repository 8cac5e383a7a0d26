/*
 * Drives a loading indicator. SetLoading(true) shows it with the loading colour and bar;
 * SetLoading(false) switches to the success colour, hides the bar, waits and then hides the whole
 * indicator.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
namespace LANMERIA.UnityObjects {
    internal class TALDERENTelegramUI : MonoBehaviour
    {
        [Header(header: "Loading Elements")]
        [SerializeField] GameObject LoadingObject;
        [SerializeField] Image StatusImage;
        [SerializeField] GameObject LoadingBar;

        [Header(header: "Status Color")]
        [SerializeField] private Color OnLoading;
        [SerializeField] private Color OnSucessLoading;

        private int TimeUntilDisappear = 3;

        private void Awake()
        {
            LoadingObject.SetActive(false);
        }

        internal async void SetLoading(bool state)
        {
            if (state)
            {
                StatusImage.color = OnLoading;
                LoadingObject.SetActive(true);
                LoadingBar.SetActive(true);
            }
            else
            {
                StatusImage.color = OnSucessLoading;
                LoadingBar.SetActive(false);
                // 3 seconds times 1000 gives a 3000 ms delay before the indicator is hidden.
                await UniTask.Delay(TimeUntilDisappear * 1000);
                LoadingObject.SetActive(state);
            }
        }

        /// <summary>
        /// Hides the indicator at once without the success colour or delay.
        /// </summary>
        public void ForceToDisableLoading()
        {
            LoadingObject.SetActive(false);
        }
    }
}
