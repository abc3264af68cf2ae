/*
 * Drives an ending camera shot. On start it disables CamMover and picks a turn direction by level
 * parity. Each frame it then spins the camera dummy, widens the FOV until it reaches maxCamFov,
 * and glides the dummy toward a point at maxCamHeight. That point keeps the dummy's z and takes
 * its x from either the player or the dummy's own start.
 */
using UnityEngine;

public class EndCinematic : MonoBehaviour
{
    public Camera cam;
    public CamMover camMover;
    public GameObject camDummy;
    float rotDir; //Cam will rotate that much against player move direction.
    public float maxCamFov;
    public float maxCamHeight;
    public float camZoomSpeed;
    public float camRotSpeed;
    public float camMoveSpeed;

    //Optional
    public GameObject player;
    Vector3 playerPos;
    public bool alignOnPlayerXGradually;

    Vector3 targetPos;

    void Start()
    {
        // Even levels turn with rotDir -1 and odd levels with +1. A negative odd level also gets
        // +1, since its remainder is -1, not 0.
        if(GameManager.currentLevel % 2 == 0)
        {
            rotDir = -1.0f;
        }
        else
        {
            rotDir = 1.0f;
        }

        camRotSpeed = camRotSpeed * rotDir;

        // CamMover is disabled so its LateUpdate stops overwriting the camera's position and FOV.
        camMover.enabled = false;
        // The player's position is sampled once, so later player movement doesn't change the
        // target.
        playerPos = player.transform.position;

        if (alignOnPlayerXGradually)
        {
            targetPos = new Vector3(playerPos.x, maxCamHeight, camDummy.transform.position.z); //Apply Optional x stuff
        }
        else
        {
            targetPos = new Vector3(camDummy.transform.position.x, maxCamHeight, camDummy.transform.position.z); //Apply Optional x stuff
        }
    }

    private void Update()
    {
        //Rotate cam
        float deltaAngle = camRotSpeed * Time.deltaTime;
        camDummy.transform.Rotate(Vector3.up * deltaAngle, Space.Self);

        //Zoom cam to max value
        if(cam.fieldOfView < maxCamFov)
        {
            float deltaFov = camZoomSpeed * Time.deltaTime;
            // The FOV can pass maxCamFov by up to one frame's step before growth stops.
            cam.fieldOfView += deltaFov;
        }

        if(camDummy.transform.position != targetPos)
        {
            Vector3 currentPos = camDummy.transform.position;
            camDummy.transform.position = Vector3.MoveTowards(currentPos, targetPos, camMoveSpeed * Time.deltaTime);
        }

    }
}
