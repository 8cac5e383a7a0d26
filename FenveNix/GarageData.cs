/*
 * Serializable garage settings: coach mark visibility and editor options. CoachMarkSettings keeps
 * a list of named on/off entries and looks them up by name. Callers use CheckIfExistsCoachMark
 * before GetCoachMark to tell a stored entry from the default value returned on a miss.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class GarageData
{
    public CoachMarkSettings coachMarkInfo;
    public EditorSettings editorSettings;
    [Serializable]
    public struct CoachMarkSettings
    {
        public bool DisableAllCoachMarks;
        public List<CoachMark> CoachMarkList;
        [Serializable]
        public struct CoachMark
        {
            public string CoachMarkName;
            public bool state;

            public CoachMark(bool stat = false, string name = "")
            {
                CoachMarkName = name;
                state = stat;
            }
        }
        /// <summary>
        /// The defaults leave CoachMarkList null. CheckIfExistsCoachMark treats a null list as
        /// having no entries.
        /// </summary>
        public CoachMarkSettings(bool state = false, List<CoachMark> list = null)
        {
            DisableAllCoachMarks = state;
            CoachMarkList = list;
        }

        /// <summary>
        /// Stores the given list reference itself, so later changes to that list show here.
        /// </summary>
        public void SaveCoachMarksInformation(List<CoachMark> coachMarks)
        {
            CoachMarkList = coachMarks;
        }
        public bool CheckIfExistsCoachMark(string name)
        {
            if (CoachMarkList == null) return false;
            foreach (var item in CoachMarkList)
            {
                if (item.CoachMarkName == name)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first entry with that name. On a miss it returns a default CoachMark with
        /// state false and a null name, because a struct's parameterless new skips the
        /// constructor's default arguments.
        /// </summary>
        public CoachMark GetCoachMark(string name)
        {
            foreach (var item in CoachMarkList)
            {
                if (item.CoachMarkName == name)
                {
                    return item;
                }
            }
            return new CoachMark();
        }
    };
    [Serializable]
    public struct EditorSettings
    {
        public float GridSize;
        public bool GridSizeState;
        public Vector2Int SavedResolution;
        public float RefreshRate; 
    }
}
