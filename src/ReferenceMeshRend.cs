/*
 * Holds a MeshRenderer reference assigned in the Inspector.
 */
using UnityEngine;

public class ReferenceMeshRend : MonoBehaviour 
{	
	public MeshRenderer myMeshRend;
}
