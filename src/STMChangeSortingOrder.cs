/*
 * Copies the chosen sorting order and layer name onto this object's Renderer whenever the
 * component is enabled or edited in the inspector; without a Renderer nothing changes.
 */
using UnityEngine;

public class STMChangeSortingOrder : MonoBehaviour
{
    public int sortingOrder = 0;
    public string sortingLayer = "Default";

    void OnEnable()
    {
        Refresh();
    }
    void OnValidate()
    {
        Refresh();
    }
    public void Refresh()
    {
        Renderer renderer = GetComponent<Renderer>();
        if(renderer != null)
        {
            renderer.sortingOrder = sortingOrder;
            renderer.sortingLayerName = sortingLayer;
        }
    }
}
