using UnityEngine;

public class ReActivate_Animator : MonoBehaviour
{

	private Animator animator;
	public string nameOfAnimToPlay;

	private void Awake()
	{
		this.animator = base.GetComponent<Animator>();
	}
	
	private void OnEnable()
	{
		// Normalized time 0 restarts the state from its beginning on every enable.
		this.animator.Play(this.nameOfAnimToPlay, -1, 0f);
	}
}
