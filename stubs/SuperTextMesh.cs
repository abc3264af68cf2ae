// Stand-in for the Super Text Mesh asset (a 3D text component): it holds the text and its size,
// since nothing renders here.
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public float size = 1f;
}
