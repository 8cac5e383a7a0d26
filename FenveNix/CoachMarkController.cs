/*
 * Walks the player through an ordered list of coach-mark screens, hiding the previously shown
 * screen before showing the requested one. On Start it first restores each coach mark's closed
 * flag and the global disable flag from storage, then opens screen 0. On destroy it writes those
 * flags back, with each coach mark keyed by its GameObject name. NextScreen and
 * DisableAllCoachMarks share currentScreenIndex and saveLastIndexScreen, where -1 means either no
 * screen or the last screen, depending on the field.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class CoachMarkController : MonoBehaviour
{
    [SerializeField] private List<CoachMarkScreen> CoachMarkScreens;
    /// <summary>
    /// Index to hide on the next NextScreen call, or -1 for nothing to hide. It starts at 0, so the
    /// first NextScreen(0) hides screen 0 and then shows it again.
    /// </summary>
    int saveLastIndexScreen;

    public bool disableAllCoachMarks;

    [Header("Specific CoachMarks")]
    [SerializeField] GameObject Transformations;

    [Header("Debug Tools")]
    [SerializeField] private bool hideCoachMarks;
    /// <summary>
    /// Set to -1 when a request is refused because coach marks are disabled, or when NextScreen(-1)
    /// is called.
    /// </summary>
    public int currentScreenIndex;
    /// <summary>
    /// Stays true until CheckIfIsFristTime first queues its message, so the message appears once
    /// per component instance.
    /// </summary>
    bool fristTimeClosing = true;
    [SerializeField] float waitUtilOpenNextCoachMark = 3f;

    // Start is called before the first frame update
    void Start()
    {
        // Loading must come first: screen 0's OnEnable reads each mark's isClosed flag, and
        // NextScreen reads disableAllCoachMarks.
        LoadInfo();
        NextScreen(0);
    }

    public void ShowHide_Transformations(bool state)
    {
        Transformations.SetActive(state);

    }

    public void DisableAllCoachMarks()
    {
        //Sets disable on all Screens or not
        foreach (var item in CoachMarkScreens)
        {
            item.DisableCoachMarks(disableAllCoachMarks);
        }

        // Then open the current screen to display them
        int shownIndex = currentScreenIndex != -1 ? currentScreenIndex : saveLastIndexScreen;
        if (shownIndex != -1)
            CoachMarkScreens[shownIndex].gameObject.SetActive(!disableAllCoachMarks);

    }

    public void NextScreen(int value)
    {

        currentScreenIndex = value;

        if (saveLastIndexScreen != -1)
            CoachMarkScreens[saveLastIndexScreen].gameObject.SetActive(false);

        saveLastIndexScreen = value;

        // The debug flag still records the index and hides the old screen, but shows nothing.
        if (hideCoachMarks) return;

        if (disableAllCoachMarks)
        {

            // While disabled nothing is shown. A target that is already visible gets hidden and
            // current becomes -1.
            if (value == -1 || !CoachMarkScreens[value].gameObject.activeInHierarchy) return;

            CoachMarkScreens[value].gameObject.SetActive(false);
            currentScreenIndex = -1;
            return;
        }

        if (value == 0)
        {
            CoachMarkScreens[value].gameObject.SetActive(true);
            return;
        }

        // -1 opens the last screen and remembers its real index. With 4 screens, screen 3 is shown
        // and saveLastIndexScreen becomes 3.
        if (value == -1)
        {
            CoachMarkScreens[CoachMarkScreens.Count - 1].gameObject.SetActive(true);
            saveLastIndexScreen = CoachMarkScreens.Count - 1;
            return;
        }

        CoachMarkScreens[value].gameObject.SetActive(true);


    }




    public void ResetCoachMarks()
    {
        foreach (CoachMarkScreen item in CoachMarkScreens)
        {
            item.gameObject.SetActive(false);
        }

        // Every screen is hidden first, so the restart at 0 leaves only screen 0 visible.
        NextScreen(0);
    }


    public void OpenNewCoachMark(List<GameObject> list)
    {
        StartCoroutine(waitOpen(list));
    }

    /// <summary>
    /// Runs as a coroutine on this component, so Unity stops it if this GameObject is deactivated
    /// or destroyed before the delay ends.
    /// </summary>
    public IEnumerator waitOpen(List<GameObject> list)
    {
        yield return new WaitForSeconds(waitUtilOpenNextCoachMark);

        foreach (GameObject item in list)
        {
            item.SetActive(true);
        }
    }



    public void CheckIfIsFristTime()
    {
        if (fristTimeClosing)
        {
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
            {
                MessageType = GarageWindow.DisplayMessageType.WARNING,
                Title = "Coach Mark",
                Subtitle = "You can hide or show coachmarks on the Hamburger Menu",
                PositiveMessage = "Hide Coachmarks",
                OnConfirmedAction = (bool wantsToQuit) =>
                {
                    return;
                }
            });

            fristTimeClosing = false;
            return;

        }
    }


    void OnDestroy()
    {
        // A fresh settings object replaces the stored coachMarkInfo as a whole, so entries for
        // coach marks no longer in any screen are dropped.
        GarageData.CoachMarkSettings savedSettings = new GarageData.CoachMarkSettings();

        savedSettings.CoachMarkList = new List<GarageData.CoachMarkSettings.CoachMark>();

        foreach (CoachMarkScreen item in CoachMarkScreens)
        {
            foreach (GameObject item2 in item.CoachMarkList)
            {
                savedSettings.CoachMarkList.Add(new GarageData.CoachMarkSettings.CoachMark(item2.GetComponent<ChoachMark>().isClosed, item2.name));
            }
        }

        savedSettings.DisableAllCoachMarks = disableAllCoachMarks;


        StorageManager.Instance.data.coachMarkInfo = savedSettings;
        StorageManager.SaveGarageInformation();
    }


    public void LoadInfo()
    {
        GarageData garage = StorageManager.LoadFromJson();
        if (garage != null)
        {
            if (garage != null)
            {
                foreach (CoachMarkScreen item in CoachMarkScreens)
                {
                    foreach (GameObject item2 in item.CoachMarkList)
                    {
                        // Only coach marks found by name in the saved data are updated; the others
                        // keep their scene value.
                        if (garage.coachMarkInfo.CheckIfExistsCoachMark(item2.name))
                        {
                            item2.GetComponent<ChoachMark>().isClosed = garage.coachMarkInfo.GetCoachMark(item2.name).state;
                        }
                    }
                }

                disableAllCoachMarks = garage.coachMarkInfo.DisableAllCoachMarks;
            }

        }
    }




}
