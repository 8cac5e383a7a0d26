/*
 * Lists input field modes; NORMAL is 0 and thus the default value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using LANMERIA.Users;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public enum TALDERENSingleInputType
    {
        NORMAL,
        PASSWORD,
        WALLET_SELECTION,
    }
}
