/*
 * Static helpers turn a count of seconds into display text (minutes, padded seconds, optional
 * hundredths) or cut a float down to two decimals.
 */
using UnityEngine;

/// <summary>
/// Class to convert the total count of seconds in a time stamp like M:S.CS or M:S.
/// </summary>
public class TimeFormatter : MonoBehaviour
{
    // M:S
    public static string ConvertTimeToStringLight(float timeInSec)
    {
        int minutes = Mathf.FloorToInt(timeInSec / 60F);
        int seconds = Mathf.FloorToInt(timeInSec - minutes * 60);

        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    // M:S.CS
    public static string ConvertTimeToStringFull(float valueInSeconds)
    {
        int minutes = Mathf.FloorToInt(valueInSeconds / 60F);
        int seconds = Mathf.FloorToInt(valueInSeconds - minutes * 60);
        // The % 1F step keeps only the fraction, and flooring truncates rather than rounds, so
        // 75.678 formats as 1:15.67.
        int hundredthSeconds = Mathf.FloorToInt((valueInSeconds % 1F) * 100F);

        return string.Format("{0:0}:{1:00}.{2:00}", minutes, seconds, hundredthSeconds);
    }

    public static float RemoveUselessDecimals(float valueInSeconds)
    {
        int wholeSeconds = Mathf.FloorToInt(valueInSeconds);
        int hundredthSeconds = Mathf.FloorToInt((valueInSeconds % 1F) * 100F);

        // Rebuilds the value from whole seconds plus floored hundredths, so 12.349 becomes about
        // 12.34, within float precision.
        return wholeSeconds + (hundredthSeconds * 0.01f);
    }
}
