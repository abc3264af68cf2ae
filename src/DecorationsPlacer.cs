/*
 * Moves one of six pre-placed decoration objects to a given world position, chosen by name. Names
 * are matched exactly and case-sensitively, and any other name leaves every decoration where it
 * was.
 */
using UnityEngine;

public class DecorationsPlacer : MonoBehaviour
{
    public GameObject Tree1;
    public GameObject Tree2;
    public GameObject Tree3;
    public GameObject Tree4;

    public GameObject Island;
    public GameObject Volcano;

    public void PlaceDecoration(string name, Vector3 pos)
    {
        // Each case only repositions an object; nothing is created or activated here.
        switch(name)
        {
            case "Tree1":
                Tree1.transform.position = pos;
                break;
            case "Tree2":
                Tree2.transform.position = pos;
                break;
            case "Tree3":
                Tree3.transform.position = pos;
                break;
            case "Tree4":
                Tree4.transform.position = pos;
                break;
            case "Island":
                Island.transform.position = pos;
                break;
            case "Volcano":
                Volcano.transform.position = pos;
                break;
        }
    }


}
