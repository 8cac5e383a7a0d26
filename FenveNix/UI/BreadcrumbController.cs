/*
 * Drives a row of step toggles on the required MultiToggleElement. SetAmountOfSteps grows or
 * shrinks the list of instantiated toggles to match the step count, then selects step 0.
 * SetCurrentStep colours the selected toggle with danger or default colours from Settings,
 * advances the coach mark controller and marks that toggle activated. RestartToogle and
 * ResetTogglesFromIndexFoward paint toggles back to the empty background colour. Awake has to run
 * before any of these, because it creates the toggle list they index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using UnityEngine.Serialization;


namespace FenveNix.UI
{
    [RequireComponent(typeof(MultiToggleElement))]
    public class BreadcrumbController : MonoBehaviour
    {
        [SerializeField] public Toggle breadCrumbToggleBase;
        
        public BreadscrumSettings Settings;
        public List<Toggle> _createdToggles;
        /// <summary>
        /// Target toggle count, which RegulateToggleCount compares with _createdToggles.Count.
        /// </summary>
        private int _amountOfSteps;

        private MultiToggleElement _multiToggleElement;
        public View _currentView;
        public CoachMarkController _coachMarkController;

        private void Awake()
        {
            _multiToggleElement = GetComponent<MultiToggleElement>();
            // Only logs, and execution continues without the component.
            if (!_multiToggleElement)
            {
                Debug.LogError("No multi toggle element found and it's required for this element!", gameObject);
            }

            _createdToggles = new List<Toggle>();
            _amountOfSteps = 0;
        }

        /// <summary>
        /// Creates all of the individual toggle components.
        /// </summary>
        /// <param name="amountOfSteps">Amount of steps for example for(int i = 0; i < amountOfSteps; i++) { CreateToggle() }</param>
        public void SetAmountOfSteps(int amountOfSteps, List<string> names = null)
        {
            _amountOfSteps = amountOfSteps;
            // The toggle count is adjusted before SetCurrentStep(0), which indexes
            // _createdToggles. With zero steps the list is empty, so the Count check there skips
            // the colouring.
            RegulateToggleCount(names);

            SetCurrentStep(0);
        }

        public void ResetTogglesFromIndexFoward(int index)
        {
            for (int i = 0; i < _createdToggles.Count; i++)
            {
                // Only indices greater than index + 1 are reset, so the toggle at index + 1 keeps
                // its state. For example, with 6 toggles and index 2, toggles 4 and 5 are reset.
                if (i > index+1)
                {
                    RestartToogle(i);
                }
            }
        }

        public RoudToggleInfo getToggleInfo(int index)
        {
          // Throws for an index outside the created toggles, and returns null if that toggle has
          // no RoudToggleInfo.
          return _createdToggles[index].GetComponent<RoudToggleInfo>();
        }

        /// <summary>
        /// Sets the current step, updating the singular toggles.
        /// </summary>
        /// <param name="stepNumber">Index of the step from 0 to the designated amount of steps.</param>
        public void SetCurrentStep(int stepNumber)
        {
            // The multi toggle is updated even when the toggle has no RoudToggleInfo. When any
            // toggles exist, stepNumber must lie within them or the indexer below throws.
            _multiToggleElement.SetValue(stepNumber);
            if (_createdToggles.Count > 0 && _createdToggles[stepNumber].GetComponent<RoudToggleInfo>() != null)
            {
                RoudToggleInfo infoElement = _createdToggles[stepNumber].GetComponent<RoudToggleInfo>();
                if (CheckIfIsDangerZone(stepNumber))
                {
                    infoElement.background.GetComponent<Image>().color = Settings.DangerColor_bg;
                    infoElement.toggle.GetComponent<Image>().color = Settings.DangerColor_toggle;
                }
                else
                {
                    infoElement.background.GetComponent<Image>().color = Settings.DefaultColor_bg;
                    infoElement.toggle.GetComponent<Image>().color = Settings.DefaultColor_toggle;
                }

                // Coach marks take a 1-based screen number, so step 0 shows screen 1.
                _coachMarkController.NextScreen(stepNumber + 1);

                infoElement._currentView = _currentView;
                // Only the selected step's toggle is touched here, and other toggles keep whatever
                // state they had.
                infoElement.activated = true;
            }
        }

        private bool CheckIfIsDangerZone(int currentStep)
        {
            // DangerStepNumber holds 0-based step indices that get the danger colours instead of
            // the default ones.
            if (Settings.DangerStepNumber.Contains(currentStep))
            {
                return true;
            }

            return false;
        }

        public void RestartToogle(int stepNumber)
        {
            // Only the background colour is reset; the toggle image keeps the colour last set by
            // SetCurrentStep.
            if (_createdToggles[stepNumber].GetComponent<RoudToggleInfo>() != null)
            {
                RoudToggleInfo infoElement = _createdToggles[stepNumber].GetComponent<RoudToggleInfo>();
                infoElement.background.GetComponent<Image>().color = Settings.EmptyColor_bg;
                infoElement.activated = false;
            }
        }

        /// <summary>
        /// Makes sure that there is the correct amount of toggles in the create toggle list
        /// </summary>
        private void RegulateToggleCount(List<string> names = null)
        {
            // A positive difference is the number of toggles to add and a negative one the number
            // to remove from the end. For example, 5 steps with 3 toggles gives 2 new ones, while
            // 2 steps with 3 toggles gives -1.
            int amountToCreate = _amountOfSteps - _createdToggles.Count;

            if (amountToCreate == 0)
            {
                return;
            }

            if (amountToCreate < 0)
            {
                // Runs -amountToCreate times as i counts down from 0, so -2 removes the last two
                // toggles. Each GameObject is destroyed before its entry is dropped from the list.
                for (int i = 0; i > amountToCreate; i--)
                {
                    Destroy(_createdToggles.Last().gameObject);
                    _createdToggles.RemoveAt(_createdToggles.Count - 1);
                }
            }
            else
            {
                for (int i = 0; i < amountToCreate; i++)
                {
                    // New toggles are parented under this object's transform, in creation order.
                    Toggle newToggle = Instantiate(breadCrumbToggleBase, transform);
                    if (newToggle.TryGetComponent(out RoudToggleInfo info))
                    {
                        if (info.background.TryGetComponent(out Image bgImage))
                        {
                            bgImage.color = Settings.EmptyColor_bg;
                        }

                        // ViewIndex continues from the existing count, so toggles added on top
                        // of existing ones get the next step indices.
                        info.ViewIndex = _createdToggles.Count;
                        info.breadcrumbController = this;
                    }

                    // Without names, each tooltip keeps the prefab's message.
                    if (newToggle.TryGetComponent(out TooltipElement tooltip) && names != null)
                    {
                        // The names list is indexed by the step position, so it needs at least
                        // one entry per step.
                        tooltip.tooltipMessage = names[_createdToggles.Count];
                    }
                    
                    _createdToggles.Add(newToggle);
                }
            }

            // Called after every change in count so MultiToggleElement works with the current set
            // of toggles.
            _multiToggleElement.UpdateToggles();
        }
    }
}
