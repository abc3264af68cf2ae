/*
 * Builds the whole play scene from code each time the engine loads scene 0 or 1. It creates one
 * GameManager with its sounds and tuning, an inactive holder of template objects, the snake head,
 * the camera rig, the maze and pellet placer, and three canvases whose buttons call straight into
 * GameManager, CamMover, SettingsMenu and SkinShop. Small helpers make plain or UI objects,
 * renderers, particle systems and buttons. Materials, meshes, the blank texture, clip and sprite,
 * and the SleekRender settings live in static fields, so a rebuilt scene reuses the same
 * instances. Components are created first and pointed at one another in blocks near the end.
 */
using System.Collections.Generic;
using System.Globalization;
using SleekRender;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game scene, built in code as the Inspector wired it: GameManager first (the engine's script
/// order), then the snake, the camera rig, the maze, the screens and their buttons. Blank objects
/// and assets stand for the art. Buttons are named after the handler that their onClick calls, an
/// argument after a space.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// One entry per skin, in shop order. The array length sets how many skin objects and shop
    /// buttons Build makes, and the shop receives a copy of it.
    /// </summary>
    public static readonly string[] SkinUnlocks = { "coins 0", "coins 10", "coins 50", "coins 100", "stars world 1", "crown world 1" };

    // Assets outlive a scene, as they do in the engine.
    static SleekRenderSettings sleek;
    /// <summary>
    /// Materials cached by name and filled by Mat. Because the field is static, a name asked for in
    /// a second Build returns the material made in the first.
    /// </summary>
    static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
    /// <summary>
    /// The three mouth meshes handed to PlayerController. meshClosed is also the head's starting
    /// mesh.
    /// </summary>
    static readonly Mesh meshOpen = new Mesh { name = "MouthOpen" }, meshClosed = new Mesh { name = "MouthClosed" }, meshOoh = new Mesh { name = "MouthOoh" };
    /// <summary>
    /// One texture, clip and sprite are shared by every field that takes a value of that type.
    /// </summary>
    static readonly Texture blank = new Texture { name = "Blank" };
    static readonly AudioClip clip = new AudioClip { name = "Blank" };
    static readonly Sprite sprite = new Sprite { name = "Blank" };

    /// <summary>
    /// Hooks Build to scene indices 0 and 1, so both indices give the same layout. Program calls
    /// this before Engine.Reset.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, Build);
        Engine.RegisterScene(1, Build);
    }

    /// <summary>
    /// Returns the one material with this name, creating and caching it on the first call. For
    /// example, two Model calls with "Path" give both renderers the same Material instance, so a
    /// change to it shows on both.
    /// </summary>
    static Material Mat(string name)
    {
        if (!materials.TryGetValue(name, out Material m))
        {
            materials[name] = m = new Material { name = name };
        }
        return m;
    }

    /// <summary>
    /// Creates a plain object under parent, or at the root when parent is null. Passing false to
    /// SetParent keeps the local position, rotation and scale as created instead of adjusting them
    /// to hold the world pose. The active flag is applied last, after parenting.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Works like Obj, but the object is made with a RectTransform from the start. UI components
    /// need it, and the RectTransform cast in the skin shop section depends on it.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The optional flag makes the label's object inactive; the Text component itself stays
    /// enabled.
    /// </summary>
    static Text Label(string name, Transform parent, bool active = true)
    {
        return Ui(name, parent, active).AddComponent<Text>();
    }

    /// <summary>
    /// Adds an empty MeshFilter and a renderer using the shared material of that name. Callers that
    /// need a mesh set it on the MeshFilter afterwards, as the head does.
    /// </summary>
    static MeshRenderer Model(GameObject go, string material)
    {
        go.AddComponent<MeshFilter>();
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat(material);
        return r;
    }

    static ParticleSystem Particles(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Gives the button the shared sprite. With a null handler no listener is added; the settings
    /// and skin buttons use this because SettingsMenu and SkinShop are built later and attach their
    /// listeners then.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>().sprite = sprite;
        Button b = go.AddComponent<Button>();
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    /// <summary>
    /// Parses with the invariant culture, so step strings such as "-0.1" read a dot as the decimal
    /// mark whatever the machine's locale.
    /// </summary>
    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Everything except the static assets is new on each call. The sections run in order: game
    /// manager, prefabs, player, score feedback, camera, cinematic, maze and pellets, scenery, UI
    /// and cheats, then the references between components, colors, settings and shop.
    /// </summary>
    public static void Build()
    {
        // The settings asset is made only on the first Build. Its vignette color is set once and
        // then shared by GameManager, FadeOutManager and Playerball.
        if (sleek == null)
        {
            sleek = ScriptableObject.CreateInstance<SleekRenderSettings>();
            sleek.vignetteColor = new Color(0.1f, 0.1f, 0.2f, 0.5f);
        }

        GameObject gmObject = new GameObject("GameManager");
        gmObject.tag = "GameController";
        GameManager gm = gmObject.AddComponent<GameManager>();
        gm.audiosource1 = gmObject.AddComponent<AudioSource>();
        gm.audiosource2 = gmObject.AddComponent<AudioSource>();
        gm.audiosource3 = gmObject.AddComponent<AudioSource>();
        // A chained assignment: all six sounds get the same clip.
        gm.sound_BallExpl = gm.sound_Click = gm.sound_PassNearTail = gm.sound_EndMap = gm.sound_ShieldOn = gm.sound_ShieldOff = clip;
        gm.sleekSettingsObj = sleek;
        // Tuning values with no units stated in this code; only GameManager reads them from here.
        gm.playerMoveSpeedDefault = 30;
        gm.swipeSpeedBoost = 20;
        gm.fovIncreaseWhenSpeedUp = 10;
        gm.comboNeededForShield = 20;
        gm.shieldDuration = 5;
        gm.shieldFadeDur = 1;
        gm.enemyRespawnDuration = 3;

        // Prefabs sit under an inactive holder: they neither run nor collide, and their copies are active.
        Transform prefabs = Obj("Prefabs", null, false).transform;

        GameObject groundBlock = Obj("GroundBlock", prefabs);
        groundBlock.tag = "Ground";
        // NameToLayer needs a layer named Ground to exist in the project settings.
        groundBlock.layer = LayerMask.NameToLayer("Ground");
        BoxCollider groundBox = groundBlock.AddComponent<BoxCollider>();
        // A center at y 0.5 with a height of 1 spans y 0 to 1, so the block's top face sits at y
        // 1. Its 5 by 5 footprint equals the pelletSpacing set below.
        groundBox.center = new Vector3(0, 0.5f, 0);
        groundBox.size = new Vector3(5, 1, 5);
        // The renderer is kept so ColorManager can reach the path through refColorObj_indx01_Path.
        MeshRenderer pathRenderer = Model(groundBlock, "Path");

        GameObject placeholder = Obj("WaypointPlaceholder", prefabs);
        placeholder.tag = "Waypoint_Placeholder";
        // A solid, non-trigger box, handed as is to MazeBuilder.waypointPlaceholder.
        placeholder.AddComponent<BoxCollider>();

        GameObject waypointObject = Obj("Waypoint", prefabs);
        waypointObject.tag = "Waypoint";
        // A trigger collider, so the head passes through it instead of colliding physically. The
        // visible mesh sits on a child held in Waypoint.model.
        waypointObject.AddComponent<BoxCollider>().isTrigger = true;
        Waypoint waypoint = waypointObject.AddComponent<Waypoint>();
        waypoint.model = Obj("Model", waypointObject.transform);
        MeshRenderer waypointRenderer = Model(waypoint.model, "Waypoints");

        GameObject pellet = Obj("Pellet", prefabs);
        pellet.tag = "Pellet";
        // Also a trigger, so pellets never block movement.
        pellet.AddComponent<SphereCollider>().isTrigger = true;
        MeshRenderer pelletRenderer = Model(pellet, "Pellets");

        GameObject bodyPart = Obj("SnakeBodyPart", prefabs);
        bodyPart.tag = "PlayerTail";
        SphereCollider bodyCollider = bodyPart.AddComponent<SphereCollider>();
        // With minDistanceBetweenBodyParts set to 3.5 later, two neighbouring parts' spheres of
        // radius 2 would overlap by 0.5. The collider starts disabled on the template.
        bodyCollider.radius = 2f;
        bodyCollider.enabled = false;
        MeshRenderer bodyRenderer = Model(bodyPart, "BodyParts");

        // Only this effect is made inactive itself. The other three are active but stay dormant
        // because their holder is inactive.
        GameObject particleKillEnemy = Particles("ParticleKillEnemy", prefabs, false).gameObject;
        ParticleSystem confettiExplosion = Particles("ConfettiExplosion", prefabs);
        ParticleSystem confettiExploBig = Particles("ConfettiExploBig", prefabs);
        ParticleSystem confettiRain = Particles("ConfettiRain", prefabs);
        // ConfettiMoveUp rides on the rain effect, disabled, with a speed of 5 already set.
        ConfettiMoveUp confettiMove = confettiRain.gameObject.AddComponent<ConfettiMoveUp>();
        confettiMove.verticalMoveSpeed = 5;
        confettiMove.enabled = false;

        // The snake's head.
        GameObject head = new GameObject("PlayerHead");
        // The head is a root object, not a prefab. It carries the trail, animator, trigger
        // collider, PlayerController and Playerball together, and its trail and collider start
        // disabled.
        head.tag = "Player";
        TrailRenderer trail = head.AddComponent<TrailRenderer>();
        trail.enabled = false;
        Animator headAnimator = head.AddComponent<Animator>();
        SphereCollider headCollider = head.AddComponent<SphereCollider>();
        headCollider.radius = 1f;
        headCollider.isTrigger = true;
        headCollider.enabled = false;
        PlayerController pc = head.AddComponent<PlayerController>();
        Playerball ball = head.AddComponent<Playerball>();
        GameObject headMesh = Obj("HeadMesh", head.transform);
        // Model returns the renderer, whose MeshFilter receives the closed mouth mesh. This is the
        // same instance PlayerController later gets as meshMouthClosed.
        Model(headMesh, "Head").GetComponent<MeshFilter>().mesh = meshClosed;
        PlayerBlink blink = headMesh.AddComponent<PlayerBlink>();
        blink.texNormal = blank;
        blink.texBlink = blank;
        // Effects parented to the head follow it. The speed, shield and sweat effects start
        // inactive, while the speed lines trail is live from the start.
        GameObject parSpeed = Particles("ParSpeed", head.transform, false).gameObject;
        TrailRenderer speedLines = Obj("SpeedLines", head.transform).AddComponent<TrailRenderer>();
        GameObject shieldEffect = Particles("ShieldEffect", head.transform, false).gameObject;
        GameObject shieldSmoke = Obj("ShieldEffectSmoke", head.transform, false);
        GameObject particleSweat = Obj("ParticleSweat", head.transform, false);
        // Parented to nothing, so unlike the head's children it does not follow the head.
        ParticleSystem reaction = Particles("ReactionParticle", null);

        // The score feedback, hidden until it is first shown: a child with the text, which
        // animates it and then hides the parent.
        GameObject scoreFeedback = Obj("ScoreFeedback", null, false);
        GameObject scoreFeedbackText = Obj("ScoreFeedbackText", scoreFeedback.transform);
        // The text lives on a SuperTextMesh, not a UI Text, so Program's show command reports it
        // without any canvas check.
        scoreFeedbackText.AddComponent<SuperTextMesh>().size = 8;
        TextAnim textAnim = scoreFeedbackText.AddComponent<TextAnim>();
        textAnim.speed = 10;

        // The camera rig: rig, turning axis (with the intro animator), camera.
        GameObject camRig = new GameObject("CamRig");
        // CamMover gets the head, camera and turning axis by reference below; here it only lives
        // on the rig.
        CamMover camMover = camRig.AddComponent<CamMover>();
        GameObject camAxis = Obj("CamAxis", camRig.transform);
        camAxis.AddComponent<Animator>();
        GameObject camObject = Obj("MainCamera", camAxis.transform);
        camObject.tag = "MainCamera";
        // The camera is 45 up and 25 back, pitched 60 degrees down. Its sight line drops 45 over
        // about 26 forward (45 / tan 60), so it meets the ground about 1 unit in front of the
        // axis.
        camObject.transform.localPosition = new Vector3(0, 45, -25);
        camObject.transform.localEulerAngles = new Vector3(60, 0, 0);
        Camera cam = camObject.AddComponent<Camera>();
        camMover.playerBall = head;
        camMover.cam = cam;
        camMover.camParentAxis = camAxis;

        GameObject endCinematicObject = new GameObject("EndCinematic");
        // Made inactive, so EndCinematic's callbacks do not run until something activates the
        // object; GameManager receives it as endCinematic.
        endCinematicObject.SetActive(false);
        EndCinematic endCinematic = endCinematicObject.AddComponent<EndCinematic>();
        endCinematic.cam = cam;
        endCinematic.camMover = camMover;
        endCinematic.camDummy = camRig;
        endCinematic.player = head;
        endCinematic.maxCamFov = 80;
        endCinematic.maxCamHeight = 20;
        endCinematic.camZoomSpeed = 10;
        endCinematic.camRotSpeed = 20;
        endCinematic.camMoveSpeed = 10;

        GameObject maze = new GameObject("Maze");
        MazeBuilder mazeBuilder = maze.AddComponent<MazeBuilder>();
        // MazeBuilder gets the two inactive templates from the prefab holder.
        mazeBuilder.groundBlock = groundBlock;
        mazeBuilder.waypointPlaceholder = placeholder;

        PelletPlacer pelletPlacer = new GameObject("PelletPlacer").AddComponent<PelletPlacer>();
        pelletPlacer.pellet = pellet;
        pelletPlacer.waypoint = waypoint;
        pelletPlacer.gameManager = gm;
        pelletPlacer.gridBottomLeftPoint = new Vector2(0, 0);
        // A 6 by 6 grid with a spacing of 5 from (0,0) spans 5 gaps of 5, which is 25 units per
        // side. Pellets are parented under a root named Pellets.
        pelletPlacer.pelletRows = 6;
        pelletPlacer.pelletColumns = 6;
        pelletPlacer.pelletSpacing = 5;
        pelletPlacer.pelletOffsetFromGround = 1;
        pelletPlacer.groundHeight = 0;
        pelletPlacer.pelletParent = new GameObject("Pellets").transform;

        GameObject shadow = new GameObject("ShadowProjector");
        // The shadow projector is given the head to follow, and Playerball and GameManager hold
        // the same object.
        shadow.AddComponent<PlayerShadow>().player = head;
        GameObject fingerTracker = new GameObject("FingerTracker");
        // Starts inactive. GameManager holds it as cheatFingerTracker.
        fingerTracker.SetActive(false);
        Model(fingerTracker, "Finger");
        fingerTracker.AddComponent<FingerTracker>();
        GameObject bgPlate = new GameObject("BGPlate");
        // Both gradient renderers are kept for ColorManager's indx02 references.
        MeshRenderer gradientUpper = Model(Obj("GradientUpper", bgPlate.transform), "GradientUpper");
        MeshRenderer gradientLower = Model(Obj("GradientLower", bgPlate.transform), "GradientLower");
        GameObject light = new GameObject("DirectionalLight");

        FadeOutManager fade = new GameObject("FadeOutManager").AddComponent<FadeOutManager>();
        // Shares the one settings asset and starts disabled, with a fade of 0.5.
        fade.sleekSettingsObj = sleek;
        fade.fadeDuration = 0.5f;
        fade.enabled = false;

        // Screens: the main canvas, settings and skin shop, each with its own camera.
        Transform mainCanvas = Ui("MainCanvas", null).transform;
        // Only the main canvas gets its Canvas here. The settings and shop canvases get theirs
        // where the menus are wired, and AddComponent's result goes straight into those menus.
        mainCanvas.gameObject.AddComponent<Canvas>();
        Camera settingsCam = new GameObject("SettingsCamera").AddComponent<Camera>();
        Camera shopCam = new GameObject("SkinShopCamera").AddComponent<Camera>();
        Transform settingsCanvas = Ui("SettingsCanvas", null).transform;
        Transform shopCanvas = Ui("SkinShopCanvas", null).transform;

        // GameManager's UI fields point at labels and groups on the main canvas. Children such as
        // CongratulationText are parented to the group they belong to.
        gm.levelCompletedText = Label("LevelCompletedText", mainCanvas);
        gm.congratulationText_Parent = Ui("Congratulation", mainCanvas);
        gm.congratulationText = Label("CongratulationText", gm.congratulationText_Parent.transform);
        gm.coinsUI = Label("CoinsText", mainCanvas);
        gm.scoreUI = Label("ScoreText", mainCanvas);
        gm.highScoreUI = Label("HighScoreText", mainCanvas);
        gm.levelUI_SimpleText = Label("LevelText", mainCanvas);
        gm.levelUI_progressDots = Ui("LevelProgressDots", mainCanvas);
        gm.levelUI_CurLv_Text = Label("CurrentLevelText", gm.levelUI_progressDots.transform);
        gm.levelUI_NxtLv_Text = Label("NextLevelText", gm.levelUI_progressDots.transform);
        // Exactly three sub-level icons, all under the progress dots.
        gm.subLevel_Icons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            gm.subLevel_Icons[i] = Ui("SubLevelIcon" + i, gm.levelUI_progressDots.transform).AddComponent<Image>();
        }
        gm.comboGaugeParent = Ui("ComboGauge", mainCanvas);
        gm.comboGaugeFilling = Ui("ComboGaugeFilling", gm.comboGaugeParent.transform).AddComponent<Image>();
        gm.wowFeedback = Ui("WowFeedback", mainCanvas);
        gm.wowFeedback.AddComponent<Animator>();
        // The countdown, ouch text, bonus stage, end message and swipe animation start inactive.
        gm.respawnCD = Ui("RespawnCountdown", mainCanvas, false);
        gm.respawnCDText = Label("RespawnCountdownText", gm.respawnCD.transform);
        gm.ouchFeedback = Label("OuchText", mainCanvas, false).gameObject;
        gm.bonusStageUI = Ui("BonusStage", mainCanvas, false);
        gm.endGameMessagePage1 = Ui("EndGameMessage", mainCanvas, false);
        gm.swipeAnimParent = Ui("SwipeAnim", mainCanvas, false);
        gm.logo = Ui("Logo", mainCanvas);
        // The logo's animator is added disabled.
        gm.logo.AddComponent<Animator>().enabled = false;

        // These two buttons get no listener here. SettingsMenu and SkinShop attach theirs further
        // down.
        Button settingsButton = Btn("ClickOpenSettings", mainCanvas, null);
        Button skinButton = Btn("Click_OpenSkinShop", mainCanvas, null);
        gm.settingButtonImage = settingsButton.GetComponent<Image>();
        gm.skinButonImage = skinButton.GetComponent<Image>();
        // An inactive child of the skin button, later handed to the shop as skinShopButtonRedDot.
        GameObject shopRedDot = Ui("SkinShopRedDot", skinButton.transform, false);
        // GameManager stores the game objects of these buttons, not the Button components.
        gm.startButon = Btn("startButtonOnClick", mainCanvas, gm.startButtonOnClick).gameObject;
        gm.quickRestartButton = Btn("QuickRestart", mainCanvas, gm.QuickRestart).gameObject;
        gm.endLevelRestartButton = Btn("Restart", mainCanvas, gm.Restart).gameObject;
        gm.tapToContinueUI = Btn("TapToContinue", mainCanvas, gm.TapToContinue, false).gameObject;
        Btn("BoostMode", mainCanvas, gm.BoostMode);
        gm.revive = Ui("RevivePanel", mainCanvas, false);
        Button reviveButton = Btn("reviveOnclick", gm.revive.transform, gm.reviveOnclick);
        // ReviveButtonCD sits on the revive button and gets an Image on a child as its cooldown
        // image.
        reviveButton.gameObject.AddComponent<ReviveButtonCD>().reviveCdImage = Ui("ReviveCooldown", reviveButton.transform).AddComponent<Image>();
        Btn("ClickReviveButton", gm.revive.transform, gm.ClickReviveButton);
        gm.revive_NoThanks_Parent = Ui("NoThanks", gm.revive.transform);
        Btn("ClickNoThanks", gm.revive_NoThanks_Parent.transform, gm.ClickNoThanks);
        Btn("Click_QuitRevisitButton", mainCanvas, gm.Click_QuitRevisitButton);
        // The logo, both menu buttons and the swipe animation form GameManager's
        // ui_To_Disable_At_Start.
        gm.ui_To_Disable_At_Start = new[] { gm.logo, settingsButton.gameObject, skinButton.gameObject, gm.swipeAnimParent };

        // The swipe area: a press starts the run, a drag steers.
        GameObject swipeArea = Ui("SwipeInputReceiver", mainCanvas);
        // The swipe area steers through the PlayerController. StartButton receives the
        // GameManager's game object rather than the component.
        swipeArea.AddComponent<SwipeInputReceiver>().playerController = pc;
        swipeArea.AddComponent<StartButton>().gameManager = gmObject;

        // The hidden cheat panel.
        gm.cheatsToDisplay = Ui("CheatPanel", mainCanvas, false);
        // The panel starts inactive, so none of its buttons are on screen until something
        // activates it.
        Transform cheats = gm.cheatsToDisplay.transform;
        Btn("ClickCloseCheatMenu", cheats, gm.ClickCloseCheatMenu);
        Btn("ClickCheatButton", cheats, gm.ClickCheatButton);
        Btn("ClickCheat_ABTestDebug", cheats, gm.ClickCheat_ABTestDebug);
        foreach (string step in new[] { "-1", "1" })
        {
            // Each foreach pass has its own step variable, so the two buttons pass -1 and 1. The
            // string is parsed on every click, not at build time.
            Btn("CheatUnlockLevel " + step, cheats, () => gm.CheatUnlockLevel(int.Parse(step)));
        }
        Btn("CheatConfirmLevel", cheats, gm.CheatConfirmLevel);
        Btn("CheatClearCurrentLevel", cheats, gm.CheatClearCurrentLevel);
        Btn("Cheat_EraseProfile", cheats, gm.Cheat_EraseProfile);
        Btn("Cheat_UnlockAllSkins", cheats, gm.Cheat_UnlockAllSkins);
        Btn("Cheat_RelockAllSkins", cheats, gm.Cheat_RelockAllSkins);
        foreach (string type in new[] { "Gradient", "Strong", "Bicolor", "Random" })
        {
            // One button per color type. The button name carries the same word the handler
            // receives.
            Btn("Cheat_SetSnakeColorType " + type, cheats, () => gm.Cheat_SetSnakeColorType(type));
        }
        Btn("Cheat_CamFollowPlayer", cheats, gm.Cheat_CamFollowPlayer);
        Btn("Cheat_CamFixed", cheats, gm.Cheat_CamFixed);
        foreach (string zoom in new[] { "-5", "5" })
        {
            // Zoom steps of -5 and 5, read through F.
            Btn("CheatChangeZoom " + zoom, cheats, () => gm.CheatChangeZoom(F(zoom)));
        }
        // These four handlers belong to CamMover, not GameManager.
        Btn("TurnCamLeft", cheats, camMover.TurnCamLeft);
        Btn("TurnCamRight", cheats, camMover.TurnCamRight);
        Btn("TurnCamUp", cheats, camMover.TurnCamUp);
        Btn("TurnCamDown", cheats, camMover.TurnCamDown);
        foreach (string step in new[] { "-0.1", "0.1" })
        {
            // Slow motion steps of -0.1 and 0.1, parsed through F with the invariant culture.
            Btn("Cheat_SlowMotion " + step, cheats, () => gm.Cheat_SlowMotion(F(step)));
        }
        Btn("Cheat_SlowMotion_Reset", cheats, gm.Cheat_SlowMotion_Reset);
        Btn("ClickCheat_HidePlayerCharacter", cheats, gm.ClickCheat_HidePlayerCharacter);
        Btn("ClickCheat_ToggleBG", cheats, gm.ClickCheat_ToggleBG);
        Btn("ClickCheat_ToggleFingerTracker", cheats, gm.ClickCheat_ToggleFingerTracker);
        Btn("Cheat_HideTopUI true", cheats, () => gm.Cheat_HideTopUI(true));
        Btn("Cheat_HideTopUI false", cheats, () => gm.Cheat_HideTopUI(false));
        Btn("CreateCheatSettings", cheats, gm.CreateCheatSettings);
        // A nested inactive group inside the cheat panel, so its buttons need both the panel and
        // this group active.
        gm.cheatFixedCam_MoveControls = Ui("FixedCamControls", cheats, false);
        Transform fixedControls = gm.cheatFixedCam_MoveControls.transform;
        Btn("Cheat_MoveCamL", fixedControls, gm.Cheat_MoveCamL);
        Btn("Cheat_MoveCamR", fixedControls, gm.Cheat_MoveCamR);
        Btn("Cheat_MoveCamU", fixedControls, gm.Cheat_MoveCamU);
        Btn("Cheat_MoveCamD", fixedControls, gm.Cheat_MoveCamD);
        foreach (string zoom in new[] { "-5", "5" })
        {
            // The same -5 and 5 steps, applied to the fixed camera handler.
            Btn("Cheat_ChangeZoomForFIxedCam " + zoom, fixedControls, () => gm.Cheat_ChangeZoomForFIxedCam(F(zoom)));
        }

        // Every target now exists, so GameManager's remaining references are set in one block.
        // gameStarter and the hidden reference point start inactive.
        gm.playerBall = ball;
        gm.playerController = pc;
        gm.swipeInputReceiver = swipeArea;
        gm.mazeBuilder = mazeBuilder;
        gm.gameStarter = new GameObject("GameStarter");
        gm.gameStarter.SetActive(false);
        gm.cam = cam;
        gm.camDummy = camRig;
        gm.camMover = camMover;
        gm.cheatBGPlate = bgPlate;
        gm.cheatFingerTracker = fingerTracker;
        gm.cheatShadowProj = shadow;
        gm.cheatHiddenPlayerRefPoint = new GameObject("HiddenPlayerRefPoint");
        gm.cheatHiddenPlayerRefPoint.SetActive(false);
        gm.endCinematic = endCinematicObject;
        gm.confettiRain = confettiRain;
        gm.confettiExplosion = confettiExplosion;
        gm.confettiExplo_Big = confettiExploBig;
        // The two fail confetti effects are root objects, outside the prefab holder.
        gm.confettiFail_L = Particles("ConfettiFailL", null);
        gm.confettiFail_R = Particles("ConfettiFailR", null);
        gm.ballRespawnParticle = new GameObject("BallRespawnParticle");
        gm.fadeManager = fade;
        gm.exitPole = new GameObject("ExitPole");
        gm.exitPoleRefPos = new GameObject("ExitPoleRefPos");
        gm.playerTrail_ForIntroAnim = Obj("IntroTrail", null, false);
        gm.particleDust = Obj("ParticleDust", null, false);
        gm.particleDust_Burst = Obj("ParticleDustBurst", null, false);

        // player and snakeHead are the same head object.
        pc.player = head;
        pc.snakeHead = head;
        pc.mazeBuilder = mazeBuilder;
        pc.camMover = camMover;
        pc.defaultPlayerY = 2;
        pc.meshMouthOpen = meshOpen;
        pc.meshMouthClosed = meshClosed;
        pc.meshMouthOoh = meshOoh;
        pc.animator = headAnimator;
        pc.trailSpeedLines = speedLines;
        pc.trailSpeedLinesColor = Color.white;
        pc.texTrailSpeed01 = blank;
        pc.texTrailSpeed02 = blank;
        pc.snakeBodyPart = bodyPart;
        // This matches the 2-radius body part colliders noted above.
        pc.minDistanceBetweenBodyParts = 3.5f;
        pc.ParSpeed = parSpeed;
        // PlayerController also holds the skin shop button's game object.
        pc.skinButton = skinButton.gameObject;

        // Playerball shares the GameManager, camera mover, settings asset and fade manager with
        // the other components, plus the head's own trail.
        ball.gameManager = gm;
        ball.playerController = pc;
        ball.camMover = camMover;
        ball.sleekSettingsObj = sleek;
        ball.fadeManager = fade;
        ball.trailRend = trail;
        ball.trailColorNormal = Color.white;
        ball.trailColorShield = Color.green;
        ball.reactionParticle1 = reaction;
        ball.particleKillEnemy = particleKillEnemy;
        ball.particleBallSmashed = new GameObject("ParticleBallSmashed");
        ball.shadowProjector = shadow;
        ball.shieldEffect = shieldEffect;
        ball.shieldEffect_Smoke = shieldSmoke;
        ball.particleSweat = particleSweat;
        ball.scoreFeedback3dText = scoreFeedback;
        ball.sound_ScorePoints = clip;
        ball.sound_DestroyObst = clip;
        // One pellet per body part.
        ball.pelletsNeededToGainBodypart = 1;

        ColorManager colors = new GameObject("ColorManager").AddComponent<ColorManager>();
        gm.colorManager = colors;
        // The renderers kept from the templates and scenery, grouped by the index in their field
        // names: 00 pellets and body, 01 path and waypoints, 02 the gradients.
        colors.refColorObj_indx00_Pellets = pelletRenderer;
        colors.refColorObj_indx00_BodyParts = bodyRenderer;
        colors.refColorObj_indx01_Path = pathRenderer;
        colors.refColorObj_indx01_Waypoints = waypointRenderer;
        colors.refColorObj_indx02_GradientUpper = gradientUpper;
        colors.refColorObj_indx02_GradientLower = gradientLower;
        // The main, settings and shop cameras, in that order.
        colors.cameras = new[] { cam, settingsCam, shopCam };
        // The first three palettes have four colors each, and the three BGSets palettes have three
        // each.
        colors.colorsPlayerAndPellets = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.4f), new Color(0.3f, 0.5f, 0.9f), new Color(0.9f, 0.8f, 0.2f) };
        colors.colorsGround = new[] { new Color(0.9f, 0.9f, 0.8f), new Color(0.8f, 0.9f, 0.9f), new Color(0.9f, 0.8f, 0.9f), new Color(0.8f, 0.8f, 0.8f) };
        colors.colorsBG = new[] { new Color(0.2f, 0.3f, 0.5f), new Color(0.4f, 0.2f, 0.3f), new Color(0.2f, 0.4f, 0.3f), new Color(0.3f, 0.3f, 0.3f) };
        colors.colorsBGSets_PlayerAndPellets = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.9f, 0.5f, 0.8f), new Color(0.9f, 0.6f, 0.2f) };
        colors.colorsBGSets_Ground = new[] { new Color(0.5f, 0.8f, 0.4f), new Color(1f, 0.9f, 0.9f), new Color(0.9f, 0.8f, 0.6f) };
        colors.colorsBGSets_BG = new[] { new Color(0.3f, 0.6f, 0.9f), new Color(0.9f, 0.7f, 0.8f), new Color(0.9f, 0.7f, 0.4f) };
        colors.playerSnakeHead = headMesh;
        colors.directionalLight = light;
        colors.dirLightPlatforms = new GameObject("DirectionalLightPlatforms");
        // Three light angles.
        colors.lightAngles = new[] { new Vector3(50, -30, 0), new Vector3(50, 30, 0), new Vector3(40, 0, 0) };
        // An empty array, not null.
        colors.refColorObj_indx00_Skins = new MeshRenderer[0];

        SettingsMenu settings = new GameObject("SettingsMenu").AddComponent<SettingsMenu>();
        settings.playerController = pc;
        settings.gameManager = gm;
        settings.settingsCam = settingsCam;
        settings.mainCanvas = mainCanvas.gameObject;
        // The settings canvas gets its Canvas here, and the menu holds that component.
        settings.settingsCanvas = settingsCanvas.gameObject.AddComponent<Canvas>();
        settings.cheatsToDisplay = gm.cheatsToDisplay;
        settings.swipeAnimParent = gm.swipeAnimParent;
        // A chained assignment: all four sprites get the shared sprite.
        settings.hapticSprite_Enabled = settings.hapticSprite_Disabled = settings.voice_Enabled = settings.void_Disabled = sprite;
        // Attaches the listener the settings button was built without.
        settingsButton.onClick.AddListener(settings.ClickOpenSettings);
        Btn("ClickCloseSettings", settingsCanvas, settings.ClickCloseSettings);
        settings.privacyButton = Btn("Click_PrivacyButton", settingsCanvas, settings.Click_PrivacyButton);
        Btn("Click_RestoreButton", settingsCanvas, settings.Click_RestoreButton);
        settings.hapticsButton = Btn("Click_HapticsButton", settingsCanvas, settings.Click_HapticsButton);
        settings.voiceButton = Btn("Click_voidButton", settingsCanvas, settings.Click_voidButton);
        // A second button named ClickCheatButton, this one calling SettingsMenu, while the cheat
        // panel's calls GameManager. Tapping by name reaches the first one on screen in FindAll
        // order.
        Btn("ClickCheatButton", settingsCanvas, settings.ClickCheatButton);

        SkinShop shop = new GameObject("SkinShop").AddComponent<SkinShop>();
        shop.playerController = pc;
        shop.gameManager = gm;
        shop.player = head;
        shop.skinShopCam = shopCam;
        shop.mainCanvas = mainCanvas.gameObject;
        shop.skinShopCanvas = shopCanvas.gameObject.AddComponent<Canvas>();
        shop.skinShopButtonRedDot = shopRedDot;
        // Attaches the listener the skin button was built without.
        skinButton.onClick.AddListener(shop.Click_OpenSkinShop);
        Btn("Click_CloseSkinShop", shopCanvas, shop.Click_CloseSkinShop);
        // A chained assignment: GameManager and the shop share one coin label.
        gm.shopCoinsUI = shop.shopCoinsUI = Label("ShopCoinsText", shopCanvas);
        shop.skinCounter = Label("SkinCounterText", shopCanvas);
        // This cast only holds because Ui creates the object with a RectTransform; an object made
        // by Obj would throw here.
        shop.skinButtonsParentPanel = (RectTransform)Ui("SkinButtons", shopCanvas).transform;
        // Clone gives the shop its own array, so replacing an entry there leaves SkinUnlocks
        // unchanged. The strings themselves are shared.
        shop.skinUnlocks = (string[])SkinUnlocks.Clone();
        shop.skinObjects = new GameObject[SkinUnlocks.Length];
        shop.skinButtons = new GameObject[SkinUnlocks.Length];
        for (int i = 0; i < SkinUnlocks.Length; i++)
        {
            // A for loop has one variable for the whole loop, so a lambda capturing i would read 6
            // (SkinUnlocks.Length) on every click. index is a fresh copy on each pass, so button 2
            // calls ClickSkinButton(2).
            int index = i;
            shop.skinObjects[i] = new GameObject("Skin" + i);
            // Each skin object is a root with its own cached material named after the skin's
            // index.
            Model(shop.skinObjects[i], "Skin" + i);
            Button b = Btn("ClickSkinButton " + i, shop.skinButtonsParentPanel, () => shop.ClickSkinButton(index));
            // Each shop button gets a model slot, a tag label, an inactive red dot and a tick, all
            // as children.
            ShopButton sb = b.gameObject.AddComponent<ShopButton>();
            sb.gameManager = gm;
            sb.slotForModel = Ui("Slot", b.transform).transform;
            sb.textNew = Label("SkinTag" + i, b.transform).gameObject;
            sb.redDot = Ui("RedDot", b.transform, false);
            sb.tickSelected = Ui("Tick", b.transform);
            shop.skinButtons[i] = b.gameObject;
        }
        // The popup starts inactive, and its buttons and texts are its children.
        shop.popupWindow = Ui("SkinPopup", shopCanvas, false);
        Transform popup = shop.popupWindow.transform;
        // The shop keeps the buy button's Image, to which the two sprites below can be applied.
        shop.buySkin_Button = Btn("ClickUnlockSkin", popup, shop.ClickUnlockSkin).GetComponent<Image>();
        Btn("ClickClosePopupButton", popup, shop.ClickClosePopupButton);
        shop.buySkin_Btn_CanUnlock = shop.buySkin_Btn_CanNotUnlock = sprite;
        shop.popup_SlotForSkin = Ui("PopupSlot", popup).transform;
        shop.popupGoalText = Label("PopupGoalText", popup);
        shop.popupPriceText = Label("PopupPriceText", popup);
        shop.popupCoinIcon = Ui("PopupCoinIcon", popup);
        shop.popupProgressParent = Ui("PopupProgress", popup);
        shop.popupProgress = Ui("PopupProgressFill", shop.popupProgressParent.transform).AddComponent<Image>();
        // Created inactive at the root.
        shop.particle_UnlockSkin = Obj("ParticleUnlockSkin", null, false);
    }
}
