using LANMERIA.Data;
using LANMERIA.Utils;
using System;
using UnityEngine;

namespace LANMERIA.Users
{
    /// <summary>
    /// <para>Describes a normal Telegram user</para>
    /// 
    /// <para>
    /// This is an internal class that serves has a user in the context of the TALDEREN Editor
    /// </para>
    /// </summary>
    internal class TALDERENTelegramUser
    {
        internal TelegramUser TelegramUser;

        /// <summary>
        /// Constructor for the Telegram User
        /// </summary>
        /// <param name="OnFinishLogin">To be invoked after the login is done</param>
        public TALDERENTelegramUser(EventHandler OnFinishLogin = null)
        {
            TelegramUser = WebGLUtils.ProcessURLData();

            // On a failed parse TelegramUser stays null and no callback is raised.
            if(TelegramUser != null && OnFinishLogin!=null)
            {
                OnFinishLogin(this, EventArgs.Empty);
            }
        }
    }
}
