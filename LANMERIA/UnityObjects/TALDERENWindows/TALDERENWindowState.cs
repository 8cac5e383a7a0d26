/*
 * Lists window panels with None as the default; Unity saves enum fields as integers, so reordering
 * changes saved selections.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    [Serializable]
    public enum TALDERENWindowState
    {
        None,
        BalanceTransfer,
        History,
        MyIGAs,
        Rewards,
        Leaderboard,
        Products,
        BugReport,
        Credits,
        AboutGame,
        Profile,
    }
}
