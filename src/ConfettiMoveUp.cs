/*
 * Drifts its object straight up at verticalMoveSpeed units per second.
 */
using UnityEngine;

public class ConfettiMoveUp : MonoBehaviour
{
    public float verticalMoveSpeed;

    private void Update()
    {
        transform.position += verticalMoveSpeed * Time.deltaTime * Vector3.up;
    }
}
