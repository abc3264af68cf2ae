/*
 * Each frame, moves this object to the assigned player's position plus an offset that Start sets
 * to zero.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour
{
	public GameObject player;
	private Vector3 shadowOffset;

	void Start()
	{
		shadowOffset = new Vector3(0f,0f,0f);
	}

	void Update () {
		transform.position = player.transform.position + shadowOffset;
	}
}
