using UnityEngine;

/// <summary>
/// Turns a Rigidbody2D by turnSpeedAndDir degrees per second; the sign gives the direction.
/// </summary>
public class BigWheelTurning : MonoBehaviour
{
    public Rigidbody2D axisToRotate;

    public float turnSpeedAndDir;

    private void FixedUpdate()
    {
        axisToRotate.MoveRotation(axisToRotate.rotation + turnSpeedAndDir * Time.fixedDeltaTime);
    }
}
