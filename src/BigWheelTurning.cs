using UnityEngine;

/// <summary>
/// Holds the Rigidbody2D to turn and a speed value for it.
/// </summary>
public class BigWheelTurning : MonoBehaviour
{
    public Rigidbody2D axisToRotate;

    public float turnSpeedAndDir;

    public BigWheelTurning()
    {
    }

    private void FixedUpdate()
    {
    }
}
