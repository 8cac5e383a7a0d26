using UnityEngine;
using LANMERIA;
using LANMERIA.Users;

public class LoginController : MonoBehaviour
{
    public static LoginController instance;
    TALDERENUser currentUser;

    bool isLoading;
    float timer;

    float maxTimer = 15;

    public TALDERENUser getCurrentTalderenUser() {
        return currentUser;
    }

    /// <summary>
    /// Only the first instance is stored; later ones keep running but are not reachable through
    /// instance.
    /// </summary>
    void Awake() {
        if(instance == null)
        {
            instance = this;
        }

        //These can be set before opening the window
        TALDEREN.CurrentGameState = GameState.Development; //This is set in order to avoid the tutorial

        //In case is the first time opening the window, open the login window.
        if(PlayerPrefs.GetInt("ClosedLogged") == 0)
        {
            OpenTALDERENLoginWindow();
        }
    }

    /// <summary>
    /// When a session is remembered, the loading screen shows while the SDK logs the user back in.
    /// Update clears it after maxTimer seconds if no login event arrives.
    /// </summary>
    private void Start()
    {
        //Check is is already logged in before, if not, let the user login.
        if(PlayerPrefs.GetInt("ClosedLogged") != 0)
        {
            isLoading = true;
            GarageWindow.SetLoading(true, "Connecting ...");
        }
    }

    private void Update()
    {
        if (isLoading)
        {
            timer += Time.deltaTime;

            // For example, with maxTimer at 15 the spinner hides on the first frame after 15
            // seconds of waiting.
            if(timer> maxTimer)
            {
                GarageWindow.SetLoading(false, "");
                isLoading = false;
                timer = 0;
            }
        }
    }

    void OnEnable()
    {
        TALDERENUser.OnAnyUserLoggedIn += TALDERENUser_OnAnyUserLoggedIn;
        TALDERENUser.OnAnyUserLoggedOut += TALDERENUser_OnAnyUserLoggedOut;
    }

    void OnDisable()
    {
        TALDERENUser.OnAnyUserLoggedIn -= TALDERENUser_OnAnyUserLoggedIn;
        TALDERENUser.OnAnyUserLoggedOut -= TALDERENUser_OnAnyUserLoggedOut;
    }

    public void OpenTALDERENLoginWindow()
    {
        TALDEREN.OpenLoginWindow((LANMERIA.Users.TALDERENUser user) => {

        });
    }

    /*
     * This function will be called when the user performs a log in and
     * also when the SDK logs back in the user from a previous session on startup.
     * 
     * @param quduUser the user that logged in.
     */
    void TALDERENUser_OnAnyUserLoggedIn(TALDERENUser user)
    {
        if(user != null)
        {
            if (isLoading)
            {
                GarageWindow.SetLoading(false, "");
            }
           
            Debug.Log(user.Username + " has logged in!");
            // Remembers a logged-in session so the next start waits for an automatic login instead
            // of opening the window.
            PlayerPrefs.SetInt("ClosedLogged", 1);
            currentUser = user;
        }
        Debug.Log("cANT");
    }

    /*
     * This function will be called when the user logs out.
     * 
     * @param quduUser the user that logged out.
     */
    void TALDERENUser_OnAnyUserLoggedOut(TALDERENUser user)
    {
        if(user != null)
        {
            Debug.Log(user.Username + " has logged out!");
            currentUser = null;
            PlayerPrefs.SetInt("ClosedLogged", 0);
        }
    }

    /// <summary>
    /// Returns true when a login is missing, after queuing an error message that offers to open the
    /// login window. Returns false when both the cached user and the SDK session exist.
    /// </summary>
    public bool LoginTALDERENRequiredError()
    {
        if (currentUser == null || TALDEREN.GetActiveUserSession() == null)
        {
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "TALDEREN Login Required!",
                Subtitle = "To use this feature is required the TALDEREN login." +
                "Please login!",
                PositiveMessage = "OK, take me there!",
                OnConfirmedAction = (bool wantsToQuit) => {
                    if (wantsToQuit)
                    {
                        OpenTALDERENLoginWindow();
                    }
                }
            });
            return true;
        }
        else
        {
            return false;
        }
    }

    void TALDERENUser_OnUserSessionExpired()
    {
        Debug.Log(string.Format("{0} session has expired!", currentUser));
    }
}
