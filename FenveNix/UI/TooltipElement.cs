/*
 * A Hoverable that, on hover start, copies its own offset into the shared TooltipController and
 * shows its message. On hover end it hides the tooltip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace FenveNix.UI
{
    public class TooltipElement : Hoverable
    {
        /// <summary>
        /// The rect transform of this very UI object.
        /// </summary>
        public RectTransform ElementRectTransform => (RectTransform)transform;

        [Header("Tooltip Data")] 
        public string tooltipMessage = "Insert your message here!";

        public Vector2 offeset;

        protected override void OnHoverStart()
        {
            base.OnHoverStart();
            // The shared offset is overwritten on every hover, so each element's offeset applies
            // to its own tooltip.
            TooltipController._instance.offset = offeset;
            TooltipController.DisplayTooltip(this);
        }

        protected override void OnHoverFinished()
        {
            base.OnHoverFinished();
            TooltipController.HideTooltip(this);
        }
    }
}   
