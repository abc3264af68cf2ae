/*
 * At start, moves the linked decoration onto this placeholder's position, then deactivates the
 * placeholder.
 */
using UnityEngine;

public class DecorationPlaceHolder : MonoBehaviour
{
    public GameObject myOriginalDecoration;

    private void Start()
    {
        myOriginalDecoration.transform.position = transform.position;
        gameObject.SetActive(false);
    }
}
