/*
 * Restarts a named Animator state from its first frame each time this object is enabled.
 */
using UnityEngine;

public class ReActivate_Animator : MonoBehaviour
{

	private Animator animator;
	public string nameOfAnimToPlay;

	/// <summary>
	/// Awake runs before the first OnEnable, so the animator is cached before Play needs it.
	/// </summary>
	private void Awake()
	{
		animator = GetComponent<Animator>();
	}
	
	private void OnEnable()
	{
		animator.Play(nameOfAnimToPlay, -1, 0f);
	}
}
