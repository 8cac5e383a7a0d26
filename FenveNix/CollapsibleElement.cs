using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides a rect between collapsed and expanded anchor positions and optionally drives an animator.
/// </summary>
public class CollapsibleElement : MonoBehaviour
{
    [Tooltip("Which default state should this element be in?")]
    public bool defaultCollapsedState = true;
    [Tooltip("Should the collapse be animated?")]
    public bool shouldAnimateCollapse = true;
    [Tooltip("How long in seconds should the collapse animation take?")]
    public float animationTime = 0.5f;

    // this is the position the element should assume when it is collapsed
    public Vector2 targetCollapsedPos;
    // this is the position the element should assume when it is expanded
    public Vector2 targetExpandedPos;

    public bool _isCollapsed = false;
    bool _isPlayingCollapseAnimation = false;

    RectTransform _rectTransform;
    [SerializeField]
    Animator anim;

    void Awake()
    {
        _rectTransform = (RectTransform)transform;
    }
  

    void Start()
    {
        SetCollapsed(defaultCollapsedState);
        SetAnimator(defaultCollapsedState);
    }

    public void ToggleCollapse()
    {
        SetCollapsed(!_isCollapsed);
        // The animator follows the stored state, so while a slide is busy it keeps its old value.
        SetAnimator(_isCollapsed);
    }

    public void AtivateCollapse()
    {
        SetCollapsed(true);
        SetAnimator(true);
    }

    public void DisableCollapse()
    {
        SetCollapsed(false);
        SetAnimator(false);
    }

    /// <summary>
    /// Busy only while animating; when animation is off, calls are never blocked.
    /// </summary>
    public bool IsBusy { get => shouldAnimateCollapse && _isPlayingCollapseAnimation; }

    public void SetAnimator(bool state)
    {
        if (anim != null)
        {
            // Parameter names must match the animator's "Openned" bool exactly.
            anim.SetBool("Openned", state);
        }
    }

    void SetCollapsed(bool isCollapsed)
    {
        // A request made during a slide is dropped, not queued, so the state stays as it was.
        if (IsBusy)
        {
            // don't carry out animation if one is still being done
            return;
        }
        // When animation is off only the flag changes and the element is not moved.
        if (shouldAnimateCollapse)
        {
            _isPlayingCollapseAnimation = true;

            // The final argument snaps positions to whole pixels.
            _rectTransform.DOAnchorPos(isCollapsed ? targetCollapsedPos : targetExpandedPos, animationTime, true).OnComplete(() =>
            {
                _isPlayingCollapseAnimation = false;
            });
        }
        // set this here instead of doing it in the "completed action" so that clients
        // can check if the element is collapsed without worrying about the animation
        _isCollapsed = isCollapsed;
    }
}
