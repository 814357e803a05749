/*
 * An on-screen fire control that works either as a press button or as a draggable knob. In button
 * mode (isJusrPress), pointer down and up call StartFireJoystick and EndFireJoystick on the local
 * player. In knob mode, the knob follows the pointer and the static direction and angle are
 * updated for other code to read. The static isDown is true while the control is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireJoystick : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler
{
    public int movementRange;

    public RectTransform buttonBack;

    public RectTransform buttonKnob;

    public static Vector2 direction;

    public static float angle;

	public static bool isDown;

	public bool isJusrPress;

	private void Start()
	{
		isDown = false;
		if (isJusrPress)
		{
			buttonKnob.gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
		buttonKnob.position = buttonBack.position;
		isDown = false;
	}

	public void OnDrag(PointerEventData eventData)
    {
		if (!isJusrPress)
        {
			this.MyUpdate(eventData);
        }
    }

	void MyUpdate(PointerEventData data)
    {
		Vector2 buttonKnobCurPos = data.position;
		Vector2 buttonBackCurPos = buttonBack.position;
		Vector2 VectorFromTouch = buttonKnobCurPos - buttonBackCurPos;
		// A zero offset is skipped because it has no direction, and beyond movementRange the knob
		// is pinned to the rim. For example, with range 50, a touch 100 px to the right puts the
		// knob 50 px right, with direction (1,0) and angle 0.
		if (VectorFromTouch.sqrMagnitude > 0)
		{
			if (VectorFromTouch.magnitude > movementRange)
			{
				buttonKnobCurPos = buttonBackCurPos + (VectorFromTouch.normalized * movementRange);
			}
			buttonKnob.position = buttonKnobCurPos;
			direction = VectorFromTouch.normalized;
			angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (isJusrPress)
		{
			GameManager.instance.myPlayer.StartFireJoystick();
		}
		else
		{
			this.MyUpdate(eventData);
		}
		isDown = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (isJusrPress)
		{
			GameManager.instance.myPlayer.EndFireJoystick();
		}
		else
		{
			buttonKnob.position = buttonBack.position;
		}
		isDown = false;
	}
}
