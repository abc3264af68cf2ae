/*
 * When a Player-tagged collider enters this 3D trigger, it passes extraFov to camMover as the new
 * default field of view.
 */
using UnityEngine;

public class FovValueSetter : MonoBehaviour
{
    public float extraFov;

    public CamMover camMover;

    
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
        camMover.SetDefaultFov(extraFov);
        }
    }
}
