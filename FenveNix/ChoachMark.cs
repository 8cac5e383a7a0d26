using UnityEngine;

/// <summary>
/// One hint of a coach mark screen. Closing it hides it for good (the state is saved by the
/// controller) and shows the next hint of its screen.
/// </summary>
public class ChoachMark : MonoBehaviour
{
    public bool isClosed;

    public void CloseCoach()
    {
        isClosed = true;
        gameObject.SetActive(false);

        CoachMarkScreen screen = GetComponentInParent<CoachMarkScreen>(true);
        if (screen == null)
        {
            return;
        }

        int index = screen.CoachMarkList.IndexOf(gameObject);
        if (index != -1 && index + 1 < screen.CoachMarkList.Count)
        {
            screen.CoachMarkList[index + 1].SetActive(true);
        }
    }
}
