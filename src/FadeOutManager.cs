/*
 * Fades a colorize overlay in the post-processing settings from clear to opaque over fadeDuration
 * seconds after the component is enabled. It clears the overlay again when disabled.
 */
using UnityEngine;
using SleekRender;

public class FadeOutManager : MonoBehaviour
{
    public SleekRenderSettings sleekSettingsObj;
    public float fadeDuration;

    float fadeProgress;

    private void OnEnable()
    {
        // A zero duration falls back to 0.5 s, so the division in Update never divides by zero.
        if(fadeDuration == 0)
        {
            fadeDuration = 0.5f;
        }
        fadeProgress = 0;
    }

    private void OnDisable()
    {
        sleekSettingsObj.colorize.a = 0;
    }

    void Update()
    {
        fadeProgress += Time.deltaTime / fadeDuration;
        fadeProgress = Mathf.Clamp(fadeProgress, 0, 1.0f);

        // Maps progress from 0..1 onto 0..255; the cast truncates, so halfway gives 127.
        byte deltaAlpha = (byte)(fadeProgress * 255);

        sleekSettingsObj.colorize.a = deltaAlpha;
    }
}
