/*
 * Adds the camera angle to this object's yaw once at start.
 */
using UnityEngine;

public class RotateToFaceCamera : MonoBehaviour
{
    public CamMover cammover;

    private void Start()
    {
        // get camera angle
        float camAngle = cammover.GetCamAngle();

        transform.Rotate(new Vector3(0, camAngle, 0));
    }
}
