/*
 * Shakes a camera object around this component's own starting local position. While trembling,
 * every third frame picks a random offset along the (1,1,1) diagonal, and the frames in between
 * ease back toward rest. Bump eases down from a vertical offset over half a second. Both write the
 * camera's local position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamShaker : MonoBehaviour
{
    public GameObject cam;
    private bool isTrembling;
    public float trembleStrength;
    private int trembleEachNFrame;
    private int currentFrameCount;

    public float bumpStrength;

    private Vector3 initialLocalPos;
    private Vector3 targetPos;

    private float trembleProgress;

    void Start()
    {
        initialLocalPos = transform.localPosition;
        targetPos = initialLocalPos;
        trembleEachNFrame = 3;
        currentFrameCount = 0;

        trembleProgress = 0.0f;

        isTrembling = false;
    }

    public void LateUpdate()
    {
        if (isTrembling)
        {
            if (currentFrameCount >= trembleEachNFrame)
            {
                float randomDir = Random.Range(-1.0f, 1.0f);
                // The offset is equal on all three axes. For example, randomDir 0.5 with strength
                // 0.2 moves the camera by (0.1, 0.1, 0.1).
                targetPos = initialLocalPos + (Vector3.one * randomDir * trembleStrength);

                trembleProgress = 0.0f;
                currentFrameCount = 0;
            }
            float origToTarget = 1.0f / trembleEachNFrame;
            // Lerp runs from the offset back to rest. With three frames per cycle, progress takes
            // the values 0, 1/3 and 2/3, so the camera never sits exactly at rest before the next
            // jump.
            Vector3 nextPos = Vector3.Lerp(targetPos, initialLocalPos, trembleProgress);
            trembleProgress += origToTarget;

            cam.transform.localPosition = nextPos;

            currentFrameCount++;

        }
    }

    public void SetTremble(bool state)
    {
        isTrembling = state;
        if (!state)
        {
            // Stopping snaps the camera straight back to rest.
            cam.transform.localPosition = initialLocalPos;
        }
    }

    public IEnumerator Bump()
    {
        Vector3 neutralPos = initialLocalPos;
        Vector3 bumpedPos = initialLocalPos + new Vector3(0.0f, bumpStrength, 0.0f);

        float progress = 0.0f;
        float duration = 0.5f;

        while(progress < duration)
        {
            // Timed by deltaTime, so the bump lasts about 0.5 s whatever the frame rate.
            cam.transform.localPosition = Vector3.Lerp(bumpedPos, neutralPos, progress / duration);
            progress += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
