/*
 * Drives single map pieces and effect scripts inside the running scene and checks what they do
 * after set waits or single frames. Each test builds its objects with the Runner, Piece and Hidden
 * helpers, sets their public fields before the frame loop runs their startup code, advances time
 * with Play or Engine.Tick, then asserts. Pieces sit 100 apart on x, so each runner overlaps only
 * its own piece. A destroyed Unity object compares equal to null, and that is how removal is
 * checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Map pieces and effect scripts placed on objects of the game scene and run by the frame loop,
/// away from the maze (x of 100 and more).
/// </summary>
public class MapPieceTests : SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for every Fact, so each test starts after Start has run and a
    /// tenth of a second has passed.
    /// </summary>
    public MapPieceTests()
    {
        Start();
        Play("wait 0.1");
    }

    /// <summary>
    /// Builds a player body at (x, 0, 0) with 2D physics. The extra SphereCollider lets 3D triggers
    /// such as the diamond or the FOV setter register it too.
    /// </summary>
    static GameObject Runner(float x, bool threeD = false)
    {
        GameObject runner = new GameObject("Runner");
        runner.tag = "Player";
        runner.transform.position = new Vector3(x, 0, 0);
        runner.AddComponent<Rigidbody2D>();
        runner.AddComponent<CircleCollider2D>();
        if (threeD)
        {
            runner.AddComponent<SphereCollider>();
        }
        return runner;
    }

    /// <summary>
    /// AddComponent runs Awake at once, but Start waits for the frame loop. Fields set on the
    /// returned component therefore reach Start, not Awake.
    /// </summary>
    static T Piece<T>(float x, string name = "Piece") where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Starts inactive, so a later activeSelf check shows whether a script switched it on. An
    /// inactive host also holds off a component's Awake and OnEnable until it is activated.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void PickupsAndHazardsReactToThePlayer()
    {
        // Each runner is placed on the same x as its piece, so contact is immediate on the first
        // physics step.
        Runner(100);
        Coin coin = Piece<Coin>(100, "Coin");
        coin.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        coin.animator = coin.gameObject.AddComponent<Animator>();
        coin.particleShine = new GameObject("Shine");
        coin.particleCollected = Hidden("Collected");

        // The diamond's trigger is a 3D SphereCollider, so this runner needs the 3D collider.
        Runner(200, true);
        Diamond diamond = Piece<Diamond>(200, "Diamond");
        diamond.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        diamond.animator = diamond.gameObject.AddComponent<Animator>();
        diamond.particleShine = new GameObject("Shine");
        diamond.particleCollected = Hidden("Collected");
        // The dummy sits 10 units away along z, and the diamond is expected to move toward it (z
        // above 9 later).
        diamond.diamondDummyToFollow = new GameObject("DiamondDummy");
        diamond.diamondDummyToFollow.transform.position = new Vector3(200, 0, 10);

        Rigidbody2D boosted = Runner(300).GetComponent<Rigidbody2D>();
        Booster booster = Piece<Booster>(300);
        booster.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        booster.directionDummy = new GameObject("BoostDummy");
        // The expected velocity of 10 equals the dummy's offset of 2 up from the booster times
        // boostStrength 5.
        booster.directionDummy.transform.position = new Vector3(300, 2, 0);
        booster.boostStrength = 5;
        booster.particleBoost = Hidden("ParticleBoost");

        Runner(400);
        // A solid, non-trigger collider; touching it is expected to end the game.
        Piece<Border>(400).gameObject.AddComponent<BoxCollider2D>();

        // A trigger at 500 that is expected to remove the overlapping block tagged MapBlock.
        Piece<TrackDestroyer>(500).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject block = new GameObject("Block");
        block.tag = "MapBlock";
        block.transform.position = new Vector3(500, 0, 0);
        block.AddComponent<Rigidbody2D>();
        block.AddComponent<BoxCollider2D>();

        BigWheelTurning wheel = Piece<BigWheelTurning>(600);
        wheel.transform.eulerAngles = new Vector3(0, 0, 30);
        wheel.axisToRotate = wheel.gameObject.AddComponent<Rigidbody2D>();
        // Worked: starting at 30 degrees and turning at -90 per second, after about 1 s (0.1 +
        // 0.9) it reaches -60, which eulerAngles reports as 300; the range allows for frame
        // timing.
        wheel.turnSpeedAndDir = -90;

        // All of the pickup, boost, border and destroyer reactions are expected within this first
        // tenth of a second.
        Play("wait 0.1");
        Assert.Equal(1, GameManager.coins);
        Assert.True(coin.particleCollected.activeSelf);
        Assert.True(diamond.particleCollected.activeSelf);
        Assert.Equal(10f, boosted.velocity.y, 3);
        Assert.True(booster.particleBoost.activeSelf);
        Assert.True(GameManager.gameOver);
        Assert.True(block == null);

        Play("wait 0.9");
        Assert.InRange(wheel.transform.eulerAngles.z, 295f, 302f);
        Assert.True(diamond.transform.position.z > 9);
        Play("wait 1.1");
        // Both pickups are gone about 2.1 s in, and the coin count still being 1 shows the
        // collection counted only once.
        Assert.True(coin == null);
        Assert.True(diamond == null);
        Assert.Equal(1, GameManager.coins);
    }

    [Fact]
    public void PlacementScriptsPutThingsWhereTheyBelong()
    {
        // The spawner is added while its host is hidden, so its startup code runs only after the
        // array below is filled.
        BgSpawner spawner = Hidden("BgSpawner").AddComponent<BgSpawner>();
        spawner.transform.position = new Vector3(100, 0, 0);
        spawner.objectsToSpawn = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            spawner.objectsToSpawn[i] = Hidden("Scenery" + i);
            spawner.objectsToSpawn[i].AddComponent<MeshRenderer>();
        }
        // Only Scenery0 is active, and the newest MeshRenderer found is expected to be its clone
        // at the spawner's position.
        spawner.objectsToSpawn[0].SetActive(true);
        spawner.gameObject.SetActive(true);
        MeshRenderer scenery = Commands.FindAll<MeshRenderer>()[^1];
        Assert.Equal("Scenery0(Clone)", scenery.name);
        Assert.Equal(new Vector3(100, 0, 0), scenery.transform.position);
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        scenery.GetPropertyBlock(block);
        Assert.Equal(Color.white, block.GetColor("_Color"));

        RandomizePos ranged = Piece<RandomizePos>(200);
        ranged.xOffset = 2;
        RandomizePos fixedPos = Piece<RandomizePos>(300);
        fixedPos.fixedPositions = true;
        fixedPos.fixedPositionsList = new[] { new Vector2(1, 1), new Vector2(2, 2) };

        DecorationsPlacer decorations = Piece<DecorationsPlacer>(0);
        decorations.Tree1 = decorations.Tree2 = decorations.Tree3 = decorations.Tree4 = decorations.Island = new GameObject("Tree");
        decorations.Volcano = new GameObject("Volcano");
        decorations.PlaceDecoration("Volcano", new Vector3(400, 0, 0));
        // The lowercase name is expected to match nothing: the Volcano stays at 400 and is not
        // moved to zero.
        decorations.PlaceDecoration("volcano", Vector3.zero);

        DecorationPlaceHolder placeholder = Piece<DecorationPlaceHolder>(500);
        placeholder.myOriginalDecoration = new GameObject("Decoration");

        PillarPlacer pillars = Piece<PillarPlacer>(0);
        pillars.pillarstoPlace = new[] { new GameObject("Pillar0"), new GameObject("Pillar1") };
        // The wait lets the pieces' Start methods run before the pillar calls and the checks.
        Play("wait 0.1");
        pillars.AddPillarAtPos(new Vector3(600, 0, 0));
        pillars.AddPillarAtPos(new Vector3(700, 0, 0));
        // Three calls with two pillars: pillar 0 is expected to keep the first spot and pillar 1
        // to end at the third.
        pillars.AddPillarAtPos(new Vector3(800, 0, 0));

        float offset = Mathf.Abs(ranged.transform.position.x - 200);
        Assert.True(offset >= 0.1f && offset <= 2f);
        Vector3 p = fixedPos.transform.localPosition;
        Assert.True(p == new Vector3(1, 1, 0) || p == new Vector3(2, 2, 0));
        Assert.Equal(new Vector3(400, 0, 0), decorations.Volcano.transform.position);
        Assert.Equal(new Vector3(500, 0, 0), placeholder.myOriginalDecoration.transform.position);
        Assert.False(placeholder.gameObject.activeSelf);
        Assert.Equal(new Vector3(600, 0, 0), pillars.pillarstoPlace[0].transform.position);
        Assert.Equal(new Vector3(800, 0, 0), pillars.pillarstoPlace[1].transform.position);
        // Unity's Quaternion == is an approximate comparison, so small float error in the rotation
        // still passes.
        Assert.True(Quaternion.Euler(-90, 0, 180) == pillars.pillarstoPlace[1].transform.localRotation);
    }

    [Fact]
    public void CameraAndEffectScriptsAnimateOverTime()
    {
        CamMover camMover = Find<CamMover>();
        Runner(100, true);
        FovValueSetter fovSetter = Piece<FovValueSetter>(100);
        fovSetter.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        fovSetter.camMover = camMover;
        fovSetter.extraFov = 7;

        CamShaker shaker = Piece<CamShaker>(0);
        Vector3 rest = new Vector3(2, 3, -4);
        // Rest is the shaker's own local position, and the child camera's local position is
        // measured against it below.
        shaker.transform.localPosition = rest;
        shaker.cam = new GameObject("ShakenCam");
        shaker.cam.transform.SetParent(shaker.transform);
        shaker.trembleStrength = 0.7f;
        shaker.bumpStrength = 3;

        FadeOutManager fadeManager = Find<FadeOutManager>();

        ConfettiMoveUp confetti = Piece<ConfettiMoveUp>(300);
        confetti.verticalMoveSpeed = 5;

        Texture normal = new Texture(), blinking = new Texture();
        PlayerBlink blink = Piece<PlayerBlink>(400);
        blink.gameObject.AddComponent<MeshRenderer>();
        blink.texNormal = normal;
        blink.texBlink = blinking;

        GameObject target = new GameObject("Target");
        FollowPlayer follower = Piece<FollowPlayer>(0);
        follower.playerball = target;
        camMover.SetCamAngleAtStart();
        RotateToFaceCamera facing = Piece<RotateToFaceCamera>(0);
        facing.cammover = camMover;

        GameObject animated = Hidden("Animated");
        Animator animator = animated.AddComponent<Animator>();
        // OnEnable runs synchronously on SetActive(true), so the state and sorting values can be
        // checked right after activation without waiting a frame.
        animated.AddComponent<ReActivate_Animator>().nameOfAnimToPlay = "Pop";
        GameObject sorted = Hidden("Sorted");
        MeshRenderer sortedRenderer = sorted.AddComponent<MeshRenderer>();
        STMChangeSortingOrder sorting = sorted.AddComponent<STMChangeSortingOrder>();
        sorting.sortingOrder = 5;
        sorting.sortingLayer = "UI";
        animated.SetActive(true);
        sorted.SetActive(true);
        Assert.Equal("Pop", animator.state);
        Assert.Equal(5, sortedRenderer.sortingOrder);
        Assert.Equal("UI", sortedRenderer.sortingLayerName);

        Play("wait 0.02");
        // These effects start together, and the 15 ticks below advance them all before the batch
        // of checks.
        fadeManager.enabled = true;
        shaker.SetTremble(true);
        GameObject revivePanel = Find<GameManager>().revive;
        revivePanel.SetActive(true);
        Image cooldown = revivePanel.GetComponentInChildren<ReviveButtonCD>().reviveCdImage;
        GameObject scoreFeedback = Find<Playerball>().scoreFeedback3dText;
        scoreFeedback.SetActive(true);
        TextAnim textAnim = scoreFeedback.GetComponentInChildren<TextAnim>();
        Find<GameManager>().endCinematic.SetActive(true);
        GameObject camRig = Find<GameManager>().camDummy;
        float fov = Find<Camera>().fieldOfView;
        target.transform.position = new Vector3(1, 2, 3);

        for (int frame = 0; frame < 15; frame++)
        {
            Engine.Tick();
            Vector3 offset = shaker.cam.transform.localPosition - rest;
            // Every frame the tremble offset stays within trembleStrength 0.7 on each axis.
            Assert.True(Mathf.Abs(offset.x) <= 0.7f && Mathf.Abs(offset.y) <= 0.7f && Mathf.Abs(offset.z) <= 0.7f, offset.ToString());
        }
        // Passing through the FOV trigger adds extraFov 7 to the default FOV.
        Assert.Equal(GameManager.camDefaultFov + 7, camMover.GetDefaultFov(), 3);
        Assert.NotEqual(rest, shaker.cam.transform.localPosition);
        Assert.InRange(fadeManager.sleekSettingsObj.colorize.a, 100, 160);
        Assert.InRange(confetti.transform.position.y, 1.3f, 1.5f);
        Assert.Equal(new Vector3(1, 2, 3), follower.transform.position);
        Assert.Equal(12f, facing.transform.eulerAngles.y, 3);
        Assert.InRange(cooldown.fillAmount, 0.9f, 0.99f);
        Assert.True(textAnim.transform.localPosition.y > 2);
        // Activating the end cinematic is expected to turn off the camera mover, widen the
        // camera's FOV and raise the camera rig.
        Assert.False(camMover.enabled);
        Assert.True(Find<Camera>().fieldOfView > fov);
        Assert.True(camRig.transform.position.y > 0);
        Assert.Equal(Find<PlayerController>().transform.position, Find<PlayerShadow>().transform.position);

        shaker.SetTremble(false);
        shaker.StartCoroutine(shaker.Bump());
        // StartCoroutine runs the bump up to its first yield at once. That gives 3 + bumpStrength
        // 3 = 6 on return.
        Assert.Equal(6f, shaker.cam.transform.localPosition.y, 3);
        fadeManager.enabled = false;
        // Disabling the fade manager is expected to reset the colorize alpha to 0 right away, not
        // fade it out.
        Assert.Equal(0, fadeManager.sleekSettingsObj.colorize.a);
        Play("wait 0.6");
        // Back at rest but for the last frame's step (a thirtieth of the bump).
        Assert.InRange(shaker.cam.transform.localPosition.y, 3f, 3.11f);
        Assert.True(scoreFeedback.activeSelf);

        Play("wait 2.2");
        Assert.False(scoreFeedback.activeSelf);
        // The blink textures are checked 0.1 s apart: the blink texture is on first, then the
        // normal one is back.
        Assert.Same(blinking, blink.GetComponent<MeshRenderer>().material.mainTexture);
        Play("wait 0.1");
        Assert.Same(normal, blink.GetComponent<MeshRenderer>().material.mainTexture);
        Play("wait 3");
        Assert.False(cooldown.transform.parent.gameObject.activeSelf);

        GameObject finger = Find<GameManager>().cheatFingerTracker;
        finger.SetActive(true);
        Engine.Pointer<UnityEngine.EventSystems.IPointerDownHandler>(null, new Vector2(540, 960), true, false, null);
        Play("wait 0.02");
        Assert.True(finger.GetComponent<MeshRenderer>().enabled);
        Camera cam = Find<Camera>();
        Vector3 forward = cam.transform.rotation * Vector3.forward;
        // The finger marker is expected to sit 300 units past the near clip plane, straight along
        // the camera's forward.
        Assert.Equal(0f, Vector3.Distance(cam.transform.position + forward * (cam.nearClipPlane + 300), finger.transform.position), 2);
        Engine.Pointer<UnityEngine.EventSystems.IPointerUpHandler>(null, new Vector2(540, 960), false, true, null);
        Play("wait 0.02");
        Assert.False(finger.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void KeptObjectsCrossASceneLoad()
    {
        // The level number set here must survive the load, as must the Kept object; the plain Lost
        // object must not.
        Revisitor revisitor = new GameObject("Revisitor").AddComponent<Revisitor>();
        revisitor.levelNumber = 7;
        DontDestroyThis kept = new GameObject("Kept").AddComponent<DontDestroyThis>();
        GameManager.score = 55;
        Find<GameManager>().CreateScoreKeeper();
        Find<GameManager>().CreateCheatSettings();
        GameObject lost = new GameObject("Lost");
        Play("wait 0.1");

        // SceneManager.LoadScene finishes on the next frame, so the wait must come before the
        // checks.
        SceneManager.LoadScene(0);
        Play("wait 0.1");
        Assert.Equal(7, revisitor.levelNumber);
        Assert.True(revisitor != null && kept != null);
        Assert.True(lost == null);
        Assert.Equal("continue", GameManager.currentGameMode);
        Assert.Equal(55, GameManager.score);
        Assert.Equal(2, GameManager.currentSubLevel);
        Assert.Equal("Gradient", GameObject.FindWithTag("CheatSettings").GetComponent<CheatSettings>().GetSnakeType());
    }

    [Fact]
    public void TimeFormatterWritesMinutesSecondsAndHundredths()
    {
        // 75.678 s is 60 + 15, so "1:15"; the full form cuts the fraction to hundredths without
        // rounding, giving .67 and not .68.
        Assert.Equal("1:15", TimeFormatter.ConvertTimeToStringLight(75.678f));
        Assert.Equal("1:15.67", TimeFormatter.ConvertTimeToStringFull(75.678f));
        // The same cut to two decimals: 12.3456 becomes 12.34, compared to 4 places.
        Assert.Equal(12.34f, TimeFormatter.RemoveUselessDecimals(12.3456f), 4);
    }
}
