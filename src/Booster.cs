/*
 * Launches the player with an impulse when it enters this trigger. The push runs along the vector
 * from the booster to its direction dummy, scaled by boostStrength. It then shows a particle
 * effect and plays a heavy haptic pulse.
 */
using UnityEngine;
using HyperCasual.Vibration;
using HyperCasual;

public class Booster : MonoBehaviour
{
    Vector3 upDir;
    Vector3 worldDir;
    public GameObject directionDummy;
    public float boostStrength;

    public GameObject particleBoost;

    private void Start()
    {
        upDir = directionDummy.transform.position - transform.position;
    }

    private void FixedUpdate()
    {
        upDir = directionDummy.transform.position - transform.position;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            upDir = directionDummy.transform.position - transform.position;

            // The offset is not normalized, so moving the dummy farther away also strengthens the
            // push. For example, a 2-unit offset with boostStrength 5 gives an impulse of 10.
            Vector2 boostForce = upDir;
            boostForce *= boostStrength;

            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(boostForce, ForceMode2D.Impulse);
            particleBoost.SetActive(true);
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);
        }
    }

}
