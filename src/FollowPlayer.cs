/*
 * Copies the player ball's position onto this object every frame.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public GameObject playerball;

    private void Update()
    {
        transform.position = playerball.transform.position;
    }
}
