/*
 * Shows a point entry's name and value, zero-padded to three digits: 7 shows as 007, while 1234
 * stays 1234.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimplePointsCard : MonoBehaviour
{
    [SerializeField] private TMP_Text pointName;
    [SerializeField] public TMP_Text pointValue;

    public void SetValues(string pointName, int pointValue)
    {
        this.pointName.text = pointName;
        this.pointValue.text = pointValue.ToString("000");
    }
}
