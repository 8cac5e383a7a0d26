/*
 * Base for editor tips. Both virtual methods do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class TipBase : MonoBehaviour
{
    public virtual void DisableTip()
    {
    }

    public virtual void UpdateTipState()
    {
    }
}
