/*
 * Builds the game's object graph in code: each object comes from Make, gets its components, and
 * has its public fields pointed at the objects it talks to. Most dialogs come from Panel, so they
 * start inactive, and their child labels, buttons and sliders are inactive with them. Objects that
 * other objects reference are built before them: the statistics object before the score display
 * and the win dialog, the audio sources before the sound dialog, the camera before the input
 * script's fields are set. The toolbar's fields for the panels are filled in only at the end, once
 * every panel exists.
 */
using System;
using UnityEngine;

/// <summary>
/// What the Unity scene file would hold: the GameObjects of the game, their components and the
/// public fields wired between them. Engine.LoadScene runs Build, then Awake and OnEnable.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Builds the whole scene. Dialog panels are built inactive (the toolbar opens them); the theme
    /// loading panel stays active so the toolbar finds its slider and label.
    /// </summary>
    public static void Build()
    {
        // The toolbar first: its Awake closes the panels before any of them wakes
        GameObject toolbar = Make("Toolbar");
        toolbar.AddComponent<UIPanel>();
        MainToolbarController bar = toolbar.AddComponent<MainToolbarController>();
        bar.barOffsetNode = Make("barOffsetNode", toolbar);
        bar.faderCollider = Make("faderCollider", toolbar);

        // Built early because ScoreAndTime and DialogWin both get this same object as
        // playerStatisticsEvaluator further down.
        GameObject statistics = Make("PlayerStatisticsEvaluator");
        statistics.AddComponent<PlayerStatisticsEvaluator>();

        // Global
        GameObject global = Make("Global");
        global.AddComponent<GlobalFirstScript>();
        GlobalBehaviour globalBehaviour = global.AddComponent<GlobalBehaviour>();
        globalBehaviour.mainToolbarController = bar;
        globalBehaviour.uiAtlas = Make("uiAtlas").AddComponent<UIAtlas>();
        global.AddComponent<GlobalFilesBehaviour>().mainToolBar = toolbar;
        global.AddComponent<GlobalAsyncActions>();
        global.AddComponent<GlobalWebServerBehaviour>();
        GlobalAudioBehaviour audio = global.AddComponent<GlobalAudioBehaviour>();
        // Each TYPE value, cast to int, must be below the number of values, as for an enum
        // numbered from zero without gaps, or the array store throws; with three values 0, 1 and 2
        // the array has three slots, each holding its own child of Global.
        Array fxTypes = Enum.GetValues(typeof(MessagePlayAudioFx.TYPE));
        audio.audioSourceFxArray = new GameObject[fxTypes.Length];
        foreach (MessagePlayAudioFx.TYPE type in fxTypes)
        {
            // The child's name is "fx" followed by the enum member's name, and Program.Find looks
            // objects up by this name.
            GameObject fx = Make("fx" + type, global);
            fx.AddComponent<AudioSource>();
            audio.audioSourceFxArray[(int)type] = fx;
        }
        audio.audioSourceMusic = Make("music", global);
        audio.audioSourceMusic.AddComponent<AudioSource>();
        global.AddComponent<ThemeManager>();
        global.AddComponent<MahjongManagementBehaviour>();
        // Kept in a local because its gameCamera can only be set once the camera below exists.
        MahjongInputManagementBehaviour input = global.AddComponent<MahjongInputManagementBehaviour>();
        global.AddComponent<GlobalLastScriptForExit>();

        // The game camera, looking along +z at the board centred on the origin
        GameObject cameraObject = Make("GameCamera");
        Camera camera = cameraObject.AddComponent<Camera>();
        // With an orthographic size of 640 the view spans 640 world units above and below its
        // centre; placed at z = -500, the camera has the board at the origin in front of it.
        camera.orthographic = true;
        camera.orthographicSize = 640;
        cameraObject.transform.position = new Vector3(0, 0, -500);
        cameraObject.AddComponent<BackgroundImageBehaviour>();
        // Set here rather than beside the other Global components because the camera was only
        // created just above.
        input.mainToolBar = toolbar;
        input.gameCamera = camera;

        GameObject board = Make("Board");
        board.AddComponent<ShadowBehaviour>();
        board.AddComponent<RestCountBehaviour>();

        // Win particles: one effect per theme, in the order of the theme list
        MahjongParticles particles = Make("Particles").AddComponent<MahjongParticles>();
        // Same names and order as GlobalUtils.THEMES, so an index from GetIndexOfTheme names the
        // same theme here; "future" is 3 in both lists and picks particles_future.
        string[] themes = { "asian", "halloween", "easter", "future", "wonderland", "christmas" };
        particles.particlesForWinning = new GameObject[themes.Length];
        for (int i = 0; i < themes.Length; i++)
        {
            particles.particlesForWinning[i] = Make("particles_" + themes[i], particles.gameObject);
            particles.particlesForWinning[i].AddComponent<ParticleSystem>();
        }
        particles.backgroundForParticles = Make("backgroundForParticles", particles.gameObject);
        // Given a UIPanel, so Program.Show lists this background whenever it is active.
        particles.backgroundForParticles.AddComponent<UIPanel>();

        // Made with Make and not Panel, so the score and time display is active from the start.
        GameObject scoreObject = Make("ScoreAndTime");
        scoreObject.AddComponent<UIPanel>();
        ScoreAndTime score = scoreObject.AddComponent<ScoreAndTime>();
        score.scoreLabel = Label("scoreLabel", scoreObject);
        score.timeLabel = Label("timeLabel", scoreObject);
        score.comboLabel = Label("comboLabel", scoreObject);
        score.avatarTexture = Make("avatarTexture", scoreObject).AddComponent<UITexture>();
        score.playerStatisticsEvaluator = statistics;

        // Dialogs
        GameObject win = Panel("winPanel");
        DialogWin dialogWin = win.AddComponent<DialogWin>();
        dialogWin.mainToolBar = toolbar;
        dialogWin.playerStatisticsEvaluator = statistics;
        dialogWin.recapText = Label("recapText", win);
        dialogWin.layout = Make("layout", win).AddComponent<UISprite>();
        dialogWin.hearts = Make("hearts", win);
        dialogWin.hearts.AddComponent<UITexture>();
        dialogWin.playerScore = Label("playerScore", win);
        dialogWin.rankScore = Label("rankScore", win);
        dialogWin.worldwideScore = Label("worldwideScore", win);
        dialogWin.playerTime = Label("playerTime", win);
        dialogWin.rankTime = Label("rankTime", win);
        dialogWin.worldwideTime = Label("worldwideTime", win);
        dialogWin.nodeRootOfControlButtons = Make("nodeRootOfControlButtons", win);
        // These two buttons hang under nodeRootOfControlButtons, not directly under the win panel.
        dialogWin.buttonRateApplication = Make("buttonRateApplication", dialogWin.nodeRootOfControlButtons);
        dialogWin.facebookButton = Make("facebookButton", dialogWin.nodeRootOfControlButtons);

        GameObject tutorial = Panel("tutorialPanel");
        DialogTutorial dialogTutorial = tutorial.AddComponent<DialogTutorial>();
        dialogTutorial.mainToolBar = toolbar;
        // The field holds the label's GameObject, not the UILabel, and that object also gets a
        // UILocalize.
        dialogTutorial.labelDescription = Label("labelDescription", tutorial).gameObject;
        dialogTutorial.labelDescription.AddComponent<UILocalize>();
        dialogTutorial.labelPageIndicator = Label("labelPageIndicator", tutorial).gameObject;
        dialogTutorial.buttonPrevious = Make("buttonPrevious", tutorial);
        dialogTutorial.buttonNext = Make("buttonNext", tutorial);

        GameObject messageBoxPanel = Panel("messageBoxPanel");
        MessageBoxController messageBox = messageBoxPanel.AddComponent<MessageBoxController>();
        messageBox.mainToolBar = toolbar;
        messageBox.title = Label("title", messageBoxPanel);
        messageBox.body = Label("body", messageBoxPanel);
        messageBox.okButton = Make("okButton", messageBoxPanel);
        messageBox.noButton = Make("noButton", messageBoxPanel);
        messageBox.okButtonMiddle = Make("okButtonMiddle", messageBoxPanel);
        messageBox.cancelButtonMiddle = Make("cancelButtonMiddle", messageBoxPanel);

        GameObject sound = Panel("soundPanel");
        DialogSound dialogSound = sound.AddComponent<DialogSound>();
        dialogSound.mainToolBar = toolbar;
        // The sound dialog shares the GlobalAudioBehaviour's array and music object rather than
        // copies, so both scripts act on the same AudioSources.
        dialogSound.fxAudioSourceArray = audio.audioSourceFxArray;
        dialogSound.musicAudioSource = audio.audioSourceMusic;
        dialogSound.fxLabel = Label("fxLabel", sound);
        dialogSound.musicLabel = Label("musicLabel", sound);
        // A label is passed, so this slider also gets a SliderLogic; the view slider below passes
        // null and gets none.
        dialogSound.sliderFx = Slider("sliderFx", sound, "OnSliderFxChange", dialogSound.fxLabel);
        dialogSound.sliderMusic = Slider("sliderMusic", sound, "OnSliderMusicChange", dialogSound.musicLabel);

        GameObject quit = Panel("quitGamePanel");
        DialogQuitGame dialogQuit = quit.AddComponent<DialogQuitGame>();
        dialogQuit.mainToolBar = toolbar;
        dialogQuit.exitButton = Make("exitButton", quit);

        GameObject changeTheme = Panel("changeThemePanel");
        DialogChangeTheme dialogChangeTheme = changeTheme.AddComponent<DialogChangeTheme>();
        dialogChangeTheme.mainToolBar = toolbar;
        // A separate root panel, not a child of changeThemePanel, so it must be opened and closed
        // on its own; its popup's eventReceiver is still the theme dialog's object.
        GameObject combos = Panel("changeThemePanelCombos");
        dialogChangeTheme.playerCombo = Make("playerCombo", combos).AddComponent<UIPopupList>();
        dialogChangeTheme.playerCombo.eventReceiver = changeTheme;

        GameObject player = Panel("selectPlayerPanel");
        DialogCreatePlayer dialogPlayer = player.AddComponent<DialogCreatePlayer>();
        dialogPlayer.mainToolBar = toolbar;
        // Receives the theme panel's GameObject, not its DialogChangeTheme component.
        dialogPlayer.dialogChangeTheme = changeTheme;
        dialogPlayer.uiTexture = Make("uiTexture", player).AddComponent<UITexture>();
        dialogPlayer.cancelPhotoButton = Make("cancelPhotoButton", player).AddComponent<UIButton>();
        dialogPlayer.labelTakeAPhoto = Label("labelTakeAPhoto", player);
        dialogPlayer.labelPlayerName = Label("labelPlayerName", player);
        dialogPlayer.labelPlayerEmail = Label("labelPlayerEmail", player);
        dialogPlayer.buttonOk = Make("buttonOk", player);
        dialogPlayer.buttonSwitchCamera = Make("buttonSwitchCamera", player);
        dialogPlayer.buttonTakePhoto = Make("buttonTakePhoto", player);

        GameObject changeLayout = Panel("changeLayoutPanel");
        changeLayout.AddComponent<DialogChangeLayout>().mainToolBar = toolbar;

        GameObject credits = Panel("creditsPanel");
        DialogInformations informations = credits.AddComponent<DialogInformations>();
        informations.mainToolBar = toolbar;
        informations.version = Label("version", credits);
        informations.closeButton = Make("closeButton", credits);
        informations.labelCode = Label("labelCode", credits).gameObject;
        informations.labelThanks = Label("labelThanks", credits).gameObject;

        // Only a panel with a UIPanel; no dialog script is attached.
        GameObject pause = Panel("pausePanel");

        GameObject scorePanel = Panel("scorePanel");
        scorePanel.AddComponent<DialogScore>().mainToolBar = toolbar;

        GameObject view = Panel("viewPanel");
        DialogView dialogView = view.AddComponent<DialogView>();
        dialogView.mainToolBar = toolbar;
        dialogView.sliderLighting = Slider("sliderLighting", view, "OnSliderLightingChange", null);

        GameObject loading = Make("themeLoadingPanel");
        loading.AddComponent<UIPanel>();
        Make("themeLoadingSlider", loading).AddComponent<UISlider>();
        Label("themeLoadingLabel", loading);

        // A root object with its own UILabel; Program.Show leaves it out of the panel list and
        // prints that label's text last.
        GameObject bottom = Make("bottomInformationLine");
        bottom.AddComponent<UIPanel>();
        bottom.AddComponent<UILabel>();
        bottom.AddComponent<UILocalize>();

        // Done last because every panel must exist first; any field not assigned here stays null.
        bar.winPanel = win;
        bar.tutorialPanel = tutorial;
        bar.messageBoxPanel = messageBoxPanel;
        bar.soundPanel = sound;
        bar.quitGamePanel = quit;
        bar.selectPlayerPanel = player;
        bar.changeLayoutPanel = changeLayout;
        bar.changeThemePanel = changeTheme;
        bar.changeThemePanelCombos = combos;
        bar.creditsPanel = credits;
        bar.pausePanel = pause;
        bar.scorePanel = scorePanel;
        bar.themeLoadingPanel = loading;
        bar.viewPanel = view;
        bar.bottomInformationLine = bottom;
    }

    /// <summary>
    /// With no parent the object is a root of the scene; otherwise its transform is reparented
    /// under p_parent.
    /// </summary>
    private static GameObject Make(string p_name, GameObject p_parent = null)
    {
        GameObject go = new GameObject(p_name);
        if (p_parent != null)
        {
            go.transform.parent = p_parent.transform;
        }
        return go;
    }

    /// <summary>
    /// A dialog panel, inactive until the toolbar opens it.
    /// </summary>
    private static GameObject Panel(string p_name)
    {
        GameObject go = Make(p_name);
        go.AddComponent<UIPanel>();
        // Deactivated after the UIPanel is added; children made under it later are inactive in the
        // hierarchy too, so Program.Show skips the whole dialog until it is activated.
        go.SetActive(false);
        return go;
    }

    private static UILabel Label(string p_name, GameObject p_parent)
    {
        return Make(p_name, p_parent).AddComponent<UILabel>();
    }

    /// <summary>
    /// A slider that sends p_function to its dialog when dragged. The sound sliders also carry a
    /// SliderLogic with their label; the dialog, which gets the message, writes that label.
    /// </summary>
    private static GameObject Slider(string p_name, GameObject p_dialog, string p_function, UILabel p_label)
    {
        // p_dialog is both the slider's parent and its event receiver, so the slider's message
        // goes to the dialog object it sits under.
        GameObject go = Make(p_name, p_dialog);
        UISlider slider = go.AddComponent<UISlider>();
        slider.eventReceiver = p_dialog;
        slider.functionName = p_function;
        if (p_label != null)
        {
            go.AddComponent<SliderLogic>().label = p_label;
        }
        return go;
    }
}
