/*
 * Collectible diamond that trails a dummy object every frame. On the first player contact with its
 * 3D trigger, it plays its pickup animation, swaps particle effects, pulses a success haptic and
 * destroys itself after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Vibration;
using HyperCasual;

public class Diamond : MonoBehaviour
{
    public Animator animator;

    public GameObject particleShine;
    public GameObject particleCollected;
    public GameObject particle10Coins;

    bool isPickedUp;

    Vector3 yVelocity = Vector3.zero;

    public GameObject diamondDummyToFollow;

    Vector3 curPos;
    Vector3 targetPos;

    void Start()
    {
    }

    public void PickedUp()
    {

        animator.Play("PickUp", -1, 0.0f);

        particleShine.SetActive(false);
        particleCollected.SetActive(true);
        StartCoroutine("SelfDestroy", 2.0f);

        VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.NotificationSuccess);
    }

    private void Update()
    {
        curPos = transform.position;
        targetPos = diamondDummyToFollow.transform.position;
        // SmoothDamp with a 0.08 s smoothing time keeps yVelocity between frames, so the diamond
        // lags slightly behind the dummy.
        transform.position = Vector3.SmoothDamp(curPos, targetPos, ref yVelocity, 0.08f);
    }

    /// <summary>
    /// Uses the 3D trigger callback, so this object needs a 3D collider, unlike the coin and
    /// booster, which use 2D.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The flag keeps a repeat contact before destruction from firing the pickup twice.
            if (!isPickedUp)
            {
                isPickedUp = true;
                PickedUp();
            }

        }

    }

    public IEnumerator SelfDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}
