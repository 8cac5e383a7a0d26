using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FenveNix.UI
{
    /// <summary>
    /// The extended class of the <see cref="Hoverable"/> that is needed by the <see cref="HoverController"/> to function.
    /// </summary>
    public class HoverElement : Hoverable
    {
        /// <summary>
        /// The rect transform of this very UI object.
        /// </summary>
        public RectTransform ElementRectTransform => (RectTransform) transform;

        /// <summary>
        /// Overriding the margin that is set by the <see cref="HoverController"/>
        /// </summary>
        [Space(10)]
        public bool overrideMargin = false;
        
        /// <summary>
        /// The current margin to the sides. This value is negated and preset to the other side for a
        /// full off screen scale. This distance should be used when the hover object shall show off
        /// the size of the current object that is being hovered.
        /// </summary>
        public Vector2 margin = Vector2.one * 10f;

        /// <summary>
        /// Overriding the hover outline color that is set by the <see cref="HoverController"/>
        /// </summary>
        [Space(10)]
        public bool overrideHoverOutlineColor = false;
        /// <summary>
        /// The color that the outline of the hover controller shall show if hovering this object.
        /// </summary>
        public Color hoverOutlineColor;

        /// <summary>
        /// Releases the shared hover object if this element is destroyed while hovered; otherwise
        /// it could be destroyed along with this element.
        /// </summary>
        private void OnDestroy()
        {
            OnHoverFinished();
        }

        protected override void OnHoverStart()
        {
            base.OnHoverStart();
            // Every hover start moves the shared hover object with an animation; instant selection
            // is never used from here.
            HoverController.SetSelected(this);
        }

        protected override void OnHoverFinished()
        {
            base.OnHoverFinished();
            HoverController.Unselect(this);
        }
    }
}
