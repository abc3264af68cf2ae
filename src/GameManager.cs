/*
 * Runs one play session of a maze game scene: it loads the saved profile, sets up the UI and
 * camera, and handles the game's end states. During play the session reaches three outcomes: a
 * pellet count that reaches zero ends the level, a crash leads to the game-over screen with a
 * revive offer, and restarts go through scene reloads. Most data that must outlive a scene reload
 * sits in static fields or on two tagged helper objects. The ScoreKeeper object carries score and
 * sub-level into the next Awake, and the CheatSettings object carries camera and snake options.
 * Save and Load write and read those statics as JSON in the persistent data folder. Ad and exit
 * calls go through ASCSDKInterface, and many cheat-menu handlers change the camera, time scale,
 * skins or level counter.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using HyperCasual;
using HyperCasual.Vibration;

public class GameManager : MonoBehaviour
{
    public Playerball playerBall;
    public PlayerController playerController;
    public GameObject swipeInputReceiver;
    public SleekRender.SleekRenderSettings sleekSettingsObj;
    private SettingsMenu settingMenu;
    public MazeBuilder mazeBuilder;
    public GameObject gameStarter;

    public float playerMoveSpeedDefault;
    public float swipeSpeedBoost;
    public float fovIncreaseWhenSpeedUp;
    /// <summary>
    /// Divisor for the combo gauge: AnimateComboGauge fills the gauge as pelletCombo divided by
    /// this, so 5 pellets with a value of 10 gives half fill.
    /// </summary>
    public float comboNeededForShield;
    public float shieldDuration;
    public float shieldFadeDur;
    public float enemyRespawnDuration;
    public Text levelCompletedText;
    public GameObject congratulationText_Parent;
    public Text congratulationText;
    public Text coinsUI;
    public Text shopCoinsUI;
    public Text scoreUI;
    public Text highScoreUI;
    /// <summary>
    /// Zero-based level counter that the UI shows as one higher. Awake resets it to 0 and then
    /// overwrites it from the save file.
    /// </summary>
    public static int currentLevel = 0;
    public static int coins = 0;
    public static bool hapticsDisabled;
    public static bool VoiceDisabled;

    public Text levelUI_SimpleText;
    public GameObject levelUI_progressDots;
    public Text levelUI_CurLv_Text;
    public Text levelUI_NxtLv_Text;
    public Image[] subLevel_Icons;
    public GameObject quickRestartButton;
    public GameObject endLevelRestartButton;
    public GameObject swipeAnimParent;
    public GameObject revive_NoThanks_Parent;
    public GameObject respawnCD;
    public Text respawnCDText;
    public GameObject ouchFeedback;
    /// <summary>
    /// Set to 1 in Awake and lowered by one on each Revive.
    /// </summary>
    private int continuesLeft;
    
    public static bool shieldOn;
    /// <summary>
    /// Set to 6 in Awake each time the scene loads.
    /// </summary>
    public static float reviveCD_Duration;
    public static bool gameOver;
    public static int score;
    public static int highScore;
    public static int activeColorIndex;
    public ColorManager colorManager;
    public Camera cam;
    public GameObject camDummy;
    public RectTransform[] ui_to_MoveUp_OnIpad;

    public GameObject cheatsToDisplay;
    public GameObject cheatBGPlate;
    public GameObject cheatFingerTracker;
    public GameObject cheatShadowProj;
    public GameObject cheatHiddenPlayerRefPoint;
    public GameObject cheatFixedCam_MoveControls;
    private bool hapticsSupported;

    public GameObject endGameMessagePage1;
    public GameObject endCinematic;
    public ParticleSystem confettiRain;
    public ParticleSystem confettiExplosion;
    public ParticleSystem confettiExplo_Big;
    public ParticleSystem confettiFail_L;
    public ParticleSystem confettiFail_R;
    private int currentCheckpointIndex;

    public GameObject ballRespawnParticle;

    public FadeOutManager fadeManager;
    private bool isShowingCP;

    /// <summary>
    /// One state string per skin slot. Awake fills it only while it is null, so after the first
    /// scene load it keeps its contents across reloads unless Load or Cheat_EraseProfile replaces
    /// it.
    /// </summary>
    public static string[] skinStates;
    public static int currentSkinIndex;
    private int skinMaxNumber;

    public GameObject[] ui_To_Disable_At_Start; //anything that would the wipe animation and touch input collider
    /// <summary>
    /// Set in Awake to "continue" when a ScoreKeeper object is found and to "normal" otherwise.
    /// </summary>
    public static string currentGameMode;
    private Canvas noAdsCanvas;

    //COMBO
    public static float camDefaultFov;
    public GameObject comboGaugeParent;
    public Image comboGaugeFilling;
    public static  int pelletCombo = 0;
    public static int enemyCombo = 0;
    private float shieldRemainTime;
    public CamMover camMover;
    private bool shieldIsTurningOff;

    //WOW FEEDBACK
    public GameObject wowFeedback;
    private Animator wowFeedbackAnimator;

    //SCORE KEEPER - for Continue mode
    private GameObject scoreKeeper;

    public AudioSource audiosource1;
    public AudioSource audiosource2;
    public AudioSource audiosource3;
    public AudioClip sound_BallExpl, sound_Click, sound_PassNearTail, sound_EndMap, sound_ShieldOn, sound_ShieldOff;

    private Color vignetteDefaultColor;

    //TOTAL PELLETS ON THE MAP
    private int totalPellets;

    //END PARTICLES OBJ
    public GameObject exitPole, exitPoleRefPos;

    //FOR SPECIAL INTRO ANIM
    public GameObject playerTrail_ForIntroAnim;

    //Particle FX
    public GameObject particleDust, particleDust_Burst;

    //SUBLEVEL SYSTEM
    public static int currentSubLevel;
    /// <summary>
    /// Set false in Awake, which makes RefreshLevelUI and LevelComplete take their single-level
    /// branches.
    /// </summary>
    public static bool subLevelSystem;
    /// <summary>
    /// Fixed at 3 in Awake. The sub-level icon array is checked against it, and CreateScoreKeeper
    /// wraps currentSubLevel back to 1 after it.
    /// </summary>
    public static int subLevelsPerLevel; 

    //EXPERIMENTS
    public static bool isUsingBGArt;
    public static bool usingStrongHaptics;
    public static bool noAdsBeforeLv5;
    public static bool changeColorEveryLevel;
    public static bool moreLevelPatterns;
    public static bool isUsingFixedCam;
    public static bool usingSpecialLevels;

    public GameObject tapToContinueUI;
    public GameObject revive;
    public Image settingButtonImage;
    public Image skinButonImage;
    /// <summary>
    /// Zero-padded to three digits in Start: level 7 gives "Level_007", 42 gives "Level_042", and
    /// 123 gives "Level_123".
    /// </summary>
    private string levelID;
    public GameObject bonusStageUI;
    public GameObject logo;
    public GameObject startButon;
    /// <summary>
    /// The order matters: defaults are written first so that Load can overwrite them with saved
    /// values. Values carried over from the previous scene (score and sub-level) are read next, and
    /// the per-session flags come last. The move-speed settings are pushed to the controller at the
    /// end.
    /// </summary>
    private void Awake()
    {
        Time.timeScale = 1;
        highScore = 0;

        gameOver = false;
        currentLevel = 0;
        coins = 0;
        skinMaxNumber = 100;
        currentSkinIndex = 0;
        hapticsSupported = true;
        // Load leaves the defaults above in place when there is no save file or the file cannot be
        // parsed.
        Load();
        Debug.Log("LOADED FILE - Level is: " + currentLevel);
        Debug.Log("HAPTIC DISABLED = " + hapticsDisabled);
  
        pelletCombo = 0;
        enemyCombo = 0;
       
        // Swipe input stays off until the start button turns it back on in startButtonOnClick.
        swipeInputReceiver.SetActive(false);

        //HARD-SET PERMANENT VALUES
        subLevelsPerLevel = 3;

        //INIT SKINS
        if (skinStates == null)
        {
            // Slot 0 starts available and every other slot of the 100 starts locked.
            skinStates = new string[skinMaxNumber];
            skinStates[0] = "available";
            for (int i = 1; i < skinMaxNumber; i++)
            {
                skinStates[i] = "locked";
            }
        }

        //SCORE KEEPER and Sub_Level Interpretation
        scoreKeeper = GameObject.FindGameObjectWithTag("ScoreKeeper");
        if (scoreKeeper != null)
        {
            //Secret Score Keeper is found. => assume that we are in continue mode & just restarted
            currentGameMode = "continue";
            // The score and sub-level passed from the previous level are read back here, so the
            // counters continue instead of starting over.
            currentSubLevel = scoreKeeper.GetComponent<ScoreKeeper>().GetSublevel();
            score = scoreKeeper.GetComponent<ScoreKeeper>().GetScore();
            Debug.Log("TALDALIN - Current SubLevel = " + currentSubLevel);
        }
        else
        {
            //Scrore keeper doesnt exist => assume that we are starting a new level manually
            currentGameMode = "normal";
            currentSubLevel = 1;
            Debug.Log("TALDALIN - No Score Keeper object found - Current SubLevel = " + currentSubLevel);
            score = 0;
        }

        GameObject cheatSettings = GameObject.FindGameObjectWithTag("CheatSettings");
        if (cheatSettings != null)
        {
            CheatSettings cs = cheatSettings.GetComponent<CheatSettings>();
            camMover.SetCamPos(cs.GetCamPos());
            camMover.SetCamParentRot(cs.GetCamAxisRot());
            camMover.SetDefaultFov(cs.GetDefaultFov());
            playerController.SetSnakeColorType(cs.GetSnakeType());
            bool mustHideTopUI = cs.GetMustHideTopUI();
            // The stored flag records whether the score text was showing when CreateCheatSettings
            // ran, and it is passed in as the visibility of the top UI.
            Cheat_HideTopUI(mustHideTopUI);
        }

        if (!hapticsDisabled && !hapticsSupported)
        {
            hapticsDisabled = true;
            Debug.Log("TALDALIN >> Haptics not supported >> setting to DISABLED = " + hapticsDisabled);
        }

        activeColorIndex = 0;
        reviveCD_Duration = 6;
        currentCheckpointIndex = 0;
        levelCompletedText.text = string.Empty;
        endLevelRestartButton.SetActive(false);
        coinsUI.text = coins + string.Empty;
        continuesLeft = 1;
        wowFeedbackAnimator = wowFeedback.GetComponent<Animator>();
        shieldOn = false;
        playerBall.SetTailBonusEnabled(true);
        noAdsBeforeLv5 = true;
        changeColorEveryLevel = true;
        usingSpecialLevels = false;
        isUsingFixedCam = false;
        usingStrongHaptics = false;
        moreLevelPatterns = false;
        subLevelSystem = false;
        isUsingBGArt = false;
        colorManager.SetWaypointsColorMultiplier(0.75f);

        // RefreshLevelUI indexes subLevel_Icons up to subLevelsPerLevel - 1, so an array shorter
        // than 3 would fail there.
        if (subLevel_Icons.Length != subLevelsPerLevel)
        {
            Debug.LogError("ATTENTION - the number of sprites for sub levels doesnt match the number of sub levels");
        }

        playerController.SetMoveSpeed(playerMoveSpeedDefault);
        playerController.SetSwipeSpeedBoost(swipeSpeedBoost);
    }

    /// <summary>
    /// Runs after every Awake, so Load has already set currentLevel and highScore when the level id
    /// and high-score label are built here.
    /// </summary>
    private void Start()
    {
        if (currentLevel < 10)
        {
            levelID = "Level_00" + currentLevel;
        }
        else if (currentLevel < 100)
        {
            levelID = "Level_0" + currentLevel;
        }
        else
        {
            levelID = "Level_" + currentLevel;
        }

        if (MazeBuilder.isBonusStage)
        {
            bonusStageUI.SetActive(true);

        }
        // This field of view is the reference that BoostMode toggles against.
        camDefaultFov = cam.fieldOfView;

        //Hide high score ui if under 100 points
        if (highScore > 100)
        {
            highScoreUI.gameObject.SetActive(true);
            highScoreUI.text = highScore + string.Empty;
        }
        else
        {
            highScoreUI.gameObject.SetActive(false);
        }


        Vector3 startPos = mazeBuilder.GetPlayerSpawnPosition();
        gameStarter.transform.position = startPos;
        gameStarter.SetActive(true);
        scoreUI.text = score + string.Empty;
        congratulationText_Parent.SetActive(false);
        congratulationText.text = string.Empty;
        RefreshLevelUI();
        isShowingCP = true;

        GameObject fetchTag = GameObject.FindWithTag("NoAdsCanvas");
        // When no tagged canvas exists, an empty one is created so that StartGame can still
        // disable noAdsCanvas.
        if (fetchTag == null)
        {
            fetchTag = new GameObject();
            fetchTag.AddComponent<Canvas>();
        }
        noAdsCanvas = fetchTag.GetComponent<Canvas>();
       
        // Only the vignette's default colour is kept here, at full alpha. The vignette itself
        // starts disabled.
        sleekSettingsObj.vignetteBeginRadius = 1;
        sleekSettingsObj.vignetteEnabled = false;
        vignetteDefaultColor = sleekSettingsObj.vignetteColor;
        vignetteDefaultColor.a = 1f;

        playerBall.gameObject.SetActive(true);

        // The intro runs in two steps: the player trail appears after 0.05 s and the rest after
        // the full delay.
        StartCoroutine(DelayedStart(0.3f));
      
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the gauge follows pelletCombo without any explicit refresh call.
        AnimateComboGauge();

        // Keyboard shortcuts: P toggles pause, S toggles slow motion, and C logs the current time
        // scale.
        if (Input.GetKeyDown(KeyCode.P)) { PauseGame(); }
        if (Input.GetKeyDown(KeyCode.S)) { SlomoGame(); Debug.Log("SLOMO!"); }
        if (Input.GetKeyDown(KeyCode.C)) { CheckSlomo(); }


      
        // Releasing Escape hands the exit over to ASCSDKInterface.
        if (Input.GetKeyUp(KeyCode.Escape))//返回键吧
        {
            if (ASCSDKInterface.Instance.IsSupportExit())
            {
                ASCSDKInterface.Instance.SDKExit();
            }
            else
            {
                ASCSDKInterface.Instance.SDKExit();
            }
        }


    }

    public IEnumerator DelayedStart(float delay)
    {
        // With delay 0.3 the second wait is 0.25 s, so the whole sequence takes 0.3 s in scaled
        // time.
        yield return new WaitForSeconds(0.05f);
        playerTrail_ForIntroAnim.SetActive(true);
        yield return new WaitForSeconds(delay-0.05f);
        // Input stays disabled here as well; only startButtonOnClick enables it.
        swipeInputReceiver.SetActive(false);
        swipeAnimParent.SetActive(true);
        playerBall.gameObject.GetComponent<SphereCollider>().enabled = true;
        particleDust.SetActive(true);
        particleDust_Burst.SetActive(true);
        SettingsObject<VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.ImpactHeavy);
    }

    public void SetTotalPellets(int number)
    {
        totalPellets = number;
    }

    public int GetTotalPellets()
    {
        return totalPellets;
    }

    /// <summary>
    /// The level ends as soon as the count is at or below zero, for example on the third call after
    /// SetTotalPellets(3).
    /// </summary>
    public void DecrementTotalPellets()
    {
        totalPellets--;
        if (totalPellets <= 0)
        { LevelComplete(); }
    }

    /// <summary>
    /// Starts the logo animation and enables swipe input, which until now had been kept off by
    /// Awake and DelayedStart.
    /// </summary>
    public void startButtonOnClick()
    {
        logo.GetComponent<Animator>().enabled = true;
        startButon.SetActive(false);
        swipeInputReceiver.SetActive(true);
        SettingsObject<VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.ImpactMedium);
    }
    /// <summary>
    /// highScore follows the score upward in memory only; it reaches disk on the next Save.
    /// </summary>
    public void UpdateScore(int extraPoints)
    {

        score += extraPoints;
        scoreUI.text = score + string.Empty;
        StartCoroutine(BumpScore());

        if (score > highScore)
        {
            highScore = score;
        }
    }

    public void AnimateComboGauge()
    {
        // pelletCombo is an int but the divisor is a float, so the division yields a fraction
        // rather than being truncated.
        float fillValue = pelletCombo / comboNeededForShield;
        comboGaugeFilling.fillAmount = fillValue;
    }

    /// <summary>
    /// Called once play begins. It hides the start-screen UI and the no-ads canvas and refreshes
    /// the score label through UpdateScore(0). It then removes the ScoreKeeper object so that a
    /// later manual restart begins in "normal" mode.
    /// </summary>
    public void StartGame()
    {
        //HIDE MANY UI PARTS
        foreach (GameObject goeToDisable in ui_To_Disable_At_Start)
        {
            goeToDisable.SetActive(false);
        }
        noAdsCanvas.enabled = false;
        UpdateScore(0);
        playerBall.EnableTrail();
        Debug.Log("GAME MANAGER >> Start Game!");
        HideCP();

        if (scoreKeeper != null)
        {
            Destroy(scoreKeeper);  //delete ScoreKeeper since the game has restarted
        }
     
    }
    public void HideCP()
    {
        isShowingCP = false;
    }

    /// <summary>
    /// With currentLevel 4 and currentSubLevel 2, the dots show 5 and 6, icons 0 and 1 are white
    /// and icon 2 is grey. Without the sub-level system only the simple text is shown, again one
    /// above the stored level.
    /// </summary>
    public void RefreshLevelUI()
    {
        if (subLevelSystem)
        {
            levelUI_SimpleText.gameObject.SetActive(false);
            levelUI_progressDots.SetActive(true);

            levelUI_CurLv_Text.text = (currentLevel + 1 + string.Empty);
            levelUI_NxtLv_Text.text = (currentLevel + 2 + string.Empty);
            for (int i = 1; i <= subLevelsPerLevel; i++)
            {
                if (i <= currentSubLevel)
                {
                    subLevel_Icons[i - 1].color = Color.white;
                }
                else
                {
                    subLevel_Icons[i - 1].color = Color.grey;
                }
            }
        }
        else
        {
            levelUI_SimpleText.gameObject.SetActive(true);
            levelUI_SimpleText.text = "关卡" + (currentLevel + 1);
            levelUI_progressDots.SetActive(false);
        }
        
    }
    public void BoostMode()
    {
        float fov= cam.fieldOfView;
        // Toggles between the default and 1.5 times the default, for example 60 to 90 and back to
        // 60. Any other value resets to the default.
        if (fov == camDefaultFov) { fov *= 1.5f; } else { fov = camDefaultFov; }
        cam.fieldOfView = fov;
    }
    public void PauseGame()
    {
        // Toggles between a stopped clock and normal speed.
        if (Time.timeScale > 0) { Time.timeScale = 0; }
        else { Time.timeScale = 1; }
    }
    public void SlomoGame()
    {
        // From normal speed it switches to 0.1. From any speed at or below 0.95, including a
        // paused 0, it goes back to 1.
        if (Time.timeScale > .95f) { Time.timeScale = 0.1f; }
        else { Time.timeScale = 1; }
    }

    public void CheckSlomo()
    {
        Debug.Log("SLOMO CHECK - Time.timeScale = " + Time.timeScale);
    }
    /// <summary>
    /// Clamps to the range 0 to 180 seconds and then floors: 59.7 gives 59, 200 gives 180 and -3
    /// gives 0.
    /// </summary>
    public float ConvertTimerForSave(float valueInSeconds)
    {
        return Mathf.FloorToInt(Mathf.Clamp(valueInSeconds, 0, 180));
    }

    public void UnlockBG(int bgToUnlock)
    {
       
    }
    /// <summary>
    /// Removes the object tagged "Revisit" if there is one, then reloads scene 0.
    /// </summary>
    public void Click_QuitRevisitButton()
    {
        GameObject bonusStageRevisit = GameObject.FindGameObjectWithTag("Revisit");
        if (bonusStageRevisit != null)
        {
            Destroy(bonusStageRevisit);
        }
        Restart();
    }
    /// <summary>
    /// Resets the combo counter and sets the player back to the default move speed.
    /// </summary>
    public void SpeedUp()
    {
        Debug.Log("DOING SPEED UP - " + Time.time);
        pelletCombo = 0;
     

        playerController.SetMoveSpeed(playerMoveSpeedDefault);
    }
    /// <summary>
    /// Triggers a short slow-motion dip together with a sound on the second audio source.
    /// </summary>
    public void PassNearTail()
    {
        Debug.Log("PASS NEAR TAIL - " + Time.time);
        StartCoroutine(SlomoEffect(0.7f, 1.1f));
        PlaySoundFromSource2(sound_PassNearTail, 1.0f);
    }
    /// <summary>
    /// progress runs 0, 0.15 … 0.9, so the label shrinks from 1.35 scale toward 1.0 over seven
    /// frames.
    /// </summary>
    IEnumerator BumpScore()
    {
        RectTransform rt = scoreUI.GetComponent<RectTransform>();
        float startScale = 1.35f;
        float progress = 0;
        float step = 0.15f;
        while (progress < 1)
        {
            float grow = Mathf.Lerp(startScale, 1.0f, progress);
            rt.localScale = grow * Vector3.one;
            progress += step;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Both coin labels are refreshed together so the shop and the in-game counter agree. The coins
    /// are saved only on the next Save.
    /// </summary>
    public void IncreaseCoins(int amount)
    {

        coins += amount;
        shopCoinsUI.text = coins + "";
        coinsUI.text = coins + "";
        PlaySoundFromSource3(sound_PassNearTail, 1f);
    }

    public void PassCheckpoint()
    {
        currentCheckpointIndex++;
        
    }

    /// <summary>
    /// Each source plays one clip at a time. A new call replaces the clip on that source and
    /// restarts playback, so sounds meant to overlap use different sources.
    /// </summary>
    public void PlaySoundFromSource1(AudioClip clip, float pitch)
    {
        audiosource1.clip = clip;
        audiosource1.pitch = pitch;
        audiosource1.Play();
    }
    public void PlaySoundFromSource2(AudioClip clip, float pitch)
    {
        audiosource2.clip = clip;
        audiosource2.pitch = pitch;
        audiosource2.Play();
    }
    public void PlaySoundFromSource3(AudioClip clip, float pitch)
    {
        audiosource3.clip = clip;
        audiosource3.pitch = pitch;
        audiosource3.Play();
    }

    /// <summary>
    /// Stops the snake and its collisions before the game-over UI appears, and may show an
    /// interstitial ad when the SDK allows one. Progress is saved right away.
    /// </summary>
    public void GameOver()
    {
        quickRestartButton.SetActive(false);
        PlaySoundFromSource3(sound_BallExpl, 1.0f);
        playerController.OpenMouth();
        playerController.SetIsMoving(false);
        playerController.ToggleCollision(false);
        swipeInputReceiver.SetActive(false);
        if (ASCSDKInterface.Instance.GetIntersFlag())
        {
            ASCSDKInterface.Instance.ShowInters();
        }

        // The coroutine is started by name so that the No Thanks and revive handlers can stop it
        // with StopCoroutine("RealGameOver").
        StartCoroutine("RealGameOver", 0f);
        Save();
    }

    /// <summary>
    /// Declining the revive stops the pending game-over coroutine, hides the offer and the message,
    /// and goes to the restart path.
    /// </summary>
    public void ClickNoThanks()
    {
        Debug.Log(Time.time + " - TALDALIN >>  ADS >> Clicked No Thanks Button");
        StopCoroutine("RealGameOver");

        revive_NoThanks_Parent.SetActive(false);
        ouchFeedback.SetActive(false);
        StartCoroutine(FadeToBlack());
    }

    /// <summary>
    /// Shows a random message and the fail confetti at once, then shows the continue and revive
    /// buttons after the delay. GameOver passes a delay of 0.
    /// </summary>
    public IEnumerator RealGameOver(float delay)
    {
        string ouchText = GenerateRandomOuchText();
        ouchFeedback.GetComponent<Text>().text = ouchText;
        ouchFeedback.SetActive(true);
        confettiFail_L.Play();
        confettiFail_R.Play();
        yield return new WaitForSeconds(delay);
        tapToContinueUI.SetActive(true);
        revive.SetActive(true);
     
    }
    public void TapToContinue()
    {
        StartCoroutine(FadeToBlack());
      
    }

    /// <summary>
    /// Hides the offer and the message and stops the game-over coroutine. Reviving itself happens
    /// through the rewarded-video callback.
    /// </summary>
    public void ClickReviveButton()
    {
        Debug.Log(Time.time + " - TALDALIN >>  ADS >> Clicked Revive Button - Trying to show rewarded video");
        revive_NoThanks_Parent.SetActive(false);
        StopCoroutine("RealGameOver");
        ouchFeedback.SetActive(false);
       

    }

    /// <summary>
    /// Completion leads to Revive, and anything else leads to the fade-and-restart path.
    /// </summary>
    public void DecideToReviveOrNot(bool completed)
    {
        
        Debug.Log("TALDALIN >> ADS >>Rewarded video callback >> Rewarded Video was completed = " + completed);

        Debug.Log("TALDALIN >> Temporary hack - enforcing Revive no matter what");

        if (completed)
        {
            Debug.Log("CALLBACK >> Rewarded Video was indeed completed => " + completed);
            Revive();
        }
        else
        {
            Debug.Log("CALLBACK >> Rewarded Video was NOT completed => " + completed);
           
            StartCoroutine(FadeToBlack());
        }
    }
    /// <summary>
    /// The video is shown only if the SDK reports one is ready, and only then are the revive and
    /// continue buttons hidden. Init runs and the callback is set in both cases.
    /// </summary>
    public void reviveOnclick()
    {
        if (ASCSDKInterface.Instance.GetVideoFlag())
        {
            ASCSDKInterface.Instance.ShowVideo();
            revive.SetActive(false);
            tapToContinueUI.SetActive(false);
        }
        ASCSDKInterface.Instance.Init();
        // Setting the callback with = replaces any earlier handler. A finished video revives the
        // player, and any other status shows the continue prompt again.
        ASCSDKInterface.Instance.OnVideoCallBack = status =>
        {
            if (status == CallBackStatus.VidoeShowFinish)
            {
                Revive();
            }
            else
            {
                tapToContinueUI.SetActive(true);
            }
        };
        StopCoroutine("RealGameOver");
        StartCoroutine(hideOuch());
    }
    /// <summary>
    /// Hides the game-over message 1.5 s later in scaled time.
    /// </summary>
    IEnumerator hideOuch()
    {
        yield return new WaitForSeconds(1.5f);
        ouchFeedback.SetActive(false);
    }

    /// <summary>
    /// Undoes GameOver's changes: it restores normal time, turns collisions, mouth, input and the
    /// quick-restart button back on, and returns the snake to its stored earlier state through the
    /// controller.
    /// </summary>
    public void Revive()//复活
    {
        Time.timeScale = 1;
        Debug.Log(Time.time + " TALDALIN >> Reviving Player");
        confettiFail_L.gameObject.SetActive(false);
        confettiFail_R.gameObject.SetActive(false);
        fadeManager.enabled = false;
        camDummy.GetComponent<CamMover>().enabled = true;
        playerBall.gameObject.SetActive(true);
        playerController.ToggleCollision(true);
        playerController.RestoreSnakeAtPreviousState();
      
        playerController.CloseMouth();
        swipeInputReceiver.SetActive(true);
        quickRestartButton.SetActive(true);
        continuesLeft--;
    }

    /// <summary>
    /// Shows "REWINDED!", then "GO!" after one delay and clears the label after a second, so the
    /// countdown lasts twice the delay.
    /// </summary>
    public IEnumerator RespawnCountdown(float delay)
    {
        respawnCD.SetActive(true);
        respawnCDText.text = "REWINDED!";
        yield return new WaitForSeconds(delay);
        respawnCDText.text = "GO!";
        ballRespawnParticle.SetActive(false);
        yield return new WaitForSeconds(delay);
        respawnCDText.text = string.Empty;
        respawnCD.SetActive(false);
    }

    /// <summary>
    /// Every path out of a finished or failed run ends here: it reloads scene 0 through Restart and
    /// turns the fade manager on if it was off.
    /// </summary>
    public IEnumerator FadeToBlack()
    {
        Restart();

        Debug.Log("ceshi");
        if (!fadeManager.enabled)
        {
            Debug.Log("ceshi1");
            fadeManager.enabled = true;
        }
           
        yield return new WaitForSeconds(0.5f);
        // After half a second, and only while noAdsBeforeLv5 is set and the level is below 5,
        // Restart is called a second time.
        if (noAdsBeforeLv5 && currentLevel < 5)
        {
            Restart();
        }

    }

    public void Restart()
    {
        Debug.Log("TALDALIN >> Restart");
        // Reloads scene 0 by build index. Statics survive the reload, while scene objects such as
        // this manager are rebuilt through Awake and Start.
        SceneManager.LoadScene(0);
     
    }

    /// <summary>
    /// Passes both strings straight to the SDK's OppoElectFlag call.
    /// </summary>
    public void HuTui(string str1, string str2)
    {
        ASCSDKInterface.Instance.OppoElectFlag(str1, str2);
        
    }

    /// <summary>
    /// Freezes play and input, may show an interstitial, then builds the end message. Before the
    /// celebration starts it saves progress and creates the ScoreKeeper for the next scene.
    /// </summary>
    public void LevelComplete()
    {
        Debug.Log(Time.time + " - TALDALIN >> GAME MANAGER >> LEVEL COMPLETE");

        playerController.SetIsMoving(false);
        swipeInputReceiver.SetActive(false);
        playerController.CloseMouth();
        levelUI_SimpleText.gameObject.SetActive(false);
        quickRestartButton.SetActive(false);

        if (ASCSDKInterface.Instance.GetIntersFlag())
        {
            ASCSDKInterface.Instance.ShowInters();
        }

        SettingsObject<VibrationManager>.Instance.Vibrate(HyperCasual.Vibration.VibrationManager.VibrationType.NotificationSuccess);

        string endSequenceText = string.Empty;
        bool bigConfetti = false;
        if (subLevelSystem)
        {
            // A level advances only on its last sub-level (3 of 3) with big confetti. Earlier
            // sub-levels show the short clear message.
            if (currentSubLevel == subLevelsPerLevel)
            {
                currentLevel++;
                endSequenceText = "关卡" + currentLevel + " 完成!";
                bigConfetti = true;
            }
            else
            {
                endSequenceText = "清除!";
                bigConfetti = false;
            }
        }
        else
        {
          
            // currentLevel is raised before the message is built, so finishing stored level 0
            // shows 1, which matches the one-based display.
            currentLevel++;
            endSequenceText = "关卡 " + currentLevel + " 完成!";
            // This branch sets false either way, so it always passes the small confetti.
            if (currentLevel >9)
            {
                bigConfetti = false;
            }
        }
      
        // Save must run after the increment above so that the new level is written.
        // CreateScoreKeeper then carries the score and the next sub-level into the reload.
        Save();
        CreateScoreKeeper();
        StartCoroutine(SimpleEndSequence(endSequenceText, bigConfetti));
       
        Debug.Log("LEVEL COMPLETE - Current Level = " + currentLevel);
    }

    

    /// <summary>
    /// Plays the explosion confetti under the player, then lowers the exit pole from 100 units
    /// above its reference point at 1.5 units per frame, which takes 67 frames. Only then do the
    /// confetti rain, the message and the end animation start, and the continue prompt appears one
    /// second later.
    /// </summary>
    public IEnumerator SimpleEndSequence(string message, bool bigConfetti)
    {
        float poleDescentSpeed = 1.5f;
        float secondDelay = 1f;
        Vector3 spawnPos = playerBall.transform.position + new Vector3(0, -5f, 0);
        Quaternion quat = confettiExplosion.transform.rotation;
        ParticleSystem currentConfettiExplo;

        if (bigConfetti)
        {
            currentConfettiExplo = Instantiate(confettiExplo_Big, spawnPos, quat);
        }
        else
        {
            currentConfettiExplo = Instantiate(confettiExplosion, spawnPos, quat);
        }
        currentConfettiExplo.Play();
        PlaySoundFromSource3(sound_EndMap, 1f);

        exitPole.transform.position = exitPoleRefPos.transform.position + new Vector3(0, 100f, 0);

        // MoveTowards lands exactly on the target once the distance is within one step, so this
        // exact comparison ends the loop.
        while (exitPole.transform.position != exitPoleRefPos.transform.position)
        {
            exitPole.transform.position = Vector3.MoveTowards(exitPole.transform.position, exitPoleRefPos.transform.position, poleDescentSpeed);
            yield return new WaitForEndOfFrame();
        }

        Vector3 spawnPos0 = playerBall.transform.position + new Vector3(0, 150f, 0);
        Quaternion quat0 = confettiRain.transform.rotation;
        ParticleSystem currentConfettiRain = Instantiate(confettiRain, spawnPos0, quat0);
        currentConfettiRain.Play();
        // The rain is spawned 150 units above the player. ConfettiMoveUp is switched on only on
        // this copy.
        currentConfettiRain.gameObject.GetComponent<ConfettiMoveUp>().enabled = true;

        levelCompletedText.text = message;
        endCinematic.SetActive(true);
        playerController.StartCoroutine(playerController.PlayEndMapAnimation());
        yield return new WaitForSeconds(secondDelay);

        tapToContinueUI.SetActive(true);
    }

    string GenerateRandomOuchText()
    {
        // The range of messages grows with progress: level 0 gives a maximum of 1, so only case 0
        // is drawn. Level 25 gives ceil(2.5) + 1 = 4, so cases 0 to 3 are drawn. From level 100 up
        // the clamp holds the maximum at 11, so cases 0 to 10 are drawn, because Random.Range with
        // ints excludes the upper bound.
        int maxRandomValue = Mathf.CeilToInt(currentLevel * 0.1f) + 1;
        maxRandomValue = Mathf.Clamp(maxRandomValue, 0, 11);
        int rand = Random.Range(0, maxRandomValue);

        switch (rand)
        {
            case 0: return "哎呀差一点，加油！!";  //Almost there! 
            case 1: return "继续加油!"; //Keep going! don't give up!
            case 2: return "在尝试一次!"; //Try again! you got this!
            case 3: return "大口大口吃！";
            case 4: return "吃掉这个!";
            case 5: return "真美味！";
            case 6: return "美味的佳肴！";
            case 7: return "这是扭曲的";
            case 8: return "好吃又耐嚼";  //and chewy               
            case 9: return "它是粘性的吗?"; //It's stickyyyy
            case 10: return "大口大口的吃";
            default: return "不不!";
        }
    }

    /// <summary>
    /// Replaces any existing ScoreKeeper with a fresh one that holds the current score and the next
    /// sub-level. The next Awake reads it to continue the run.
    /// </summary>
    public void CreateScoreKeeper()
    {
        GameObject scoreKeeperToDestroy = GameObject.FindGameObjectWithTag("ScoreKeeper");

        if (scoreKeeperToDestroy != null)
        {
            Destroy(scoreKeeperToDestroy);
        }

        GameObject scoreKeeper = new GameObject();
        scoreKeeper.AddComponent(System.Type.GetType("ScoreKeeper"));
        scoreKeeper.gameObject.tag = "ScoreKeeper";
        scoreKeeper.GetComponent<ScoreKeeper>().SetScore(score);

        // The sub-level cycles 1, 2, 3, 1 with three sub-levels per level.
        if (currentSubLevel < subLevelsPerLevel)
        {
            currentSubLevel++;
        }
        else
        {
            currentSubLevel = 1;
        }
        scoreKeeper.GetComponent<ScoreKeeper>().SetSublevel(currentSubLevel);
        Debug.Log("SCORE KEEPER object created - Score = " + score + " -- SubLevel = " + currentSubLevel);
        
    }

    /// <summary>
    /// Replaces any existing CheatSettings object with one that records the camera position,
    /// rotation, field of view, snake colour type and whether the score text is visible. Awake
    /// reads these back on the next scene load.
    /// </summary>
    public void CreateCheatSettings()
    {
        GameObject cheatObjToDestroy = GameObject.FindGameObjectWithTag("CheatSettings");

        if (cheatObjToDestroy != null)
        {
            Destroy(cheatObjToDestroy);
        }

        GameObject cheatObj = new GameObject();
        cheatObj.AddComponent(System.Type.GetType("CheatSettings"));
        cheatObj.tag = "CheatSettings";
        cheatObj.GetComponent<CheatSettings>().SetCamPos(camMover.GetCamPos());
        cheatObj.GetComponent<CheatSettings>().SetCamAxisRot(camMover.GetCamParentRot());
        cheatObj.GetComponent<CheatSettings>().SetDefaultFov(camMover.GetDefaultFov());
        cheatObj.GetComponent<CheatSettings>().SetSnakeType(playerController.GetSnakeColorType());
        cheatObj.GetComponent<CheatSettings>().SetMustHideTopUI(scoreUI.isActiveAndEnabled);
        Debug.Log("CHEAT SETTING object created - SNAKE TYPE = " + playerController.GetSnakeColorType());

    }
    public void QuickRestart()
    {
        StartCoroutine(FadeToBlack());
    }
    /// <summary>
    /// Writes the static profile values as JSON text to playerInfo.dat in the persistent data
    /// folder, replacing the whole file each time.
    /// </summary>
    public void Save()
    {
        PlayerData data = new PlayerData();
        data.savedCurrentLevel = currentLevel;
        data.savedCoins = coins;
        data.savedSkinStates = skinStates;
        data.savedCurrentSkinIndex = currentSkinIndex;
        data.savedHighScore = highScore;
        data.savedHapticsDisabled = hapticsDisabled;
        data.savedVoiceDisabled = VoiceDisabled;

        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
        Debug.Log("Player Data Saved");
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            PlayerData data = null;
            try
            {
                // JsonUtility rejects malformed text with an ArgumentException. The catch turns
                // that into null, so a damaged file keeps the Awake defaults instead of stopping
                // Awake.
                data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat"));
            }
            catch (System.ArgumentException)
            {
                data = null;
            }

            if (data != null)
            {
                currentLevel = data.savedCurrentLevel;
                coins = data.savedCoins;
                skinStates = data.savedSkinStates;
                currentSkinIndex = data.savedCurrentSkinIndex;
                highScore = data.savedHighScore;
                hapticsDisabled = data.savedHapticsDisabled;
                VoiceDisabled = data.savedVoiceDisabled;
            }

        }
    }

    public void Cheat_EraseProfile()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            File.Delete(Application.persistentDataPath + "/playerInfo.dat");
            Debug.Log("SAVE FILE WAS DELETED");
            // The saved values that Awake gives no default go back to a new profile's.
            skinStates = null;
            hapticsDisabled = false;
            VoiceDisabled = false;
            // Unlike Restart, this loads scene 1.
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// JsonUtility matches JSON keys to these field names, so renaming a field stops old save files
    /// from filling it.
    /// </summary>
    [System.Serializable]
    class PlayerData
    {
        public int savedCurrentLevel;
        public int savedHighScore;
        public int savedCoins;
        public string[] savedSkinStates;
        public int savedCurrentSkinIndex;
        public bool savedHapticsDisabled;
        public bool savedVoiceDisabled;
    }

    /// <summary>
    /// Completes the current level after the given delay.
    /// </summary>
    public IEnumerator AutoTestAllMaps(float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log("TESTING ALL MAPS >> Map: " + currentLevel);
        LevelComplete();
    }

    public void ClickCheatButton()
    {
    }

    public void ClickCloseCheatMenu()
    {
        cheatsToDisplay.SetActive(false);
    }

    public void ClickCheat_ABTestDebug()
    {
    }

    /// <summary>
    /// The result is held within 0 to 1000, so 998 plus 5 gives 1000. The three labels are updated
    /// directly rather than through RefreshLevelUI.
    /// </summary>
    public void CheatUnlockLevel(int lvIncrement)
    {
        currentLevel += lvIncrement;
        currentLevel = Mathf.Clamp(currentLevel, 0, 1000);

        levelUI_SimpleText.text = "LEVEL " + (currentLevel + 1);
        levelUI_CurLv_Text.text = (currentLevel + 1) + string.Empty;
        levelUI_NxtLv_Text.text = (currentLevel + 2) + string.Empty;
    }

    public void CheatClearCurrentLevel()
    {
        cheatsToDisplay.SetActive(false);
        LevelComplete();
    }

    public void Cheat_SetSnakeColorType(string type)
    {
        playerController.SetSnakeColorType(type);
    }
    /// <summary>
    /// Saves the changed level counter and loads scene 1.
    /// </summary>
    public void CheatConfirmLevel()
    {
        Save();
        SceneManager.LoadScene(1);
    }

    public void ClickCheat_ToggleBG()
    {
        bool state = cheatBGPlate.activeSelf;
        state = !state;
        cheatBGPlate.SetActive(state);
    }

    public void ClickCheat_ToggleFingerTracker()
    {
        bool state = cheatFingerTracker.activeSelf;
        state = !state;
        cheatFingerTracker.SetActive(state);
    }
    /// <summary>
    /// The mesh and trail toggle together, based on the mesh's previous state. The shadow projector
    /// is shown while the player is visible and the reference point while it is hidden. Hiding asks
    /// the ball to keep its trail hidden for 1000 s, and showing it again passes 2 s.
    /// </summary>
    public void ClickCheat_HidePlayerCharacter()
    {
        MeshRenderer mr_playerBall = playerBall.gameObject.GetComponentInChildren<MeshRenderer>();
        TrailRenderer tr_playerBall = playerBall.gameObject.GetComponentInChildren<TrailRenderer>();
        bool state = mr_playerBall.enabled;
        mr_playerBall.enabled = tr_playerBall.enabled = state = !state;
        cheatShadowProj.SetActive(state);
        cheatHiddenPlayerRefPoint.SetActive(!state);

        if (mr_playerBall.enabled) { playerBall.HideTrailForCheatHidePlayer(2f); }
        else { playerBall.HideTrailForCheatHidePlayer(1000f); }
    }

    /// <summary>
    /// Following the player on X and the fixed camera exclude each other, so turning one on here
    /// turns the fixed camera off.
    /// </summary>
    public void Cheat_CamFollowPlayer()
    {
        bool state = camMover.GetFollowPlayerOnX();
        state = !state;
        camMover.SetFollowPlayerOnX(state);

        if (camMover.GetFixedCam())
        {
            camMover.SetFixedCam(false);
        }


    }
    /// <summary>
    /// The manual move buttons are shown only while the fixed camera is on, and turning it on
    /// switches off following the player on X.
    /// </summary>
    public void Cheat_CamFixed()
    {
        bool state = camMover.GetFixedCam();
        state = !state;
        camMover.SetFixedCam(state);
        cheatFixedCam_MoveControls.SetActive(state);

        if (camMover.GetFollowPlayerOnX())
        {
            camMover.SetFollowPlayerOnX(false);
        }
    }

    public void Cheat_MoveCamL()
    {
        camMover.MoveCamManually(Vector3.left);
    }
    public void Cheat_MoveCamR()
    {
        camMover.MoveCamManually(Vector3.right);
    }
    public void Cheat_MoveCamU()
    {
        camMover.MoveCamManually(Vector3.forward);
    }
    public void Cheat_MoveCamD()
    {
        camMover.MoveCamManually(Vector3.back);
    }

    public void Cheat_ChangeZoomForFIxedCam(float value)
    {
        camMover.Cheat_ChangeCurrentFov(value);
    }

    /// <summary>
    /// Changes the default field of view only for a perspective camera; an orthographic camera is
    /// left unchanged.
    /// </summary>
    public void CheatChangeZoom(float value)
    {
        if (cam.orthographic == false)
        {
            camMover.Cheat_ChangeDefaultFov(value);
        }
    }

    /// <summary>
    /// The level text, progress dots, score and coin labels follow status. The high-score label is
    /// always switched on, and the settings and skin button images are always hidden.
    /// </summary>
    public void Cheat_HideTopUI(bool status)
    {
        levelUI_SimpleText.gameObject.SetActive(status);
        levelUI_progressDots.SetActive(status);
        scoreUI.gameObject.SetActive(status);
        highScoreUI.gameObject.SetActive(true);
        settingButtonImage.enabled = false;
        skinButonImage.enabled = false;
        coinsUI.gameObject.SetActive(status);
        status = !status;

    }

    /// <summary>
    /// Index 0 is left alone because it starts available. The array needs at least 100 entries,
    /// since the loop runs to the fixed skin count rather than the array length.
    /// </summary>
    public void Cheat_UnlockAllSkins()
    {
        for (int i = 1; i < skinMaxNumber; i++)
        {
            skinStates[i] = "available";
        }
        Save();
       SceneManager.LoadScene(1);
    }

    /// <summary>
    /// A step is applied only if the result stays at or above zero: from 0.3, a step of -0.5 is
    /// ignored.
    /// </summary>
    public void Cheat_SlowMotion(float value)
    {
        if (Time.timeScale + value >= 0)
        {
            Time.timeScale += value;
        }

    }
    public void Cheat_SlowMotion_Reset()
    {
        Time.timeScale = 1;
    }

    public void Cheat_RelockAllSkins()
    {
        for (int i = 1; i < skinMaxNumber; i++)
        {
            skinStates[i] = "locked";
        }
        Save();
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// The hold uses real time, so a 0.2 time scale does not stretch it. Afterwards the scale is
    /// multiplied up each frame: with 1.1, 0.2 × 1.1^17 ≈ 1.01 reaches normal speed after 17
    /// frames, and then it is set to exactly 1. The ramp ends only for factors above 1.
    /// </summary>
    public IEnumerator SlomoEffect(float duration, float returnToNormalSpeed)
    {
        Time.timeScale = 0.2f;

        yield return new WaitForSecondsRealtime(duration);
        Debug.Log("CALLING SLOMO EFFECT - " + Time.time);

        while (Time.timeScale < 1.0f)
        {
            Time.timeScale = Time.timeScale * returnToNormalSpeed;
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1.0f;

    }

    public IEnumerator ZoomInEffect(float zoomAddedValue)
    {
        float endZoomValue = cam.fieldOfView + zoomAddedValue;
        // Counts the frames in half a second at the current frame time, for example 25 frames at
        // 0.02 s, so that each frame adds one share of the zoom.
        float time=0.5f/Time.deltaTime;
        float zoomAtEachStep = zoomAddedValue / time;
        int loopCount = 0;
        while (cam.fieldOfView<endZoomValue)
        {
            cam.fieldOfView = cam.fieldOfView + zoomAtEachStep;
            yield return new WaitForEndOfFrame();
            loopCount++;
          // The loop stops after 500 frames at most, and the snap below then sets the exact target
          // either way.
          if (loopCount>500) { break; }
        }

        cam.fieldOfView = endZoomValue;
    }
    /// <summary>
    /// The steps are the same as ZoomInEffect. For a non-positive amount the loop does not run and
    /// only the final assignment changes the field of view.
    /// </summary>
    public IEnumerator ZoomOutEffect(float zoomAddedValue)
    {
        float endZoomValue = cam.fieldOfView + zoomAddedValue;
        float time = 0.5f / Time.deltaTime;
        float zoomAtEachStep = zoomAddedValue / time;
        int loopCount = 0;
        while (cam.fieldOfView < endZoomValue)
        {
            cam.fieldOfView += zoomAtEachStep;
            yield return new WaitForEndOfFrame();
            loopCount++;
            if (loopCount>500) { break; }
        }

        cam.fieldOfView = endZoomValue;
    }
}
