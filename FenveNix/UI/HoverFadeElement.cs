/*
 * A Hoverable that, on hover start and end, has HoverController fade the Graphic on
 * ElementRectTransform in or out. ElementRectTransform is a public field that must be set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FenveNix.UI
{
    public class HoverFadeElement : Hoverable
    {
        public RectTransform ElementRectTransform;
        
        protected override void OnHoverStart()
        {
            base.OnHoverStart();
            HoverController.SetSelected(this);
        }

        protected override void OnHoverFinished()
        {
            base.OnHoverFinished();
            HoverController.Unselect(this);
        }
    }
}
