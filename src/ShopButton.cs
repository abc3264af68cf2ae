/*
 * Holds a shop button's index and the objects it shows, and hides the selected tick when the
 * button wakes.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    public int thisButtonIndex;
    public Transform slotForModel;
    public GameObject textNew;
    public GameObject redDot;
    public GameObject tickSelected;
    public GameManager gameManager; 

    void Awake()
    {
        tickSelected.SetActive(false);
    }

    public void SetButtonIndex(int i)
    {
        thisButtonIndex = i;
    }
}
