/*
 * Declares a callback-based login that reports a TALDERENUser and an Exception through one
 * callback.
 */
using System;

using Cysharp.Threading.Tasks;
using UnityEngine;

using LANMERIA.Users;

namespace LANMERIA
{
    internal interface IQUDOLoginHandler
    {
        void Login(string username, string password, Action<TALDERENUser, Exception> onLogin);
    }
}
