/*
 * Draws a stacked bar that shows how four stat categories share an asset's total. For each
 * category the values of its listed keys are summed, each sum is divided by the total of all four,
 * and each bar's width is set to that fraction of the container width.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.UI.IGA
{
    [RequireComponent(typeof(HorizontalLayoutGroup))]
    public class DynamicDataBar : MonoBehaviour
    {
        [SerializeField] private Image attackBar;
        [SerializeField] private Image efficiencyBar;
        [SerializeField] private Image ammoBar;
        [SerializeField] private Image miscBar;

        private RectTransform barContainer;
        /// <summary>
        /// Read once in Awake; every bar width scales against this value.
        /// </summary>
        private float maxBarWidth;

        /// <summary>
        /// Maps each bar to the property keys summed for it; keys the asset lacks add nothing.
        /// </summary>
        private Dictionary<string, List<string>> barKeys = new()
        {
            {
                "attack",
                new List<string>
                {
                    "Damage", "FireRate", "AttackRate", "BulletsPerTrigger", "DamagePerSecond"
                }
            },

            {
                "efficiency",
                new List<string>
                {
                    "Accuracy", "ThrowForce", "ReloadSpeedMultiplier", "DamageAreaRadius",
                    "ThrowForce", "FuelConsumptionRate", "MaxRange", "Recoil", "BULLET_SPREAD"
                }
            },

            {
                "ammo",
                new List<string>
                {
                    "MaxCartridgeAmmo", "MaxCarryAmmo"
                }
            },

            {
                "misc",
                new List<string>
                {
                    "Weight", "MaxDurability"
                }
            },
        };
        
        private void Awake()
        {
            barContainer = GetComponent<RectTransform>();
            maxBarWidth = barContainer.rect.width;
        }

        public void SetupBar(IGAData igaData)
        {
            float attackValues = SumProperties(igaData, "attack");
            float efficiencyValues = SumProperties(igaData, "efficiency");
            float ammoValues = SumProperties(igaData, "ammo");
            float miscValues = SumProperties(igaData, "misc");

            UpdateBars(attackValues, efficiencyValues, ammoValues, miscValues);
        }

        private float SumProperties(IGAData igaData, string barType)
        {
            float totalValue = 0;
            
            if (barKeys.TryGetValue(barType, out List<string> keys))
            {
                foreach (string key in keys)
                {
                    // Only keys that TryGetDataProperty can return as a float are added.
                    if (igaData.TryGetDataProperty(key, out float value))
                    {
                        totalValue += value;
                    }
                }
            }
            
            return totalValue;
        }

        /// <summary>
        /// damageValue feeds the attack bar and utilityValue feeds the efficiency bar.
        /// </summary>
        private void UpdateBars(float damageValue, float utilityValue, float ammoValue, float miscValue)
        {
            float totalValue = damageValue + utilityValue + miscValue + ammoValue;

            // An all-zero total sets every bar to zero width and avoids dividing by zero.
            if (totalValue == 0)
            {
                SetBarWidth(attackBar, 0);
                SetBarWidth(efficiencyBar, 0);
                SetBarWidth(ammoBar, 0);
                SetBarWidth(miscBar, 0);
                return;
            }

            // Example: attack 60, efficiency 20, ammo 20, misc 0 gives a total of 100 and
            // fractions 0.6, 0.2, 0.2 and 0, so with a 300-wide container the widths are 180, 60,
            // 60 and 0.
            float damagePercentage = damageValue / totalValue;
            float utilityPercentage = utilityValue / totalValue;
            float ammoPercentage = ammoValue / totalValue;
            float miscPercentage = miscValue / totalValue;

            SetBarWidth(attackBar, damagePercentage);
            SetBarWidth(efficiencyBar, utilityPercentage);
            SetBarWidth(ammoBar, ammoPercentage);
            SetBarWidth(miscBar, miscPercentage);
            // Forces the HorizontalLayoutGroup to place the resized bars immediately instead of on
            // the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(barContainer);

        }

        private void SetBarWidth(Image bar, float percentage)
        {
            bar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxBarWidth * percentage);
        }
    }
}
