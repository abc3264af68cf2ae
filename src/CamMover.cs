/*
 * Positions and zooms the gameplay camera. Start places it from the maze builder's reference
 * position and widens the field of view by maze size and camera mode. LateUpdate then tracks the
 * player along z, or along x and z, and eases the FOV toward a base value plus a growth add-on.
 * Other scripts turn, zoom and move the camera through public methods and coroutines that act on
 * the parent pivot, the camera's local transform or the FOV. In fixed-camera mode LateUpdate does
 * nothing, so the camera stays where Start placed it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamMover : MonoBehaviour
{
    public GameObject playerBall;
    public Camera cam;
    Vector3 camStartPos;
    public Animator animator;
    private float camX;
    private float camZ;
    private Vector3 targetPos;
    private float camAngle;
    /// <summary>
    /// Pivot rotated by the turn and angle methods. GetCamParentRot and SetCamParentRot read and
    /// write its local rotation.
    /// </summary>
    public GameObject camParentAxis;

    //Other variables
    private float initialFov;
    /// <summary>
    /// Base FOV that LateUpdate eases toward and ZoomAnim animates. It starts equal to the widened
    /// initialFov and is shifted by zooms, cheats and SetDefaultFov.
    /// </summary>
    private float defaultFovCurrent;
    private Vector3 currentpos;
    private Vector3 playerpos;

    /// <summary>
    /// Extra FOV built up by IncreaseFovSnakeSizeAddOn and added to the base every frame.
    /// </summary>
    private float fovSnakeSizeAddOn;
    /// <summary>
    /// Velocity state for SmoothDamp, carried between frames.
    /// </summary>
    float smoothVelocity;

    private bool followPlayerOnX;


    //Fixed camera variables
    private bool fixedCam;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        // The animator stays frozen until PlayCamAnimAtStart sets its speed back to 1.
        animator.speed = 0;

        fovSnakeSizeAddOn = 0;
        followPlayerOnX = false;

        // Copied once from the static setting. SetFixedCam can change it later for this instance
        // only.
        fixedCam = GameManager.isUsingFixedCam;

        initialFov = cam.fieldOfView;
    }

    void Start()
    {
        initialFov = cam.fieldOfView;

        camStartPos = Vector3.zero;
        // Only x comes from the maze reference. y stays 0, and z depends on the camera mode.
        camStartPos.x = MazeBuilder.camRefPos.x;

        if (fixedCam)
        {
            camStartPos.z = MazeBuilder.camRefPos.z;
            // Fixed mode tilts the pivot 5 degrees about its local x axis once at start.
            camParentAxis.transform.Rotate(new Vector3(5.0f, 0.0f, 0.0f), Space.Self);
        }
        else
        {
            camStartPos.z = playerBall.transform.position.z;
        }

        transform.position = camStartPos;

        // Example additions: at height 5, a fixed camera gets +20 and a wide maze otherwise gets
        // +6. At height 3, it is +10 or +6 in the same way. At height 2, any wide maze gets +11,
        // fixed or not, and a narrow one gets nothing.
        if (MazeBuilder.mazeHeight > 3)
        {
            if (fixedCam)
            {
                initialFov += 20.0f;
            }
            else if (MazeBuilder.mazeIsWide)
            {
                initialFov += 6.0f;
            }

        }
        else if (MazeBuilder.mazeHeight == 3)
        {
            if (fixedCam)
            {
                initialFov += 10.0f;
            }
            else if (MazeBuilder.mazeIsWide)
            {
                initialFov += 6.0f;
            }
        }
        else
        {
            if (MazeBuilder.mazeIsWide)
            {
                initialFov += 11.0f;
            }
        }

        cam.fieldOfView = initialFov;
        // The live FOV and the base both start at the widened value, so later zooms and
        // SetDefaultFov measure from it.
        defaultFovCurrent = initialFov;
    }

    private void LateUpdate()
    {
        playerpos = playerBall.transform.position;

        if (!fixedCam)
        {
            //Set camera position
            if (followPlayerOnX)
            {
                // Following on x keeps the camera over the player in the ground plane; its height
                // is kept.
                currentpos = new Vector3(playerpos.x, transform.position.y, playerpos.z);

            }
            else
            {
                if (fixedCam)
                {
                    currentpos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                }
                else
                {
                    // Default follow keeps x and y and tracks only the player's z.
                    currentpos = new Vector3(transform.position.x, transform.position.y, playerpos.z);
                }

            }

            transform.position = currentpos;

            //Set camera FOV
            float newfov = defaultFovCurrent + fovSnakeSizeAddOn;
            // SmoothDamp with a 0.1 s smoothing time eases toward base plus add-on. Changes to
            // either one therefore show up gradually, not in a single frame.
            cam.fieldOfView = Mathf.SmoothDamp(cam.fieldOfView, newfov, ref smoothVelocity, 0.1f);
        }
    }

    public void IncreaseFovSnakeSizeAddOn()
    {
        if (!fixedCam)
        {
            // Each call widens the target FOV by 0.04 degrees, so 25 calls add one degree. Fixed
            // mode ignores the call.
            fovSnakeSizeAddOn += 0.04f;
        }
    }

    public void MoveCamManually(Vector3 movdir)
    {
        // Moves 5 world units per unit of movdir. In follow mode, LateUpdate overwrites the
        // tracked axes on the next frame, so only y keeps the change.
        transform.position += (movdir * 5.0f);
    }

    //For Cheat codes below
    public void Cheat_ChangeDefaultFov(float value)
    {
        // Shifts the base that LateUpdate eases toward. In fixed mode nothing reads the base each
        // frame, so the visible FOV does not change.
        defaultFovCurrent += value;
    }

    public void Cheat_ChangeCurrentFov(float value)
    {
        // A direct FOV write only sticks in fixed mode, where LateUpdate leaves the FOV alone. The
        // base is synced so later reads match.
        if (fixedCam)
        {
            cam.fieldOfView += value;
            defaultFovCurrent = cam.fieldOfView;
        }
    }

    public float GetDefaultFov()
    {
        return defaultFovCurrent;
    }

    public void SetDefaultFov(float addedFov)
    {
        // Offsets from the widened start FOV, not the current base, so repeated calls don't stack.
        // Calling SetDefaultFov(5) twice from 60 gives 65, not 70.
        defaultFovCurrent = initialFov + addedFov;
    }

    public Quaternion GetCamParentRot()
    {
        return camParentAxis.transform.localRotation;
    }

    public void SetCamParentRot(Quaternion rot)
    {
        camParentAxis.transform.localRotation = rot;
    }

    public Vector3 GetCamPos()
    {
        return cam.transform.localPosition;
    }

    public void SetCamPos(Vector3 pos)
    {
        cam.transform.localPosition = pos;
    }



    // Camera moving functions:
    public void SetCamAngleAtStart()
    {
        // Levels cycle through four yaw angles: level 4 gives 12, 5 gives -12, 6 gives 20 and 7
        // gives -20. The default case catches negative levels, where % returns a negative
        // remainder.
        switch(GameManager.currentLevel % 4)
        {
            case 3:
                camAngle = -20.0f;
                break;
            case 2:
                camAngle = 20.0f;
                break;
            case 1:
                camAngle = -12.0f;
                break;
            case 0:
                camAngle = 12.0f;
                break;
            default:
                camAngle = 0.0f;
                break;
        }

        // Rotate is relative, so calling this twice applies the angle twice.
        camParentAxis.transform.Rotate(new Vector3(0.0f, camAngle, 0.0f), Space.Self);
    }

    public void SetCamAngleForOnboardingMaps()
    {
        print("CAM MOVER >> Setting cam angle for Onboarding map: Angle = " + camAngle);
        // Reuses the angle last stored by SetCamAngleAtStart. Before that call, camAngle is 0 and
        // nothing turns.
        camParentAxis.transform.Rotate(new Vector3(0.0f, camAngle, 0.0f), Space.Self);
    }


    public void TurnCamLeft()
    {
        // Each turn is a relative 5-degree step about the pivot's local axes. Left and right use
        // y; up and down use x.
        camParentAxis.transform.Rotate(new Vector3(0.0f, 5.0f, 0.0f), Space.Self);
    }

    public void TurnCamRight()
    {
        camParentAxis.transform.Rotate(new Vector3(0.0f, -5.0f, 0.0f), Space.Self);
    }

    public void TurnCamUp()
    {
        camParentAxis.transform.Rotate(new Vector3(5.0f, 0.0f, 0.0f), Space.Self);
    }

    public void TurnCamDown()
    {
        camParentAxis.transform.Rotate(new Vector3(-5.0f, 0.0f, 0.0f), Space.Self);
    }

    public float GetCamAngle()
    {
        return camAngle;
    }

    public void PlayCamAnimAtStart()
    {
        // Unfreezes the animator, held at speed 0 since Awake, before playing the clip.
        animator.speed = 1;
        animator.Play("Cam_MoveDownAtStart");
    }

    public IEnumerator MoveDownAtStart()
    {
        Vector3 currentPos = cam.transform.position;
        float speed = 50.0f;

        // MoveTowards lands exactly on the target, and Vector3 != compares within a small
        // tolerance, so the loop ends on arrival. At 50 units per second, a 10-unit move takes
        // about 0.2 s.
        while (currentPos != targetPos)
        {
            float step = speed * Time.deltaTime;

            currentPos = Vector3.MoveTowards(currentPos, targetPos, step);
            cam.transform.position = currentPos;

            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator ZoomAnim(float deltaFov)
    {
        if (!fixedCam)
        {
            float startValue;
            float goalValue;

            // Acts as a toggle. At the initial base it zooms to initialFov plus deltaFov;
            // otherwise it returns to initialFov.
            if (defaultFovCurrent == initialFov)
            {
                startValue = initialFov;
                goalValue = initialFov + deltaFov;
            }
            else
            {
                startValue = defaultFovCurrent;
                goalValue = initialFov;
            }

            float progress = 0.0f;
            float step = 0.10f;

            // Progress rises by 0.1 per frame, and Lerp clamps t at 1. After about eleven frames
            // the value equals goalValue exactly and the loop stops. Only the base is written, so
            // LateUpdate eases the visible FOV.
            while (defaultFovCurrent != goalValue)
            {
                defaultFovCurrent = Mathf.Lerp(startValue, goalValue, progress);
                progress += step;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Goes to secondFov, waits 0.1 s, then ends one degree narrower than where it started. Each
    /// leg ends once progress has passed 1 and Lerp has clamped to its goal, since LateUpdate
    /// smooths the FOV between frames.
    /// </summary>
    public IEnumerator ZoomPingPongAnim(float secondFov)
    {
        if (!fixedCam)
        {
            float startFov = cam.fieldOfView;

            //Go to secondFov
            float progress = 0.0f;
            float step = 0.10f;
            while (progress < 1.0f + step)
            {
                cam.fieldOfView = Mathf.Lerp(startFov, secondFov, progress);
                progress += step;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.1f);

            //Return back to startFov
            progress = 0.0f;
            float shieldZoom = startFov - 1.0f;
            while (progress < 1.0f + step)
            {
                cam.fieldOfView = Mathf.Lerp(secondFov, shieldZoom, progress);
                progress += step;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void SetFollowPlayerOnX(bool status)
    {
        // Switches LateUpdate between z-only tracking and x-and-z tracking.
        followPlayerOnX = status;
    }

    public bool GetFollowPlayerOnX()
    {
        return followPlayerOnX;
    }

    //Fixed Cam Stuff
    public void SetFixedCam(bool status)
    {
        // When true, LateUpdate, both zoom coroutines and the size add-on stop changing the
        // camera.
        fixedCam = status;
    }

    public bool GetFixedCam()
    {
        return fixedCam;
    }

}
