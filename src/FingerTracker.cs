/*
 * Keeps this object under the pointer, 300 units beyond the main camera's near plane. Its mesh is
 * visible only while the primary mouse button is held.
 */
using UnityEngine;

public class FingerTracker : MonoBehaviour
{
    Camera cam;
    MeshRenderer mesh;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
        mesh = GetComponent<MeshRenderer>();
        mesh.enabled = false;
    }

    void LateUpdate()
    {
        Vector2 _inputpos = Input.mousePosition;
        // ScreenToWorldPoint takes depth from z, so the marker sits a fixed distance in front of
        // the camera.
        Vector3 newPos = cam.ScreenToWorldPoint(new Vector3(_inputpos.x, _inputpos.y, cam.nearClipPlane + 300.0f));
        transform.position = newPos;

        // The mesh is hidden in Start, so it first appears on the first press.
        if (Input.GetMouseButtonDown(0))
        {
            mesh.enabled = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            mesh.enabled = false;
        }
    }
}
