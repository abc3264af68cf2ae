/*
 * Chooses the level's colour palette in Awake and applies it in Start. Awake fills the static
 * currentColorSet with three colours (player and pellets, ground, background) and stores the
 * chosen index. The colours come from either the regular arrays or the background-art arrays.
 * Start derives lighter and gradient shades and writes them to the referenced renderers' shared
 * materials, so every object using those materials changes. With background art on, it also aims
 * the directional light by the current background set.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    private int changeColorEvery;
    public MeshRenderer refColorObj_indx00_Pellets;
    public MeshRenderer refColorObj_indx00_BodyParts;
    public MeshRenderer refColorObj_indx01_Path;
    public MeshRenderer refColorObj_indx01_Waypoints;
    public MeshRenderer refColorObj_indx02_GradientUpper;
    public MeshRenderer refColorObj_indx02_GradientLower;
    /// <summary>
    /// Static so other scripts can read the palette after Awake; it is recreated with three slots
    /// on each Awake.
    /// </summary>
    public static Color[] currentColorSet;
    public static int curColSetIndex;
    public Camera[] cameras;

    [Header("======= Regular Color Sets =========")]
    public Color[] colorsPlayerAndPellets;
    public Color[] colorsGround;
    public Color[] colorsBG;

    [Header("========= BG Sets Color Sets =======")]
    public Color[] colorsBGSets_PlayerAndPellets;
    public Color[] colorsBGSets_Ground;
    public Color[] colorsBGSets_BG;

    /// <summary>
    /// Scales the ground colour for waypoints. Start reads it once, so SetWaypointsColorMultiplier
    /// must be called before then.
    /// </summary>
    float waypointColorMultiplier;

    public GameObject playerSnakeHead;

    [Header("======= Directional light settings =========")]
    public GameObject directionalLight;
    public GameObject dirLightPlatforms;
    public Vector3[] lightAngles;

    //Player eye color
    public MeshRenderer[] refColorObj_indx00_Skins;

    int currentLv;

    //New methodology:
    private MaterialPropertyBlock matProperties;

    private void Awake()
    {
        currentLv = GameManager.currentLevel;

        if (GameManager.changeColorEveryLevel)
        {
            changeColorEvery = 1;
        }
        else
        {
            changeColorEvery = 5;
        }

        currentColorSet = new Color[3];

        int colorIndexToProcess;

        if (!GameManager.isUsingBGArt)
        {
            if (GameManager.subLevelSystem)
            {
                colorIndexToProcess = currentLv;
            }
            else
            {
                // Integer division groups levels into blocks. With changeColorEvery at 5, levels 0
                // to 4 use index 0 and level 12 uses index 2.
                colorIndexToProcess = Mathf.FloorToInt(currentLv / changeColorEvery);
            }

            // Wraps by the player-and-pellet array length, so colorsGround and colorsBG need at
            // least that many entries.
            curColSetIndex = (colorIndexToProcess % colorsPlayerAndPellets.Length);

            currentColorSet[0] = colorsPlayerAndPellets[curColSetIndex];
            currentColorSet[1] = colorsGround[curColSetIndex];
            currentColorSet[2] = colorsBG[curColSetIndex];
        }
        else
        {
            colorIndexToProcess = currentLv;

            // Levels up to the threshold use the first background-art palette; after it, the
            // palette advances one per level and wraps. For example, with threshold 10 and 3
            // palettes, level 11 gives index 1 and level 13 gives index 0.
            if (currentLv > MazeBuilder.startChangingBGartAtLv)
            {
                curColSetIndex = (colorIndexToProcess - MazeBuilder.startChangingBGartAtLv) % colorsBGSets_PlayerAndPellets.Length;
            }
            else
            {
                curColSetIndex = 0;
            }

            //Fill currentColorSet out of BG Sets
            currentColorSet[0] = colorsBGSets_PlayerAndPellets[curColSetIndex];
            currentColorSet[1] = colorsBGSets_Ground[curColSetIndex];
            currentColorSet[2] = colorsBGSets_BG[curColSetIndex];
        }
    }

    void Start()
    {
        //Apply Ball color changes:
        playerSnakeHead.GetComponent<MeshRenderer>().sharedMaterial.color = currentColorSet[0];
        //snake head

        refColorObj_indx00_BodyParts.sharedMaterial.SetColor("_Color", currentColorSet[0]); //NOTE THIS SETCOLOR COMPARED TO OTHERS!
        print("COLOR MANAGER >> Assigned color to BodyPart sharedMat = " + refColorObj_indx00_BodyParts.sharedMaterial.color);
        //snake bodies
        Color lighterColor = currentColorSet[0] * 1.3f;
        // Multiplying a Color also scales alpha, so alpha is reset to 1. RGB is not clamped here,
        // so 0.8 times 1.3 gives 1.04.
        lighterColor.a = 1;
        Color darkerColor = currentColorSet[0] * 0.6f;
        darkerColor.a = 1;


        refColorObj_indx00_Pellets.sharedMaterial.color = lighterColor;
        refColorObj_indx01_Path.sharedMaterial.color = currentColorSet[1];

        Color wpColorFinal = currentColorSet[1] * waypointColorMultiplier;
        wpColorFinal.a = 1;
        refColorObj_indx01_Waypoints.sharedMaterial.color = wpColorFinal;

        foreach (Camera cam in cameras)
        {
            // Every listed camera clears to the background colour.
            cam.backgroundColor = currentColorSet[2];
        }

        // The upper gradient runs from 70% of the background at its top to the plain background.
        // The lower one runs from the plain background down to 140%, so the two meet at the
        // background colour.
        Color topGradient = currentColorSet[2] * 0.7f;
        topGradient.a = 1;
        refColorObj_indx02_GradientUpper.sharedMaterial.SetColor("_TopColor", topGradient);
        refColorObj_indx02_GradientUpper.sharedMaterial.SetColor("_BottomColor", currentColorSet[2]);

        refColorObj_indx02_GradientLower.sharedMaterial.SetColor("_TopColor", currentColorSet[2]);
        refColorObj_indx02_GradientLower.sharedMaterial.SetColor("_BottomColor", currentColorSet[2] * 1.4f);

        if (GameManager.isUsingBGArt)
        {
            // lightAngles is indexed by background set, so it needs one entry per set.
            Vector3 nextLightAngle = lightAngles[MazeBuilder.currentBGSetIndex];
            directionalLight.transform.localEulerAngles = nextLightAngle;
        }
    }

    public void SetWaypointsColorMultiplier(float multiplier)
    {
        waypointColorMultiplier = multiplier;
    }
}
