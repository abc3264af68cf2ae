using UnityEngine;
using UnityEngine.UI;

public class ReviveButtonCD : MonoBehaviour {

    // Time in seconds the cool down should take place
    float cd_duration;

    // The overlay image to animate when cooling down
    public Image reviveCdImage;

    private float cdEndtimeStamp;

    private float progress;

    private void OnEnable() // runs each time the button is enabled
    {
        cd_duration = GameManager.reviveCD_Duration;
        // Rearmed on every enable, so each reshow drains from full. E.g. 5 s duration enabled at
        // 10 s ends at 15; at 12 s fill is 0.6.
        cdEndtimeStamp = Time.time + cd_duration;
    }
    // Continuous, updates every frame
    private void Update()
    {

        // Calculate the remaining time as a value between 1..0  where 0 means fully cooled down
        progress = (cdEndtimeStamp - Time.time) / cd_duration;

        // Set the progress to the image
        reviveCdImage.fillAmount = progress;

        // If the cooldown has finished disable the button
        if (progress <= 0)
        {
            // Disabling stops Update; the next OnEnable restarts the countdown.
            this.gameObject.SetActive(false);
        }
    }
}
