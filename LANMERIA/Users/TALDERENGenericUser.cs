using System.Threading;
using Cysharp.Threading.Tasks;
using LANMERIA.Utils;
using UnityEngine;

namespace LANMERIA.Users
{
    /// <summary>
    /// <para>All TALDEREN users derive from this class</para>
    /// 
    /// <para>
    /// Provides shared functionality and properties.
    /// </para>
    /// </summary>
    public abstract class TALDERENGenericUser
    {
        /// <summary>
        /// forceUpdate's meaning is left to each subclass.
        /// </summary>
        internal abstract UniTask<bool> FullUpdate(bool forceUpdate = false);

        public string AccountName { get; protected set; }

        /// <summary>
        /// Current developer balance
        /// </summary>
        public double Balance { get; protected set; }

        /// <summary>
        /// Current developer withdrawable balance
        /// </summary>
        public double AvailableBalance { get; protected set; }

        /// <summary>
        /// Current games developer have staked
        /// </summary>
        public double Stake { get; protected set; }

        /// <summary>
        /// Current games developer have saved
        /// </summary>
        public double Savings { get; protected set; }

        /// <summary>
        /// Current user username
        /// </summary>
        public string Username { get; protected set; }

        /// <summary>
        /// Cached user profile image rendered as a sprite
        /// </summary>
        public Sprite ProfileImage { get; protected set; }

        internal string Email{ get; set; }

        internal string ImageID { get; set; }

        /// <summary>
        /// Filled from the profile refresh. It is not checked anywhere before login.
        /// </summary>
        internal bool IsEmailVerified { get; set; }

        /// <summary>
        /// Metakeep merged user
        /// </summary>
        internal bool IsMetakeepMerged { get; set; }

        internal bool IsTALDERENManaged { get; set; }
       
        /// <summary>
        /// Cookie instance
        /// </summary>
        public SessionCookie UserCookie { get; protected set; }

        public CancellationTokenSource UserTokenSource { get; protected set; }

        /// <summary>
        /// Returns the current balance as a string
        /// </summary>
        public string StrBalance => TALDERENUtils.FormatValue(Balance);

        /// <summary>
        /// Returns the current available balance as a string
        /// </summary>
        public string StrAvailableBalance => TALDERENUtils.FormatValue(AvailableBalance);

        /// <summary>
        /// Returns the current savings as a string
        /// </summary>
        public string StrSavings => TALDERENUtils.FormatValue(Savings);

        /// <summary>
        /// <para>True if there's a valid display name present in the profile</para>
        /// 
        /// <para>
        /// Display name is an optional user set property.
        /// </para>
        /// </summary>
        /// <returns></returns>
        public bool HasDisplayName => !string.IsNullOrEmpty(InternalDisplayName);

        /// <summary>
        /// Evaluates to the display name, if available, or to the username instead
        /// </summary>
        public string DisplayName => !string.IsNullOrEmpty(InternalDisplayName) ? InternalDisplayName : this.Username;

        /// <summary>
        /// Returns true if user has logged in successfully
        /// </summary>
        public bool LoggedIn => !string.IsNullOrEmpty(UserCookie.ConnectSID);

        /// <summary>
        /// Initializes internal user status. Must be called once before performing calls.
        /// </summary>
        /// <returns></returns>
        internal virtual async UniTask UserStart()
        {
        }
        
        /// <summary>
        /// Refreshes username and account name. 
        /// </summary>
        /// <returns></returns>
        internal virtual async UniTask<bool> Refresh()
        {
            return false;
        }

        /// <summary>
        /// Stores the user display name
        /// </summary>
        protected string InternalDisplayName;
        
    }

}
