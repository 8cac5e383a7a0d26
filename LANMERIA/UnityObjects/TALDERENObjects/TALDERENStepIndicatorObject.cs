using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// Shows which step of a multi-step form is current: the step objects up to the current one are
    /// active, the rest inactive.
    /// </summary>
    public class TALDERENStepIndicatorObject : MonoBehaviour
    {
        [SerializeField] private GameObject[] steps;

        private int _currentStep;

        internal void Next()
        {
            _currentStep = Mathf.Min(_currentStep + 1, steps.Length - 1);
            Refresh();
        }

        internal void Back()
        {
            _currentStep = Mathf.Max(_currentStep - 1, 0);
            Refresh();
        }

        internal void ResetIndicator()
        {
            _currentStep = 0;
            Refresh();
        }

        private void Refresh()
        {
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i].SetActive(i <= _currentStep);
            }
        }
    }
}
