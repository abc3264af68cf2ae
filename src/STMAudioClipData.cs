/*
 * Asset holding a list of audio clips plus an editor foldout flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Audio Clip Data", menuName = "Super Text Mesh/Audio Clip Data", order = 1)]
public class STMAudioClipData : ScriptableObject
{
    public AudioClip[] clips;

    public bool showFoldout = true;
}
