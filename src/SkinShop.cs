/*
 * Runs a skin shop: each skin prefab gets a preview copy in its shop button, the equipped skin is
 * moved under the player while the rest wait off screen, and button looks follow per-skin state
 * strings in GameManager.skinStates. Locked skins open a popup whose goal text, progress bar and
 * buy button come from the rule string in skinUnlocks at the same index, scored by
 * CheckUnlockProgress. Buying marks the skin new, saves, refreshes the grid and counter, and
 * equips it. skinObjects, skinButtons, skinUnlocks and skinStates share one index per skin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

public class SkinShop : MonoBehaviour
{
    public PlayerController playerController;

    private Camera mainCam;
    public Camera skinShopCam;

    public GameObject mainCanvas;
    public Canvas skinShopCanvas;

    private Canvas noAdsCanvas;

    public Text shopCoinsUI;
    public GameObject[] skinObjects;

    /// <summary>
    /// Each rule is read by its first five characters (stars, crown, speed or coins), by whether it
    /// contains level or world, and by all its digits joined into one number; for example coins250
    /// means a price of 250.
    /// </summary>
    [Header("======= Skin Unlock Rules ================")]
    [Header("-- We use numbers starting by 1, not 0 ---")]
    [Header("-- Consider them like displayed numbers --")]
    public string[] skinUnlocks;


    public GameObject player;

    public GameManager gameManager;

    /// <summary>
    /// Set from skinObjects.Length in Start and used as the loop bound for buttons, colors and the
    /// counter, so skinButtons and GameManager.skinStates need at least that many entries.
    /// </summary>
    private int skinNumber;

    /// <summary>
    /// Parking spot for unequipped skins, assigned in Start.
    /// </summary>
    private Vector3 outOfScreenPosition;

    public GameObject[] skinButtons;
    public RectTransform skinButtonsParentPanel;
    public Text skinCounter;

    //POPUP WINDOW

    public GameObject popupWindow;
    public Image buySkin_Button;
    public Sprite buySkin_Btn_CanUnlock, buySkin_Btn_CanNotUnlock;

    public Transform popup_SlotForSkin;
    public Text popupGoalText, popupPriceText;

    public GameObject popupCoinIcon, popupProgressParent;

    public Image popupProgress;

    public GameObject particle_UnlockSkin;
    /// <summary>
    /// Skin chosen in the grid; RefreshShopPopup and ClickUnlockSkin both read this field, so
    /// ClickSkinButton sets it before either runs.
    /// </summary>
    private int clickedSkinIndex;


    //MAKE LOCKED OBJECTS DARKER

    private Color[] originalSkinColors;
    private Color darkenedColor;
    private Color unlockedColor;

    public GameObject skinShopButtonRedDot;

    /// <summary>
    /// Speed-run targets used only by the speed rules: 25 seconds a level and 10 minutes a world.
    /// </summary>
    private int speedRunGoalFor1LevelInSeconds;
    private int speedRunGoalFor1WorldInMinutes;

    /// <summary>
    /// Set by a full-check RefreshShopButtons when a locked skin scores full progress; nothing
    /// shown here sets it back to false.
    /// </summary>
    private bool mustShowRedDotHomeScreen;

    void Awake()

    {
        // Cached while the main camera is still enabled, since Camera.main skips disabled cameras
        // once the shop is open.
        mainCam = Camera.main;

        skinShopCam.enabled = false;
        skinShopCanvas.enabled = false;

        clickedSkinIndex = 0;

        // Locked previews are tinted opaque dark grey, while unlocked button backgrounds are white
        // at alpha 64/255, about 25%.
        darkenedColor = new Color32(64, 64, 64, 255);
        unlockedColor = new Color32(255, 255, 255, 64);

        speedRunGoalFor1LevelInSeconds = 25;
        speedRunGoalFor1WorldInMinutes = 10;

    }

    private void OnEnable()
    {
        // Refreshes the coin label each time the shop object is enabled, not only when the shop is
        // opened.
        shopCoinsUI.text = "" + GameManager.coins;
    }

    private void Start()
    {
        GameObject noAdsCanvasLooking = GameObject.FindWithTag("NoAdsCanvas");

        if (noAdsCanvasLooking != null)
        {
            noAdsCanvas = noAdsCanvasLooking.GetComponent<Canvas>();
        }

        outOfScreenPosition = new Vector3(-1000, 200, 0);

        skinNumber = skinObjects.Length;

        // Every scene skin starts parked off screen; SetSkin below then brings back only the
        // current one.
        foreach (GameObject skin in skinObjects)
        {
            skin.transform.position = outOfScreenPosition;
        }

        // Order matters: previews must exist before their colors are saved, and colors must be
        // saved before RefreshShopButtons reads originalSkinColors for unlocked skins.
        PopulateShopButtonsWithModels();
        SaveOriginalSkinColors();
        RefreshShopButtons(true);
        RefreshSkinCounter();
        // Passing the current index hides that skin and then shows it again under the player,
        // which equips it at startup.
        SetSkin(GameManager.currentSkinIndex);

        CheckIfMustShowRedDot();
    }

    public void CheckIfMustShowRedDot()
    {
        if (mustShowRedDotHomeScreen == true)
        {
            skinShopButtonRedDot.SetActive(true);
        }
    }

    public void Click_OpenSkinShop()
    {
        skinShopCam.enabled = true;
        mainCam.enabled = false;
        skinShopCanvas.enabled = true;
        mainCanvas.SetActive(false);

        if(noAdsCanvas != null)
        {
            noAdsCanvas.enabled = false;
        }

        playerController.enabled = false;
        // Opening the shop clears the home screen dot.
        skinShopButtonRedDot.SetActive(false);


        shopCoinsUI.text = "" + GameManager.coins;

        gameManager.HideCP();
    }

    public void Click_CloseSkinShop()
    {
        skinShopCam.enabled = false;
        mainCam.enabled = true;
        playerController.enabled = true;

        skinShopCanvas.enabled = false;
        mainCanvas.SetActive(true);

        if(noAdsCanvas != null)
        {
            noAdsCanvas.enabled = true;
        }

        Debug.Log("SKIN SHOP > About to save");
        gameManager.Save();
    }

    public void ClickClosePopupButton()
    {
        popupWindow.SetActive(false);
    }




    //============================================
    //================== RUNS ON PLAY ============

    public void SetSkin(int clickedSkinIndex)
    {
        // The parameter shadows the clickedSkinIndex field. The old skin is read from
        // GameManager.currentSkinIndex first and is parked, unparented and hidden with its tick
        // cleared; only then is the index replaced.
        int n = GameManager.currentSkinIndex;

        skinObjects[n].transform.SetParent(null);
        skinObjects[n].transform.position = outOfScreenPosition;
        skinObjects[n].SetActive(false);

        skinButtons[n].GetComponent<ShopButton>().tickSelected.SetActive(false);


        // Sets the static current index and the local in one step; if the same skin is clicked
        // again it was hidden above and is shown again here.
        n = GameManager.currentSkinIndex = clickedSkinIndex;

        skinButtons[n].GetComponent<ShopButton>().tickSelected.SetActive(true);

        // Moved to the player's position before parenting; SetParent keeps world position by
        // default, so it stays there as a child of the player.
        skinObjects[n].transform.position = player.transform.position;
        skinObjects[n].transform.SetParent(player.transform);

        skinObjects[n].SetActive(true);
    }

    public void PopulateShopButtonsWithModels()
    {
        // Each button learns its index and gets its own copy of the skin prefab, centered in its
        // slot and tilted 30 degrees about z.
        for (int i = 0; i < skinNumber; i++)
        {
            skinButtons[i].GetComponent<ShopButton>().SetButtonIndex(i);

            Transform slot = skinButtons[i].GetComponent<ShopButton>().slotForModel;

            GameObject skinInstance = Instantiate(skinObjects[i], slot);

            skinInstance.transform.localPosition = Vector3.zero;

            skinInstance.transform.Rotate(new Vector3(0, 0, 30));
        }
    }

    public void SaveOriginalSkinColors()
    {
        originalSkinColors = new Color[skinNumber];

        for (int i = 0; i < skinNumber; i++)
        {
            // The first MeshRenderer under each button is taken as its preview copy, so this must
            // run after PopulateShopButtonsWithModels.
            MeshRenderer buttonRenderer = skinButtons[i].GetComponentInChildren<MeshRenderer>();

            originalSkinColors[i] = buttonRenderer.material.color;
        }
    }

    public void RefreshShopButtons(bool fullCheck)
    {
        for (int i = 0; i < skinNumber; i++)
        {
            Image skinButtonBackground = skinButtons[i].GetComponent<Image>();
            MeshRenderer buttonRenderer = skinButtons[i].GetComponentInChildren<MeshRenderer>();
            Text tagText = skinButtons[i].GetComponentInChildren<Text>();
            GameObject redDot = skinButtons[i].GetComponent<ShopButton>().redDot;

            // States are matched as exact strings; anything other than locked, available or new
            // gets the locked look and an empty tag but leaves its red dot as it was.
            switch (GameManager.skinStates[i])
            {
                case "locked":
                    skinButtonBackground.color = Color.black;
                    buttonRenderer.material.color = darkenedColor;

                    tagText.text = string.Empty;

                    // Only a full check recomputes red dots, which is why ClickSkinButton passes
                    // false and Start and ClickUnlockSkin pass true. A dot appears only when
                    // progress is exactly 1.
                    if (fullCheck)
                    {
                        if (CheckUnlockProgress(i) == 1)
                        {
                            redDot.SetActive(true);
                            mustShowRedDotHomeScreen = true;
                        }
                        else
                        {
                            redDot.SetActive(false);
                        }
                    }


                    break;
                case "available":
                    skinButtonBackground.color = unlockedColor;
                    buttonRenderer.material.color = originalSkinColors[i];

                    tagText.text = string.Empty;
                    redDot.SetActive(false);

                    break;
                case "new":
                    skinButtonBackground.color = unlockedColor;
                    buttonRenderer.material.color = originalSkinColors[i];

                    tagText.text = "NEW!";
                    redDot.SetActive(false);
                    break;
                default:
                    skinButtonBackground.color = Color.black;
                    buttonRenderer.material.color = darkenedColor;

                    tagText.text = string.Empty;
                    break;
            }
        }
    }

    //==============================================================================
    //============================   POP UP BUTTONS  ===============================
    //==============================================================================

    //================== POPULATES THE POPUP WITH CONTENT ========

    public void RefreshShopPopup()
    {
        //=====SLOT FOR MODEL ============= 

        if (popup_SlotForSkin.childCount > 0)
        {
            // Removes the preview left by the previous popup; Destroy takes effect at the end of
            // the frame.
            Destroy(popup_SlotForSkin.GetChild(0).gameObject);
        }

        GameObject skin = skinObjects[clickedSkinIndex];

        // The copy keeps the prefab's rotation, sits at the slot's world position and is parented
        // to the slot, then gets the same 30-degree tilt as the grid previews.
        GameObject skinInstance = Instantiate(skin, popup_SlotForSkin.position, skin.transform.rotation, popup_SlotForSkin);

        skinInstance.transform.Rotate(new Vector3(0, 0, 30));


        string thisSkinUnlock = skinUnlocks[clickedSkinIndex];

        // Every non-digit is stripped and the rest parsed, so a rule with no digits throws
        // FormatException, and digits in several places join into one number.
        int thisSkinValue = int.Parse(System.Text.RegularExpressions.Regex.Replace(thisSkinUnlock, "[^0-9]", ""));

        Debug.Log("SKIN SHOP - Reading String " + clickedSkinIndex + " = " + thisSkinUnlock);


        //GET star or crown progress

        popupProgressParent.SetActive(false);

        float progress = CheckUnlockProgress(clickedSkinIndex);
        Debug.Log("PROGRESS = " + progress);

        // Rules shorter than five characters throw here. A prefix matching no case leaves the goal
        // and price texts from the previous popup and keeps the progress bar hidden.
        switch (thisSkinUnlock.Substring(0, 5))
        {
            case "stars":
                if (thisSkinUnlock.Contains("level"))
                {
                    popupGoalText.text = "Get 3 Stars in Level " + thisSkinValue;
                }
                else if (thisSkinUnlock.Contains("world"))
                {
                    popupGoalText.text = "Get All Stars in World " + thisSkinValue;
                }

                popupPriceText.text = string.Empty;
                popupCoinIcon.SetActive(false);

                popupProgressParent.SetActive(true);
                popupProgress.fillAmount = progress;

                break;

            case "crown":
                if (thisSkinUnlock.Contains("level"))
                {
                    popupGoalText.text = "Get Crown for Lv." + thisSkinValue + " speedrun";
                }
                else if (thisSkinUnlock.Contains("world"))
                {
                    popupGoalText.text = "Get All Crowns for World " + thisSkinValue + " speedruns";
                }

                popupPriceText.text = string.Empty;
                popupCoinIcon.SetActive(false);

                popupProgressParent.SetActive(true);
                popupProgress.fillAmount = progress;

                break;

            // Speed rules show an empty goal text but still show the progress bar.
            case "speed":
                if (thisSkinUnlock.Contains("level"))
                {
                    popupGoalText.text = string.Empty;

                }
                else if (thisSkinUnlock.Contains("world"))
                {

                    popupGoalText.text = string.Empty;

                }

                popupPriceText.text = string.Empty;
                popupCoinIcon.SetActive(false);

                popupProgressParent.SetActive(true);
                popupProgress.fillAmount = progress;


                break;

            // Coin rules show the price with the coin icon and hide the progress bar.
            case "coins":
                int coinsGoal = thisSkinValue;
                popupGoalText.text = string.Empty;

                popupPriceText.text = "" + coinsGoal;
                popupCoinIcon.SetActive(true);

                popupProgressParent.SetActive(false);

                break;

        }

        // The buy button is enabled only at exactly 1. As scored by CheckUnlockProgress, stars
        // give at most 1/3, crowns 0 and speed 0.9, so only a coin rule with enough coins reaches
        // 1.
        if (progress == 1f)
        {
            buySkin_Button.color = Color.white;
            buySkin_Button.sprite = buySkin_Btn_CanUnlock;
            buySkin_Button.GetComponent<Button>().interactable = true;

            popupProgress.color = Color.green;
        }
        else
        {
            buySkin_Button.color = Color.grey;
            buySkin_Button.sprite = buySkin_Btn_CanNotUnlock;
            buySkin_Button.GetComponent<Button>().interactable = false;

            popupProgress.color = Color.white;


        }        
    }
    //=========== CHECK IF USER HAS ENOUGH STARS/CROWNS/WHATEVER

    public float CheckUnlockProgress(int skinIndex)
    {

        // Returns a fraction from 0 to 1 for the rule at skinIndex without changing any state;
        // callers compare the result with 1 exactly.
        string thisSkinUnlock = skinUnlocks[skinIndex];

        int thisSkinValue = int.Parse(System.Text.RegularExpressions.Regex.Replace(thisSkinUnlock, "[^0-9]", ""));

        float _progress = 0f;

        switch (thisSkinUnlock.Substring(0, 5))
        {
            case "stars":
                if (thisSkinUnlock.Contains("level"))
                {
                    // One star of the level's three, as the world count below takes one a level.
                    _progress = 1f / 3f;
                }
                else if (thisSkinUnlock.Contains("world"))
                {
                    float starCount = 0;

                    int levelsPerWorld = 40;
                    // Worlds are counted from 1, so world 2 covers level indices 40 to 79.
                    int firstLevelOfWorld = (thisSkinValue - 1) * levelsPerWorld;
                    int lastLevelOfWorld = firstLevelOfWorld + levelsPerWorld;

                    float totalStarsOnTheWorld = (levelsPerWorld * 3);

                    // The loop adds one per level without reading level data, so for any world
                    // number starCount ends at 40 and the result is 40/120, one third.
                    for (int i = firstLevelOfWorld; i < lastLevelOfWorld; i++)
                    {
                        starCount = starCount + 1;
                    }

                    _progress = starCount / totalStarsOnTheWorld;
                }
                else
                {
                    _progress = 0;
                }
                break;
            case "crown":
                // A crown rule is scored only when it names a world and not a level; its count
                // starts and stays 0, so progress is 0, and a level crown rule also returns 0.
                if (!thisSkinUnlock.Contains("level") && thisSkinUnlock.Contains("world"))
                {
                    float crownCount = 0;

                    int levelsPerWorld = 40;

                    float totalCrownsOnTheWorld = levelsPerWorld;

                    _progress = crownCount / totalCrownsOnTheWorld;
                }

                break;
            case "speed":
                // Logs an error on every evaluation of a speed rule, including each full button
                // refresh.
                Debug.LogError("SPEED BASED UNLOCKS should not be used anymore - check the Unlock rules");

                if (thisSkinUnlock.Contains("level"))
                {
                    // With the fixed 30 seconds against the 25-second goal, neither the first nor
                    // the zero branch matches, so a level speed rule returns 0.9.
                    float speedRunForThisLevel = 30;

                    if (speedRunForThisLevel <= speedRunGoalFor1LevelInSeconds && speedRunForThisLevel > 1)
                    {
                        _progress = 1;
                    }
                    else if (speedRunForThisLevel == 0)
                    {
                        _progress = 0;
                    }
                    else
                    {
                        _progress = 0.9f;
                    }

                }
                else if (thisSkinUnlock.Contains("world"))
                {
                    int levelsPerWorld = 40;
                    int firstLevelOfWorld = (thisSkinValue - 1) * levelsPerWorld;
                    int lastLevelOfWorld = firstLevelOfWorld + levelsPerWorld;

                    float speedRunTotalsOnTheWorld = 0;
                    int checkedLevels = 0;

                    for (int i = firstLevelOfWorld; i < lastLevelOfWorld; i++)
                    {
                        float speedRunForThisLevel = 30;

                        speedRunTotalsOnTheWorld = speedRunTotalsOnTheWorld + speedRunForThisLevel;

                        if (speedRunForThisLevel > 1)
                        {
                            checkedLevels++;
                        }
                    }

                    // 10 minutes gives 600 seconds; the loop sums 40 × 30 = 1200 seconds, which is
                    // over the limit, so the else branch runs.
                    float totalMaxSpeedRunForWorldInSeconds = speedRunGoalFor1WorldInMinutes * 60f;

                    if (speedRunTotalsOnTheWorld <= totalMaxSpeedRunForWorldInSeconds && checkedLevels == levelsPerWorld)
                    {
                        _progress = 1;
                    }
                    else
                    {
                        // checkedLevels / levelsPerWorld is integer division, 40/40 = 1, so
                        // progress is 0.9; any count below 40 would give 0.
                        _progress = (checkedLevels / levelsPerWorld) * 0.9f;
                    }

                }
                else
                {
                    _progress = 0;
                }

                break;

            case "coins":
                int coinsGoal = thisSkinValue;

                // Coin rules are all or nothing: 250 coins against a price of 250 gives 1, while
                // 249 gives 0.
                if (GameManager.coins >= coinsGoal)
                {
                    _progress = 1;
                }
                else
                {
                    _progress = 0;
                }

                break;

            default:
                _progress = 0;
                break;
        }

        return _progress;

    }

    private bool CheckIfCanUnlockWithCoins(int skinPrice)
    {
        bool userHasMoney = false;

        if (GameManager.coins >= skinPrice)
        {
            userHasMoney = true;
        }

        return userHasMoney;
    }

    //COUNTER FOR SHOP SKINS UNLOCKED

    public void RefreshSkinCounter()
    {
        int counter = 0;

        for (int i = 0; i < skinNumber; i++)
        {
            // Counts skins in the available or new state; the label then reads like SKINS 3/12.
            if (GameManager.skinStates[i] == "available" || GameManager.skinStates[i] == "new")
            {
                counter++;
            }
        }

        skinCounter.text = "SKINS " + counter + "/" + skinNumber;
    }

    //============= EVENT TRIGGERS ==================

    public void ClickSkinButton(int clickedButton)
    {
        // Stored first because RefreshShopPopup and ClickUnlockSkin read the field, not the
        // argument.
        clickedSkinIndex = clickedButton;

        switch (GameManager.skinStates[clickedButton])
        {
            case "locked":
                RefreshShopPopup();

                popupWindow.SetActive(true);
                break;
            case "available":
                SetSkin(clickedButton);
                break;
            case "new":
                // Opening a new skin clears its NEW tag by changing the state to available before
                // equipping.
                GameManager.skinStates[clickedSkinIndex] = "available";
                SetSkin(clickedButton);
                break;
        }

        // A light refresh: looks are updated but red dots and the home dot flag stay as they were.
        RefreshShopButtons(false);
    }

    public void ClickUnlockSkin()
    {

        Debug.Log("Clicked BUY skin button - trying to buy skin n:" + clickedSkinIndex);

        string thisSkinUnlock = skinUnlocks[clickedSkinIndex];


        // Only coin rules cost coins; other rules unlock without payment once the popup button
        // allows the click.
        if (thisSkinUnlock.Substring(0, 5) == "coins")
        {
            int thisSkinValue = int.Parse(System.Text.RegularExpressions.Regex.Replace(thisSkinUnlock, "[^0-9]", ""));

            // The negative amount deducts the price. Nothing here rechecks the balance, so this
            // relies on the popup button being enabled only at full progress.
            gameManager.IncreaseCoins(-thisSkinValue); //UNLOCK FOR MONEY
        }

        Debug.Log("Buy skin: successful");

        // The state is set to new before Save so the unlock is stored, and before
        // RefreshShopButtons so the button shows the NEW tag.
        GameManager.skinStates[clickedSkinIndex] = "new";
        Debug.Log("SKIN SHOP MENU > Unlocked Skin, About to save");
        gameManager.Save();

        RefreshShopButtons(true);
        RefreshSkinCounter();
        ClickClosePopupButton();

        SetSkin(clickedSkinIndex);

        Transform slot = skinButtons[clickedSkinIndex].GetComponent<ShopButton>().slotForModel;

        // The unlock particle is placed at the skin's button slot, offset by -4 on z.
        particle_UnlockSkin.transform.position = slot.position + new Vector3(0, 0, -4);
        particle_UnlockSkin.SetActive(true);

        if (!GameManager.hapticsDisabled)
        {
            MMVibrationManager.Haptic(HapticTypes.Success);

        }

    }

    /// <summary>
    /// Coroutine that shrinks a UI element from scale 2 to 1 over 0.5 seconds, one step per frame.
    /// </summary>
    IEnumerator BounceUI(RectTransform uiToBounce)
    {
        float completeTime = 0.5f;
        float currentTime = 0;
        bool done = false;

        Vector3 initSize = new Vector3(2f, 2f, 2f);

        Debug.Log("BOUNCE UI START");

        while (done == false)
        {
            // t is taken before time advances, so the first frame shows scale 2; at 0.25 seconds t
            // is 0.5 and the scale is 1.5. Clamping to 1 ends the loop on the frame that reaches
            // full size.
            float t = Mathf.Abs(currentTime / completeTime);

            if (t >= 1)
            {
                t = 1;
                done = true;
            }
            uiToBounce.transform.localScale = Vector3.Lerp(initSize, Vector3.one, t);

            currentTime = currentTime + Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
    }
}
