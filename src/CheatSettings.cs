/*
 * Keeps camera position, camera axis rotation, default field of view, a snake type string and a
 * hide-top-UI flag on an object that survives scene loads, so values set before a load can be read
 * after it. Each value only has a plain setter and getter here, and the snake-type pair also logs.
 */
using UnityEngine;

public class CheatSettings : MonoBehaviour
{
    private Vector3 camPos;

    private Quaternion camAxisRot;

    private string snakeType;

    private float defaultFov;
    
    private void OnEnable()
    {
        // Runs on every enable, not just the first, so the object is kept across scene loads once
        // it has been enabled.
        DontDestroyOnLoad(gameObject);
    }
    
    
    public void SetCamAxisRot(Quaternion rot)
    {
        camAxisRot = rot;
    }

    public Quaternion GetCamAxisRot()
    {
        return camAxisRot;
    }
    
    public void SetCamPos(Vector3 pos)
    {
        camPos = pos;
    }

    public Vector3 GetCamPos()
    {
        return camPos;
    }

    public float GetDefaultFov()
    {
        return defaultFov;
    }

    public void SetDefaultFov(float fov)
    {
        defaultFov = fov;
    }

    public void SetSnakeType(string type)
    {
        Debug.Log("CHEAT SETTING - Setting Snake type: " + type);
        snakeType = type;
    }

    public string GetSnakeType()
    {
        // Logs and returns null if SetSnakeType was never called.
        Debug.Log("CHEAT SETTING - returning: " + snakeType);
        return snakeType;
    }

    private bool mustHideTopUI;

    public bool GetMustHideTopUI()
    {
        return mustHideTopUI;
    }
    public void SetMustHideTopUI(bool state)
    {
        mustHideTopUI = state;
    }
}
