/*
 * Writes info messages to the Unity console prefixed with LANMERIA and the UTC date, whose time
 * part is always midnight.
 */
using System;
using UnityEngine;

namespace LANMERIA.Utils
{
    internal static class TALDERENLogger
    {
        private const string LogHeader = "LANMERIA";

        internal static void LogInfo(string text)
        {
            Debug.Log($"[{LogHeader}][{DateTime.UtcNow.Date}] : {text}");
        }
    }
}
