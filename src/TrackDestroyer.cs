/*
 * Destroys any object tagged MapBlock whose 2D collider enters this trigger, logging the time and
 * name of each removal.
 */
using UnityEngine;

public class TrackDestroyer : MonoBehaviour
{
    public void Start()
    {
        Debug.Log("TRACK DESTROYER >> Started");
    }

    public void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.gameObject.tag == "MapBlock") {
            Debug.Log(Time.time + " TRACK DESTROYER >> Destrying this block: " + other.gameObject.name);
            Destroy(other.gameObject);
        }
    }
}
