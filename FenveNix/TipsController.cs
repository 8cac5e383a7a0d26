/*
 * Each time it is enabled, it gathers every TipBase on the direct children of TipTransform and
 * hides them. The static UpdateTip asks each gathered tip to refresh its state.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsController : MonoBehaviour
{
    public static TipsController Instance;

    [SerializeField] private Transform TipTransform;
    public List<TipBase> tipList;

    // Start is called before the first frame update
    void Start()
    {
        // Instance is set in Start, which Unity runs after the first OnEnable, so UpdateTip needs
        // Start to have run.
        Instance = this;
    }

    private void OnEnable()
    {
        setTips();
        HideAllTips();
    }

    void setTips()
    {
        if (tipList == null)
        {
            tipList = new List<TipBase>();
        }
        else
        {
            tipList.Clear();
        }

        // Only direct children are scanned. Tips nested deeper, or on TipTransform itself, are not
        // gathered.
        foreach (Transform item in TipTransform)
        {
            if (item.GetComponent<TipBase>() != null)
            {
                tipList.Add(item.GetComponent<TipBase>());
            }
        }
    }

    void HideAllTips()
    {
        foreach (TipBase item in tipList)
        {
            item.DisableTip();
        }
    }

    public static void UpdateTip()
    {
        foreach (TipBase item in Instance.tipList)
        {
            item.UpdateTipState();
        }
    }
}
