/*
 * Scene-level controller reached through static methods: it switches between the main, garage and
 * preview views, shows a fullscreen loading overlay, and shows queued alerts one at a time. Awake
 * must run before any static call, because it stores _instance and creates the message queue that
 * every other method reads. Messages go to AddMessage, are shown at once when nothing is pending,
 * and are otherwise dequeued one per frame by Update after the current alert is dismissed. Awake
 * also applies file browser settings and awaits ModelLibrary initialisation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FenveNix.UI;
using Cysharp.Threading.Tasks;
using ScriptableObjects;
using TMPro;
using UnityEngine;

public class GarageWindow : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static method dereferences it.
    /// </summary>
    public static GarageWindow _instance;

    public Camera MainCamera;

    public TALDERENAppSettings appSettings;

    [Space(5)] public View mainContentObject;
    public View GarageContentObject;
    public View previewNFTContentObject;

    public GarageWindowViews defaultView = GarageWindowViews.Main;

    [Space] public AlertWindow alertWindow;

    public GameObject alertWindowbackgroundFocus;

    public RectTransform alertWindowParent;
    public GameObject backgroundPanel;

    public GameObject FilePickerBackground;

    public LoadingObject fullscreenLoading;

    [Space] [SerializeField] private GameObject PPR_Logo;

    /// <summary>
    /// Display messages quueue
    /// </summary>
    private static Queue<DisplayMessage> _displayMessagesQueue;

    /// <summary>
    /// Active Alert window
    /// </summary>
    private static AlertWindow _createdAlertWindow;

    private static GarageWindowViews currentGarageView;

    /// <summary>
    /// Uses UnityEngine.Object's bool conversion, so an alert window that is null or already
    /// destroyed counts as not showing.
    /// </summary>
    public static bool IsDisplayingAlert => _createdAlertWindow;

    [Header("Inspector")] [SerializeField] private InspectorElement CreateInspector;

    public static GameObject GetFilePickerBackground()
    {
        return _instance.FilePickerBackground;
    }

    /// <summary>
    /// Hides all three views and the logo, reactivates the camera if needed, then shows only the
    /// chosen view. Create and Load both open GarageContentObject, and None leaves everything
    /// hidden. backgroundPanel is only switched on for Main and is never switched off here.
    /// </summary>
    public static void ChangeToView(GarageWindowViews view, Dictionary<string, object> args = null)
    {
        // Always deactivate others
        _instance.mainContentObject.Hide();
        _instance.GarageContentObject.Hide();
        _instance.previewNFTContentObject.Hide();
        _instance.PPR_Logo.SetActive(false);
        
        if (!_instance.MainCamera.gameObject.activeInHierarchy)
        {
            _instance.MainCamera.gameObject.SetActive(true);
        }

        switch (view)
        {
            case GarageWindowViews.Main:
                _instance.backgroundPanel.SetActive(true);
                _instance.mainContentObject.Show(args);
                _instance.PPR_Logo.SetActive(true);
                break;
            case GarageWindowViews.Create:
                _instance.GarageContentObject.Show(args);
                break;

            case GarageWindowViews.Load:
                _instance.GarageContentObject.Show(args);
                break;
            case GarageWindowViews.Preview:
                _instance.previewNFTContentObject.Show(args);
                break;
            case GarageWindowViews.None:
                break;
        }

        currentGarageView = view;
    }

    public static void SetBackgroundState(bool state)
    {
        _instance.backgroundPanel.SetActive(state);
    }

    public static InspectorElement getCurrentInspector()
    {
        return _instance.CreateInspector;
    }

    /// <summary>
    /// The message is written even when hiding, so the default empty text clears it.
    /// </summary>
    public static void SetLoading(bool state, string loadingMessage = "")
    {
        _instance.fullscreenLoading.gameObject.SetActive(state);
        _instance.fullscreenLoading.loadingMessage.text = loadingMessage;
    }

    public static GarageWindowViews getCurrentStateWindow()
    {
        return currentGarageView;
    }

    public static void AlertBackgroundChangeState(bool state)
    {
        _instance.alertWindowbackgroundFocus.gameObject.SetActive(state);
    }


    /// <summary>
    /// Add a message to the display queue
    /// </summary>
    /// <param name="message">The message to display</param>
    public static void AddMessage(DisplayMessage message)
    {
        // A message is shown at once only when no alert is open and none are waiting, which keeps
        // messages in arrival order; otherwise it waits in the queue.
        if (!IsDisplayingAlert && _displayMessagesQueue.Count == 0)
        {
            HandleDisplayMessage(message);
        }
        else
        {
            _displayMessagesQueue.Enqueue(message);
        }
    }

    /// <summary>
    /// Resets the creation loop 
    /// </summary>
    public static void ClearAndReset()
    {
        GarageManager.instance.JumpToStep(0, false);
        ChangeToView(GarageWindowViews.Main);
    }

    /// <summary>
    /// _instance and the queue are set before SetLoading and ChangeToView, which both read them.
    /// ChangeToView then replaces the None state with defaultView. The ModelLibrary await comes
    /// last, so the UI is set up before initialisation finishes.
    /// </summary>
    private async void Awake()
    {
        _instance = this;
        currentGarageView = GarageWindowViews.None;
        _displayMessagesQueue = new Queue<DisplayMessage>();
        SetLoading(false);
        ChangeToView(defaultView);
        SetBackgroundState(true);

        // initialize app
        ApplyAppSettings();
        if (!ModelLibrary.IsInitialized)
        {
            await ModelLibrary.InitializeAsync();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateMessageQueue();

        if (defaultView == GarageWindowViews.Main)
        {
            bool escapeKeyPressed = Input.GetKeyDown(KeyCode.Escape);
        }
    }

    /// <summary>
    /// Function to handle display of messages
    /// </summary>
    private static void UpdateMessageQueue()
    {
        // Dequeues at most one message per frame, and only while no alert is open.
        if (IsDisplayingAlert || _displayMessagesQueue.Count <= 0)
        {
            return;
        }

        HandleDisplayMessage(_displayMessagesQueue.Dequeue());
    }

    private static void HandleDisplayMessage(DisplayMessage message)
    {
        if (_instance.alertWindowbackgroundFocus)
        {
            _instance.alertWindowbackgroundFocus.SetActive(true);
        }

        // The dismissal handler hides the focus background, destroys the window and clears the
        // static field, which lets the next queued message show on a later frame.
        _createdAlertWindow =
            Instantiate(_instance.alertWindow, _instance.alertWindowParent);

        _createdAlertWindow.Initialize(message);
        _createdAlertWindow.OnWindowDismissed += () =>
        {
            if (_createdAlertWindow != null)
            {
                if (_instance.alertWindowbackgroundFocus)
                {
                    _instance.alertWindowbackgroundFocus.SetActive(false);
                }

                Destroy(_createdAlertWindow.gameObject);
            }

            _createdAlertWindow = null;
        };
    }

    /// <summary>
    /// Dismisses the current visible alert
    /// </summary>
    public static void DismissCurrentDisplayMessage()
    {
        // Must only be called while an alert is open, since it reads _createdAlertWindow without a
        // check.
        if (_instance.alertWindowbackgroundFocus)
        {
            _instance.alertWindowbackgroundFocus.SetActive(false);
        }

        Destroy(_createdAlertWindow.gameObject);
        _createdAlertWindow = null;
    }

    private void ApplyAppSettings()
    {
        // Without settings, neither the file browser skin nor the quick links are applied.
        if (!appSettings)
        {
            return;
        }

        // File picker settings
        SimpleFileBrowser.FileBrowser.Skin = appSettings.FilepickerUISkin;

        // add preset favourites
        foreach (var item in appSettings.QuickLinks)
        {
            // The folder path and AditionalPath are joined with no separator, so AditionalPath has
            // to carry its own leading separator.
            SimpleFileBrowser.FileBrowser.AddQuickLink(item.Name,
                Environment.GetFolderPath(item.path) + item.AditionalPath,
                item.icon);
        }
    }


    /// <summary>
    /// Content handed to AlertWindow.Initialize; the positive and negative texts and
    /// OnConfirmedAction apply to confirmation alerts.
    /// </summary>
    public class DisplayMessage
    {
        public DisplayMessageType MessageType { get; set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        // In case the alert is for confirmation, add options
        public string PositiveMessage { get; set; }

        public string NegativeMessage { get; set; }

        public Action<bool> OnConfirmedAction { get; set; }
    }

    /// <summary>
    /// Views enum
    /// </summary>
    public enum GarageWindowViews
    {
        /// <summary>
        /// Initial state set in Awake, and a view that hides every panel.
        /// </summary>
        None,
        Main,
        Create,
        Load,
        Preview
    }

    public enum DisplayMessageType
    {
        INFO,
        ERROR,
        WARNING
    }
}
