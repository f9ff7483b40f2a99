/*
 * Sets up global app state and reacts to theme loading. Awake fixes flat white ambient lighting,
 * keeps the screen awake, records whether this is a first launch and subscribes to
 * MessageThemeLoaded. Start records version changes, goes full screen, starts theme loading and
 * sends statistics requests. A successful theme load points the UI atlas at the theme's atlas; the
 * first one also opens the theme dialog and hides the splash screen. A failed load before the
 * first success falls back to the default theme. On quit, an unregistered user gets the
 * information website opened.
 */
using UnityEngine;

/// <summary>
/// Global behaviour.
/// </summary>
public class GlobalBehaviour : MonoBehaviour, IMessageObserver {

    public MainToolbarController mainToolbarController;
    public UIAtlas uiAtlas;

    /// <summary>
    /// Created once in Start and kept for this object's lifetime.
    /// </summary>
    WebServerStatsADD_GAME_SESSION _gameSession;

    /// <summary>
    /// Function called when a messages on register topic is received
    /// </summary>
    /// <param name="p_msg">incoming message</param>
    void IMessageObserver.OnMessage(IMessage p_msg) {
        System.Type messageType = p_msg.GetType();
        if (messageType == typeof(MessageThemeLoaded)) {
            MessageThemeLoaded messageThemeLoaded = (MessageThemeLoaded)p_msg;
            if (messageThemeLoaded.isSuccess) {
                Debug.Log("Theme has finished being loaded correctly.");
                if (uiAtlas != null) {
                    ThemeManager themeManager = ThemeManager.Instance;
                    GameObject atlasGameObject = themeManager.GetThemeObject(ThemeStructure.UI_ATLAS) as GameObject;
                    if (atlasGameObject != null) {
                        // Setting replacement redirects everything that uses this atlas to the
                        // atlas carried by the theme bundle.
                        uiAtlas.replacement = atlasGameObject.GetComponent<UIAtlas>();
                    } else {
                        Debug.LogError("Asset bundle doesn't contain the expected UI_ATLAS"); 
                    }
                }

                // IsFirstLoadingDone is set at the end of this block, so it runs only for the
                // first successful theme load.
                if (mainToolbarController != null && !ThemeManager.Instance.IsFirstLoadingDone()) {
                    // Both branches open the theme dialog; a first launch also creates all players
                    // beforehand.
                    if (UserPreferences.IsFirstTimeGameLaunched() == true) {
                        UserPreferences.CreateAllPlayers();
                        mainToolbarController.OpenChangeThemeDialog();
                    } else {
                        mainToolbarController.OpenChangeThemeDialog();
                    }

                    MessageDispatcher.Instance.postMessage(MessageHideSplashScreen.Create());
                    ThemeManager.Instance.SetIsFirstLoadingDone();
                }
            } else {
                Debug.LogError("Failure while loading theme.");
                // Only a failure before any theme has loaded falls back; later failures leave the
                // current theme in place.
                if (!ThemeManager.Instance.IsFirstLoadingDone()) {
                    ThemeManager.Instance.LoadTheme(UserPreferences.THEME_DEFAULT);
                }
            }
        }
    }

    void OnApplicationQuit() {
        // Unregistered users get the information website opened on quit.
        if (UserPreferences.IsRegistered() == false) {
            Application.OpenURL(GlobalUtils.WEBSITE_ADDRESS_FOR_INFORMATIONS);
            Debug.Log("Open website on exit");
        } else {
            Debug.Log("Do not open website on exit");
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake() {
        // Keeps this component alive across scene loads, so it keeps receiving theme messages.
        DontDestroyOnLoad(this);
        GlobalUtils.floatToRawIntBits(1.0f);

        RenderSettings.ambientEquatorColor = Color.white;
        RenderSettings.ambientGroundColor = Color.white;
        RenderSettings.ambientLight = Color.white;
        // In Flat mode only ambientLight applies; the equator and ground colours are set white as
        // well.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;

        RenderSettings.ambientIntensity = 0.752f;

        // A first launch is one with no unique identifier stored yet; this flag is read later by
        // the theme-loaded handler.
        UserPreferences.SetIsFirstTimeGameLaunched(!UserPreferences.IsUniqueIdentifierSet());

        MessageDispatcher.Instance.attachObserver(this, typeof(MessageThemeLoaded));

        // Stops the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Debug.Log("Persistent data path is: " + GlobalUtils.APPLICATION_PERSISTENT_DATA_PATH);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        // When the stored version differs from the current one, both the app and Unity versions
        // are written again.
        if (UserPreferences.GetVersion() == UserPreferences.VERSION) {
        } else {
            UserPreferences.SetVersionIntoRegistry();
            UserPreferences.SetUnityVersionIntoRegistry();
        }
        // Switches to full screen at the display's current resolution.
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);

        ThemeManager.Instance.loadDefaultTextures();
        ThemeManager.Instance.loadAvailableThemes();

        if (_gameSession == null) {
            _gameSession = new WebServerStatsADD_GAME_SESSION();
            _gameSession.DoUpdate();
        }

        // The games kept while offline are sent again.
        new WebServerStatsUPLOAD_UNPOSTED_STATISTICS().DoUpdate();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {

    }
}
