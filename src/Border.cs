/*
 * Sets the static game-over flag when the player collides with this border. The border can
 * optionally deactivate itself when it starts.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    public bool disableAtStart;
    public GameObject gameManager;

    void Start()
    {
        if(disableAtStart)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            GameManager.gameOver = true;
            Debug.Log("DEAD - GameManager.gameOver = " + GameManager.gameOver);
        }
    }
}
