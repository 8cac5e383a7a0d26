/*
 * Holds one screen's ordered coach marks and shows only the first whenever the screen is enabled,
 * then lets each mark already flagged closed close itself. The controller can also hide or show
 * all of them at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoachMarkScreen : MonoBehaviour
{
    [Tooltip("IMPORTANT !!! : This needs to be in the correct order or will break!")]
    [SerializeField]
    public List<GameObject> CoachMarkList;

    private void OnEnable()
    {
        int index = 0;
        foreach (var item in CoachMarkList)
        {
            if (index == 0)
                item.SetActive(true);
            else
                item.SetActive(false);

            index++;
        }

        foreach (var item in CoachMarkList)
        {
            if (item.TryGetComponent<ChoachMark>(out ChoachMark result) && result.isClosed)
                result.CloseCoach();
        }
    }


    public void DisableCoachMarks(bool state)
    {
        foreach (var item in CoachMarkList)
        {
            if (item.TryGetComponent<ChoachMark>(out ChoachMark result))
            {
                // Hiding the mark and flagging it closed go together, so the next OnEnable closes
                // it again.
                item.SetActive(!state);
                result.isClosed = state;
            }

        }

    }


    public void OpenSpecificCoachMark(ChoachMark coach)
    {
        coach.gameObject.SetActive(true);
    }
}
