using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen move control: a press or a drag points the static direction from the base to the
/// touch, and the player's snake turns toward it. Releasing keeps the last direction.
/// </summary>
public class MoveJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public RectTransform buttonBack;

    public static Vector2 direction;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 fromBack = eventData.position - (Vector2)buttonBack.position;
        if (fromBack.sqrMagnitude > 0)
            direction = fromBack.normalized;
    }
}
