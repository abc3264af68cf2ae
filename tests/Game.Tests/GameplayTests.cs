/*
 * Drives the whole game through typed commands and checks what a player would see. Each test
 * starts the scene, sometimes from a JSON save, then plays swipes, taps, keys, waits and video
 * results, and asserts on the game's static state, scene objects, log text and save file. Swipes
 * pairs every swipe with a 1.5 second wait so that each move ends on a junction, and StartRun
 * performs the tap that begins a run. Positions are checked in world units, five per cell, so
 * spawn cell 2,2 is (10, 2, 10). GameManager's static fields outlive a Start call, so a test that
 * checks reloading clears them first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What a player does in the game, played from the start's scene with typed commands. Level 0 is a 5 x 5
/// ring with a cross through the spawn at its centre (cell 2,2; x and z are 5 times the cell).
/// </summary>
public class GameplayTests : SceneTest
{
    // Eats all 16 pellets of level 0, passing near the tail once on the way.
    static readonly string[] ClearLevel0 = { "up", "left", "right", "down", "left", "right", "right", "up", "left", "down", "right" };
    // Closes a loop when the snake is long enough to run into its body.
    static readonly string[] RunIntoBody = { "up", "right", "down", "left", "up", "down", "right", "up" };

    /// <summary>
    /// Each direction becomes a swipe followed by 1.5 seconds of play; for example ("up", "left")
    /// plays swipe up, wait 1.5, swipe left, wait 1.5, and the text returned is what Play gives for
    /// the whole sequence.
    /// </summary>
    string Swipes(params string[] directions)
    {
        return Play(directions.SelectMany(d => new[] { "swipe " + d, "wait 1.5" }).ToArray());
    }

    /// <summary>
    /// Every test waits half a second before its first tap; a run needs this tap on the start
    /// button and then a first swipe, which the second test checks.
    /// </summary>
    string StartRun()
    {
        return Play("wait 0.5", "tap startButtonOnClick");
    }

    /// <summary>
    /// Compared exactly against junction positions, so it is read only after the waits that Swipes
    /// adds.
    /// </summary>
    static Vector3 Head => Find<PlayerController>().transform.position;
    /// <summary>
    /// First object of that name in the scene, inactive ones included, as the assertions on
    /// activeSelf need; First throws if none exists, so a renamed object fails here.
    /// </summary>
    static GameObject Named(string name) => Commands.FindAll<Transform>().First(t => t.name == name).gameObject;

    [Fact]
    public void OpeningALevelLoadsTheSaveBuildsTheMazeAndSpawnsTheSnake()
    {
        // The saved level index 1 and the 7 coins must reach GameManager's statics and the UI text
        // within half a second.
        Start("{\"savedCurrentLevel\":1,\"savedCoins\":7}");
        string shown = Play("wait 0.5", "show");

        Assert.Equal(1, GameManager.currentLevel);
        Assert.Contains("CoinsText: 7", shown);
        Assert.Contains("LevelText: 关卡2", shown);
        // Only waypoints that are active and enabled are counted, so any disabled ones are left
        // out.
        Waypoint[] waypoints = Commands.FindAll<Waypoint>().Where(w => w.isActiveAndEnabled).ToArray();
        Assert.Equal(12, waypoints.Length);
        Assert.Equal(4, waypoints.Count(w => w.GetWpType() == "Corner"));
        Assert.Equal(8, waypoints.Count(w => w.GetWpType() == "Selector"));
        Assert.Equal(21, Find<GameManager>().GetTotalPellets());
        Assert.Equal(Find<ColorManager>().colorsPlayerAndPellets[1], ColorManager.currentColorSet[0]);
        Assert.Equal(66f, Find<Camera>().fieldOfView, 0);
        Assert.Equal(new Vector3(10, 2, 10), Head);
        Assert.Equal(4, Find<PlayerController>().GetBodyPartsNumber());
    }

    [Fact]
    public void StartButtonThenFirstPressOnTheSwipeAreaStartsTheRun()
    {
        Start();
        // Before the start button is tapped, the swipe command is refused with this message.
        Assert.Contains("the swipe area is not active", Play("wait 0.5", "swipe up"));

        StartRun();
        Assert.False(Named("startButtonOnClick").activeSelf);
        Assert.True(Named("Logo").activeSelf);
        Play("swipe up");

        Assert.False(Named("Logo").activeSelf);
        Assert.False(Named("ClickOpenSettings").activeSelf);
        Assert.True(Find<Playerball>().trailRend.enabled);
    }

    [Fact]
    public void SwipesSteerAtSelectorsAndCornersTurnByThemselves()
    {
        Start();
        StartRun();
        // From spawn (10, 2, 10) an up swipe ends at cell 2,4, where z is 4 × 5 = 20.
        Swipes("up");
        Assert.Equal(new Vector3(10, 2, 20), Head);

        Swipes("up", "down");
        Assert.Equal(new Vector3(10, 2, 20), Head);

        // A left swipe ends at cell 0,2, the left side's junction at (0, 2, 10).
        Swipes("left");
        Assert.Equal(new Vector3(0, 2, 10), Head);
        Transform firstPart = Named("Snake_0").transform;
        // The first body part trails within 4.5 units of the head, less than the 5 units of one
        // cell.
        Assert.True(Vector3.Distance(firstPart.position, Head) < 4.5f);
    }

    [Fact]
    public void EatingPelletsScoresCombosGrowsAndPaysTheTailBonus()
    {
        Start();
        StartRun();
        // The first junction gives one pellet, a combo of one and one more body part, leaving 15
        // of level 0's 16 pellets.
        Swipes("up");
        Assert.Equal(1, GameManager.score);
        Assert.Equal(1, GameManager.pelletCombo);
        Assert.Equal(5, Find<PlayerController>().GetBodyPartsNumber());
        Assert.Equal(15, Find<GameManager>().GetTotalPellets());

        Swipes("left");
        Assert.Equal(4, GameManager.pelletCombo);
        Assert.Equal(1.09f, Find<GameManager>().audiosource1.pitch, 3);
        Assert.True(Find<Camera>().fieldOfView > GameManager.camDefaultFov);

        // The score of 109 includes the tail bonus of 100 that the SuperTextMesh shows as "+ 100".
        Swipes("right", "down", "left");
        Assert.Equal(109, GameManager.score);
        Assert.Contains("+ 100", Find<SuperTextMesh>().text);
    }

    [Fact]
    public void EatingEveryPelletCompletesTheLevelAndTapToContinueOpensTheNext()
    {
        Start();
        StartRun();
        // Clearing level 0 saves the next level index, 1, at once, while the ScoreKeeper object
        // still exists.
        Swipes(ClearLevel0);
        Assert.Contains("\"savedCurrentLevel\":1", File.ReadAllText(SavePath));
        Assert.NotNull(GameObject.FindWithTag("ScoreKeeper"));
        int score = GameManager.score;

        // Three seconds later the end screen offers TapToContinue; tapping it opens level 1 with
        // its 21 pellets and the score carried over.
        Play("wait 3");
        Assert.True(Named("EndCinematic").activeSelf);
        Assert.True(Named("TapToContinue").activeSelf);
        Play("tap TapToContinue", "wait 0.5");
        Assert.Equal(1, GameManager.currentLevel);
        Assert.Equal(score, GameManager.score);
        Assert.Equal(21, Find<GameManager>().GetTotalPellets());
    }

    [Fact]
    public void RunningIntoTheBodyEndsTheRunAndNoThanksRestarts()
    {
        Start();
        StartRun();
        // The log of the swipes carries the bump message, and afterwards the swipe area's object
        // is inactive.
        string log = Swipes(RunIntoBody);
        Assert.Contains("PLAYER BUMPED INTO HIS OWN BODY", log);
        Assert.True(Named("OuchText").activeSelf);
        Assert.True(Named("RevivePanel").activeSelf);
        Assert.False(Find<SwipeInputReceiver>().gameObject.activeSelf);

        // Declining the revive sets the score back to 0; a later QuickRestart reloads the save, as
        // its LOADED FILE log line shows.
        Play("tap ClickNoThanks", "wait 0.5");
        Assert.Equal(0, GameManager.score);
        Assert.False(Named("RevivePanel").activeSelf);

        StartRun();
        Swipes("up");
        Assert.Contains("LOADED FILE", Play("tap QuickRestart", "wait 0.5"));
        Assert.Equal(0, GameManager.score);
    }

    [Fact]
    public void AFinishedRewardedVideoRevivesTheSnakeAtItsSnapshot()
    {
        Start();
        StartRun();
        Swipes(RunIntoBody);
        Play("tap reviveOnclick", "video finished");

        // Three Selectors back from the death: the far side's junction, reached moving right.
        Assert.Equal(new Vector3(10, 2, 20), Head);
        Assert.True(Find<PlayerController>().GetComponent<SphereCollider>().enabled);
        // The restored snake's last five parts are its tail again, the first of them shown.
        int parts = Find<PlayerController>().GetBodyPartsNumber();
        // With parts body parts, Snake_(parts − 5) is the first of the last five; for example 9
        // parts gives Snake_4 tagged PlayerTail and a hidden Snake_5.
        Assert.Equal("PlayerTail", Named("Snake_" + (parts - 5)).tag);
        Assert.False(Named("Snake_" + (parts - 4)).GetComponent<MeshRenderer>().enabled);
        // Steering still works after the revive: left then down lead back to spawn.
        Swipes("left", "down");
        Assert.Equal(new Vector3(10, 2, 10), Head);
    }

    [Fact]
    public void AClosedRewardedVideoBringsBackTapToContinue()
    {
        Start();
        StartRun();
        Swipes(RunIntoBody);
        // Until the video reports, TapToContinue stays hidden; a closed video brings it back and
        // leaves the head's collider disabled, so no revive took place.
        Play("tap reviveOnclick");
        Assert.False(Named("TapToContinue").activeSelf);

        Play("video closed");
        Assert.True(Named("TapToContinue").activeSelf);
        Assert.False(Find<PlayerController>().GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void SkinShopEquipsOwnedSkinsAndUnlocksACoinSkin()
    {
        Start("{\"savedCoins\":60}");
        string shown = Play("wait 0.5", "tap Click_OpenSkinShop", "show");
        Assert.Contains("SKINS 1/6", shown);
        Assert.Contains("ShopCoinsText: 60", shown);

        shown = Play("tap ClickSkinButton 3", "show");
        Assert.Contains("PopupPriceText: 100", shown);
        Assert.Contains("button is not interactable", Play("tap ClickUnlockSkin"));

        // With 60 coins, skin 3 at 100 cannot be bought, but skin 2 can, and it leaves 10, so it
        // cost 50.
        Play("tap ClickClosePopupButton", "tap ClickSkinButton 2", "tap ClickUnlockSkin");
        Assert.Equal(10, GameManager.coins);
        Assert.Equal("new", GameManager.skinStates[2]);
        Assert.Equal(2, GameManager.currentSkinIndex);
        // Equipping puts the skin's object under the player.
        Assert.Equal(Find<PlayerController>().transform, Named("Skin2").transform.parent);

        // Closing the shop saves the equipped index 0, and the owned count rises from 1 to 2 of 6.
        Play("tap ClickSkinButton 0", "tap Click_CloseSkinShop");
        Assert.Contains("\"savedCurrentSkinIndex\":0", File.ReadAllText(SavePath));
        Assert.Contains("SKINS 2/6", Play("tap Click_OpenSkinShop", "show"));
    }

    [Fact]
    public void SettingsToggleHapticsAndSoundAndOpenTheCheatPanelOnThe11thPress()
    {
        Start();
        // Opening settings hides MainCanvas and disables PlayerController.
        Play("wait 0.5", "tap ClickOpenSettings");
        Assert.False(Named("MainCanvas").activeSelf);
        Assert.False(Find<PlayerController>().enabled);

        Play("tap Click_HapticsButton", "tap Click_voidButton");
        Assert.True(GameManager.hapticsDisabled);
        Assert.False(Find<GameManager>().audiosource1.enabled);
        // Ten presses leave the cheat panel closed; the eleventh opens it, which OpenCheats
        // repeats.
        for (int i = 0; i < 10; i++)
        {
            Play("tap ClickCheatButton");
        }
        Assert.False(Named("CheatPanel").activeSelf);

        Play("tap ClickCheatButton");
        Assert.True(Named("CheatPanel").activeSelf);
        Assert.True(Named("MainCanvas").activeSelf);
        // With haptics turned off, starting a run logs no VIBRATION line.
        Assert.DoesNotContain("VIBRATION", Play("tap startButtonOnClick"));
    }

    [Fact]
    public void HapticsAndSoundChoicesSurviveTheNextStart()
    {
        Start();
        Play("wait 0.5", "tap ClickOpenSettings", "tap Click_HapticsButton", "tap Click_voidButton", "tap ClickCloseSettings");

        // The static flags survive Start, so they are cleared first; the assertions below then
        // pass only if the second start reads them back from the save.
        GameManager.hapticsDisabled = false;
        GameManager.VoiceDisabled = false;
        Start();
        Play("wait 0.5");
        Assert.True(GameManager.hapticsDisabled);
        Assert.True(GameManager.VoiceDisabled);
        Assert.False(Find<GameManager>().audiosource1.enabled);
    }

    /// <summary>
    /// Opens the cheat panel the same way as the settings test: eleven presses of the cheat button.
    /// </summary>
    void OpenCheats()
    {
        Play("wait 0.5", "tap ClickOpenSettings");
        for (int i = 0; i < 11; i++)
        {
            Play("tap ClickCheatButton");
        }
    }

    [Fact]
    public void CheatsChangeTheRunInTheScene()
    {
        Start();
        OpenCheats();
        CamMover camMover = Find<CamMover>();
        Play("tap Cheat_SetSnakeColorType Bicolor", "tap Cheat_CamFollowPlayer");
        Assert.Equal("Bicolor", Find<PlayerController>().GetSnakeColorType());
        Assert.True(camMover.GetFollowPlayerOnX());

        Play("tap Cheat_CamFixed");
        float fov = Find<Camera>().fieldOfView;
        // Each step shifts a value by 5: the camera's x by −5 from MazeBuilder.camRefPos, the
        // field of view by +5, and the parent's yaw to 5 degrees.
        Play("tap Cheat_MoveCamL", "tap Cheat_ChangeZoomForFIxedCam 5", "tap TurnCamLeft");
        Assert.False(camMover.GetFollowPlayerOnX());
        Assert.Equal(-5f, camMover.transform.position.x - MazeBuilder.camRefPos.x, 3);
        Assert.Equal(fov + 5f, Find<Camera>().fieldOfView, 3);
        Assert.Equal(5f, camMover.GetCamParentRot().eulerAngles.y, 3);

        // Slow motion with −0.1, starting from a time scale of 1, gives 0.9.
        Play("tap Cheat_SlowMotion -0.1", "tap ClickCheat_HidePlayerCharacter", "tap ClickCheat_ToggleBG", "tap ClickCheat_ToggleFingerTracker", "tap Cheat_HideTopUI false");
        Assert.Equal(0.9f, Time.timeScale, 3);
        Assert.False(Find<PlayerController>().GetComponentInChildren<MeshRenderer>().enabled);
        Assert.False(Named("BGPlate").activeSelf);
        Assert.True(Named("FingerTracker").activeSelf);
        Assert.False(Named("ScoreText").activeSelf);

        // Clearing the level through a cheat logs LEVEL COMPLETE and closes the cheat panel.
        Assert.Contains("LEVEL COMPLETE", Play("tap CheatClearCurrentLevel"));
        Assert.False(Named("CheatPanel").activeSelf);
    }

    [Fact]
    public void CheatsThatReloadTheSceneCarryTheirSettings()
    {
        Start();
        OpenCheats();
        // The unlock steps +1, +1 and −1 add up to level 1; CreateCheatSettings and
        // CheatConfirmLevel carry the color type Random across the reload.
        Play("tap CheatUnlockLevel 1", "tap CheatUnlockLevel 1", "tap CheatUnlockLevel -1", "tap Cheat_SetSnakeColorType Random", "tap CreateCheatSettings", "tap CheatConfirmLevel", "wait 0.5");
        Assert.Equal(1, GameManager.currentLevel);
        Assert.Equal("Random", Find<PlayerController>().GetSnakeColorType());

        OpenCheats();
        Play("tap Cheat_UnlockAllSkins", "wait 0.5");
        Assert.Equal("available", GameManager.skinStates[5]);
        OpenCheats();
        Play("tap Cheat_RelockAllSkins", "wait 0.5");
        Assert.Equal("locked", GameManager.skinStates[5]);

        // The erase comes after unlocking all skins, so the locked state afterwards comes from the
        // erase, which also deletes the save file and sets the level back to 0.
        OpenCheats();
        Play("tap Cheat_UnlockAllSkins", "wait 0.5");
        OpenCheats();
        Play("tap Cheat_EraseProfile", "wait 0.5");
        Assert.False(File.Exists(SavePath));
        Assert.Equal(0, GameManager.currentLevel);
        Assert.Equal("locked", GameManager.skinStates[5]);
    }

    [Fact]
    public void KeysPauseSlowDownQuitAndRestoreTheSnapshot()
    {
        Start();
        StartRun();
        // P toggles a pause at time scale 0, and S toggles slow motion between 0.1 and 1.
        Play("key P");
        Assert.Equal(0f, Time.timeScale);
        Play("key P", "key S");
        Assert.Equal(0.1f, Time.timeScale);
        Play("key S");
        Assert.Equal(1f, Time.timeScale);

        // Before three Selectors the oldest snapshot is the spawn.
        Swipes("up");
        Play("key Space");
        Assert.Equal(new Vector3(10, 2, 10), Head);
        Assert.Equal(4, Find<PlayerController>().GetBodyPartsNumber());

        // After four more junctions the head is at (10, 2, 0), cell 2,0.
        Swipes("up", "left", "right", "down");
        Assert.Equal(new Vector3(10, 2, 0), Head);
        // The oldest of three snapshots: the left side's junction.
        Play("key Space");
        Assert.Equal(new Vector3(0, 2, 10), Head);
        // A second restore after one more Selector keeps to parts that still exist.
        Swipes("down");
        Play("key Space", "wait 0.1");
        Assert.Equal(new Vector3(0, 2, 10), Head);
        // Every Snake_ object in the scene is counted as a body part, so none is left over or
        // missing after the second restore.
        Assert.Equal(Commands.FindAll<Transform>().Count(t => t.name.StartsWith("Snake_")), Find<PlayerController>().GetBodyPartsNumber());

        // Escape asks the Engine to quit.
        Play("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void KeyCLogsTheSlowMotionState()
    {
        Start();
        // At normal speed, key C logs a time scale of 1.
        Assert.Contains("SLOMO CHECK - Time.timeScale = 1", Play("wait 0.5", "key C"));
    }

    [Fact]
    public void SaveFileIsJsonReadBackAndUnreadableTextLeavesTheDefaults()
    {
        Start();
        // Opening and closing the skin shop writes the save, which begins with the current level
        // 0.
        Play("wait 0.5", "tap Click_OpenSkinShop", "tap Click_CloseSkinShop");
        string json = File.ReadAllText(SavePath);
        Assert.StartsWith("{\"savedCurrentLevel\":0,", json);

        // Restarting with text that is not JSON keeps the defaults of 0 coins and level 0.
        File.WriteAllText(SavePath, "not json");
        Engine.Reset(0);
        Assert.Equal(0, GameManager.coins);
        Assert.Equal(0, GameManager.currentLevel);
    }
}
