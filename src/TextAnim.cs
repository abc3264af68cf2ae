/*
 * Moves the object upward at speed units per second and starts shrinking it after 0.4 seconds. At
 * one second it deactivates its parent. OnEnable resets position, scale and timer so each
 * activation replays the effect.
 */
using UnityEngine;

public class TextAnim : MonoBehaviour {
    private Vector3 direction;
    public float speed;
    private float progress;
    private Vector3 enablePosition;

    private void OnEnable() {
        transform.localPosition = new Vector3(0f, 0f);
        transform.localScale = Vector3.one;
        progress = 0;
    }

    // Start is called before the first frame update
    private void Start() {
        direction = Vector3.up;
    }

    // Update is called once per frame
    private void Update() {
        var vectorToAdd = speed * Time.deltaTime * direction;
        transform.position += vectorToAdd;

        progress += Time.deltaTime;
        // Scale falls by 2 per second from 0.4 s onward.
        if (progress > 0.4f) {
            transform.localScale -= Vector3.one * Time.deltaTime * 2.0f;
        }

        if (progress >= 1.0f) {
            transform.parent.gameObject.SetActive(false);
        }
    }
}
