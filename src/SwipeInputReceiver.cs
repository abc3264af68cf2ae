using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a finger drag on the swipe area into one swipe direction per touch. The swipe expires
/// after swipeLifetime if the snake does not take it, and lifting the finger allows the next one.
/// </summary>
public class SwipeInputReceiver : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public PlayerController playerController;
    public float minSwipeDistance = 50f;
    public float swipeLifetime = 0.25f;

    private bool swipeSent;

    public void OnPointerDown(PointerEventData eventData)
    {
        swipeSent = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - eventData.pressPosition;
        if (swipeSent || delta.magnitude < minSwipeDistance)
        {
            return;
        }

        // The longer axis of the drag picks the direction; screen up is the maze's forward.
        string direction;
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            direction = delta.x > 0 ? "Right" : "Left";
        }
        else
        {
            direction = delta.y > 0 ? "Up" : "Down";
        }

        swipeSent = true;
        playerController.SetSwipeDirections(direction);
        StartCoroutine(playerController.CancelSwipeAfterDelay(swipeLifetime));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PlayerController.swipeBlocked = false;
    }
}
