/*
 * Keeps its game object alive across scene loads, starting from its first frame.
 */
using UnityEngine;

public class DontDestroyThis : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
