using UnityEngine;

/// <summary>
/// Survives scene loads, so levelNumber and gameMode carry into the next scene.
/// </summary>
public class Revisitor : MonoBehaviour
{
    public int levelNumber;
    public string gameMode;

    private void OnEnable()
    {
        // Note that this Revisitor script has been added to the scene
        Debug.Log("REVISITOR >> Revisitor object was added to the scene!");

        // Don't destroy this Revisitor object on scene load
        DontDestroyOnLoad(gameObject);
    }
}
