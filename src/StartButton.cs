/*
 * Starts the game through the GameManager component as soon as a pointer presses this button,
 * before release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartButton : MonoBehaviour, IPointerDownHandler
{
    public GameObject gameManager;

    public void OnPointerDown(PointerEventData eventData)
    {
        gameManager.GetComponent<GameManager>().StartGame();
    }
}
