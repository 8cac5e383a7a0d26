/*
 * Extends the TextMeshPro dropdown so that opening and closing the list recolours the target
 * graphic. If targetArrow is set, it also tweens the arrow with DOTween to 180 degrees when open
 * and back to 0 when closed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace FenveNix.UI
{
    public class Dropdown : TMP_Dropdown
    {
        public float arrowRotationDuration = .2f;

        [Space]
        public Color expandedColor = Color.white;
        public Color collapsedColor = Color.white;
        
        [Space]
        public Transform targetArrow;

        protected override GameObject CreateDropdownList(GameObject template)
        {
            // The expanded look is applied before the base list is built.
            this.SetExpanded(true);
            return base.CreateDropdownList(template);
        }

        protected override void DestroyDropdownList(GameObject dropdownList)
        {
            base.DestroyDropdownList(dropdownList);
            // The collapsed look is applied only after the base class has torn the list down.
            this.SetExpanded(false);
        }

        private void SetExpanded(bool expanded)
        {
            this.targetGraphic.color = expanded ? this.expandedColor : this.collapsedColor;
            if (targetArrow)
            {
                this.targetArrow.DORotate(new Vector3(0f, 0f, expanded ? 180f : 0f), this.arrowRotationDuration);
            }
        }
    }
}
