/*
 * Stores a public integer points value on the GameObject it is attached to.
 */
using UnityEngine;

public class Points : MonoBehaviour {
	public int points;
}
