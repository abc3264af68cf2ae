/*
 * Collectible coin handled on the first player entry into its 2D trigger. It plays a pickup
 * animation, swaps its shine particles for a collect burst, adds one coin through the scene's
 * GameManager, pulses haptics, and destroys itself two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Vibration;
using HyperCasual;

public class Coin : MonoBehaviour
{
    public Animator animator;

    public GameObject particleShine;
    public GameObject particleCollected;

    bool isPickedUp;

    GameObject gameManager;

    private bool dontDisable;


    private void Awake()
    {
        // Looks up the controller by tag once, so the scene needs an object tagged GameController
        // that carries GameManager.
        gameManager = GameObject.FindWithTag("GameController");
    }
    void Start()
    {
    }

    public void SetDontDisable(bool enable)
    {
        dontDisable = enable;
    }

    public void PickedUp()
    {

        animator.Play("PickUp", -1, 0.0f);

        particleShine.SetActive(false);
        particleCollected.SetActive(true);
        // Starting the coroutine by name passes the 2 s delay as its single argument.
        StartCoroutine("SelfDestroy", 2.0f);

        gameManager.GetComponent<GameManager>().IncreaseCoins(1);
        VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.SelectionChange);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The flag stops a repeat overlap during the two seconds before destruction from
            // counting the coin twice.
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
