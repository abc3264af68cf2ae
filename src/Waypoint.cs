using System.Collections;
using UnityEngine;

/// <summary>
/// A turn or junction of the maze. PelletPlacer spawns it over a placeholder and sets its open
/// exits and type: two exits make a Corner, three or four a Selector, where the snake waits for a
/// swipe.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public bool up;
    public bool right;
    public bool down;
    public bool left;
    public string wpType;
    public GameObject model;

    public string GetWpType()
    {
        return wpType;
    }

    public bool GetDirUp()
    {
        return up;
    }

    public bool GetDirDown()
    {
        return down;
    }

    public bool GetDirLeft()
    {
        return left;
    }

    public bool GetDirRight()
    {
        return right;
    }

    /// <summary>
    /// Each bounce swells the model to 1.3 times its size and eases it back over 0.15 s.
    /// </summary>
    public IEnumerator BounceMesh(int bounces)
    {
        Vector3 restScale = model.transform.localScale;
        for (int i = 0; i < bounces; i++)
        {
            for (float progress = 0; progress < 1; progress += Time.deltaTime / 0.15f)
            {
                model.transform.localScale = Vector3.Lerp(restScale * 1.3f, restScale, progress);
                yield return null;
            }
        }
        model.transform.localScale = restScale;
    }
}
