/*
 * Swaps the main camera and canvas for a settings camera and canvas, turning off player control
 * and any canvas tagged NoAdsCanvas while open and restoring them on close. Haptic and voice
 * toggles flip static flags on GameManager, then a refresh method applies the matching button
 * sprite and effect, so the flags stay the one source of truth. Start runs both refreshes so the
 * buttons match the flags from the first frame. A hidden button counts clicks and, past a
 * threshold, shows a cheats object and closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperCasual;
using HyperCasual.Vibration;
using MoreMountains.NiceVibrations;

public class SettingsMenu : MonoBehaviour
{

    public PlayerController playerController;

    public GameManager gameManager;

    private Camera mainCam;
    public Camera settingsCam;
    public GameObject mainCanvas;

    public Canvas settingsCanvas;

    private Canvas noAdsCanvas;
    

    public Button privacyButton, hapticsButton, voiceButton;
    public Sprite hapticSprite_Enabled, hapticSprite_Disabled, voice_Enabled, void_Disabled;

    private int cheatClickCount;
    private int clicksToCheat;
    
    public GameObject cheatsToDisplay;

    public GameObject swipeAnimParent;
    

    // Start is called before the first frame update
    void Start()
    {
        // Camera.main is cached here because the main camera is disabled while settings are open,
        // and Camera.main does not return disabled cameras.
        mainCam = Camera.main;
        mainCam.enabled = true;
        mainCanvas.SetActive(true);
        settingsCam.enabled = false;
        settingsCanvas.enabled = false;


        clicksToCheat = 10;

        // The no-ads canvas is optional; when no object carries the tag, the open and close
        // methods skip it.
        GameObject noAdsCanvasLooking = GameObject.FindWithTag("NoAdsCanvas");

        if (noAdsCanvasLooking != null)
        {
            noAdsCanvas = noAdsCanvasLooking.GetComponent<Canvas>();
        }
        
        RefreshHapticButton();
        RefreshVoiceButton();

      

    }

    public void ClickOpenSettings()
    {
        settingsCam.enabled = true;
        settingsCanvas.enabled = true;
        mainCam.enabled = false;
        mainCanvas.SetActive(false);
        playerController.enabled = false;

        if(noAdsCanvas != null)
        {
            noAdsCanvas.enabled = false;
        }

        gameManager.HideCP();
    }

    public void ClickCloseSettings()
    {
        settingsCam.enabled = false;
        settingsCanvas.enabled = false;
        mainCam.enabled = true;
        mainCanvas.SetActive(true);
        playerController.enabled = true;

        if(noAdsCanvas != null)
        {
            noAdsCanvas.enabled = true;
        }

        // Save runs on each close and never on open.
        gameManager.Save();
    }

    public void Click_PrivacyButton()
    {

    }
    public void Click_RestoreButton()
    {

    }

    

    public void Click_HapticsButton()
    {
        GameManager.hapticsDisabled = !GameManager.hapticsDisabled;
      
      
        RefreshHapticButton();
    }

    public void Click_voidButton()
    {
        GameManager.VoiceDisabled= !GameManager.VoiceDisabled;

        RefreshVoiceButton();
    }

    private void RefreshHapticButton()
    {
        // The value passed is this component's own enabled flag, so while the menu component is
        // enabled, vibration is set off in this branch and on in the else branch.
        if (GameManager.hapticsDisabled)
        {
          
            SettingsObject<VibrationManager>.Instance.SetEnable(!enabled);
            hapticsButton.gameObject.GetComponent<Image>().sprite = hapticSprite_Disabled;
            
        }
        else
        {
         
            SettingsObject<VibrationManager>.Instance.SetEnable(enabled);
            hapticsButton.gameObject.GetComponent<Image>().sprite = hapticSprite_Enabled;

        }
    }

    private void RefreshVoiceButton()
    {
        if (!GameManager.VoiceDisabled)
        {
           
            voiceButton.gameObject.GetComponent<Image>().sprite = voice_Enabled;
            gameManager.audiosource1.enabled = true;
            gameManager.audiosource2.enabled = true;
            gameManager.audiosource3.enabled = true;
        }
        else
        {
            
            voiceButton.gameObject.GetComponent<Image>().sprite = void_Disabled;
            gameManager.audiosource1.enabled = false;
            gameManager.audiosource2.enabled = false;
            gameManager.audiosource3.enabled = false;
        }
    }

    public void ClickCheatButton()
    {
        cheatClickCount++;

        // The check is strictly greater, so with clicksToCheat at 10 the eleventh click triggers;
        // the counter then resets to 0.
        if(cheatClickCount > clicksToCheat)
        {
            cheatsToDisplay.SetActive(true);
            swipeAnimParent.SetActive(false);
            cheatClickCount = 0;
            ClickCloseSettings();
        }

    }
}
