/*
 * Scene-wide singleton that holds the game's managers and settings. Awake builds the IGAFactory.
 * Start hooks LoadIGAs to user login and runs it at once if a session already exists, so the
 * portal is initialized, the user's IGAs are fetched into IGAList and the menu is built, in that
 * order. SwitchGameFlow and isInGame toggle time scale and cursor state for play versus menu.
 */
using FenveNix.NFTLoader;
using LANMERIA;
using LANMERIA.Data;
using LANMERIA.Users;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [SerializeField] public IGAInformations igaInfo;
    [SerializeField] public WeaponSampleGameSettings weaponSampleGameSettings;
    [SerializeField] public CharacterController characterController;
    [SerializeField] public ManagerFather manager;
    [SerializeField] public UIManager UIManager;
    [SerializeField] public PuppetManager puppetManager;

    public IGAFactory igaFactory;

    [Header("IGA Information")]
    public List<IGAData> IGAList;

    public GameFlow currentState;

    void Awake()
    {
        // Only the first instance registers; a later one keeps running, but Instance still points
        // at the first.
        if(Instance == null)
        {
            Instance = this;
        }

        // Built in Awake, so the factory exists before Start's loading uses it.
        igaFactory = new IGAFactory(igaInfo, manager);
    }

    /// <summary>
    /// When the game starts with a logged-in user, or when the user logs in, the portal is readied and the menu lists
    /// the user's IGAs.
    /// </summary>
    void Start()
    {
        TALDERENUser.OnAnyUserLoggedIn += LoadIGAs;
        if (TALDEREN.GetActiveUserSession() is TALDERENUser user) LoadIGAs(user);
    }

    /// <summary>
    /// Unsubscribing keeps the static login event from calling into a destroyed manager.
    /// </summary>
    void OnDestroy() => TALDERENUser.OnAnyUserLoggedIn -= LoadIGAs;

    /// <summary>
    /// As async void, its steps run in order, but callers cannot await it and exceptions are not
    /// returned to them.
    /// </summary>
    async void LoadIGAs(TALDERENUser user)
    {
        await IGAPortal.Initialize();
        await SetIGAInformation();
        await UIManager.menuManager.InitializeIGAUI(IGAList);
    }

    public async Task SetIGAInformation()
    {
        // Replaces IGAList with the factory's result for the active session, which is queried
        // again here.
        IGAList = await igaFactory.GetALLIGAsInformation(TALDEREN.GetActiveUserSession());
    }

    public void isInGame(bool state)
    {
        if (state)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            return;
        }

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public static void SwitchGameFlow(GameFlow state)
    {
        // Only isPlaying and OnMenu are handled; any other value changes nothing, including
        // currentState.
        switch(state)
        {
            case GameFlow.isPlaying:
                Time.timeScale = 1;
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
                Instance.currentState = state;
                break;
            case GameFlow.OnMenu:
                // timeScale 0 freezes Time.deltaTime-driven code, such as recoil decay and
                // projectile countdowns, until isPlaying sets it back to 1.
                Time.timeScale = 0;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                Instance.currentState = state;
                break;
        }
    }
}
