/*
 * Swaps the material's texture to a blink texture for a short moment at random intervals, using a
 * countdown in Update and a brief coroutine.
 */
using System.Collections;
using UnityEngine;

public class PlayerBlink : MonoBehaviour
{
	private MeshRenderer meshRend;

	private Material mat;

	public Texture texNormal;

	public Texture texBlink;

	private float timeToBlink;

	private float blinkIn;

	private float blinkDuration;

	private void Start()
	{
		blinkIn = 3f;
		blinkDuration = 0.1f;
		meshRend = GetComponent<MeshRenderer>();
		// Reading .material gives this renderer its own material instance.
		mat = meshRend.material;
	}

	private void Update()
	{
		blinkIn -= Time.deltaTime;
		if (blinkIn <= 0f)
		{
			StartCoroutine(blinkAnim());
			// The next gap is at least 0.2 s, so each blink ends before the next one starts.
			blinkIn = Random.Range(blinkDuration * 2f, 2.5f);
		}
	}

	private IEnumerator blinkAnim()
	{
		mat.mainTexture = texBlink;
		yield return new WaitForSeconds(blinkDuration);
		mat.mainTexture = texNormal;
	}
}
