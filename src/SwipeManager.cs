/*
 * Turns a pointer drag on this UI element into weapon rotation: pointer down and up set the drag
 * state on WeaponRotation, and while dragging Update passes the horizontal mouse movement on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	private bool _dragging = false;

	private Vector2 m_PreviousTouchPos;

	private Vector3 m_PreviousMouse;
	private Vector3 m_Center = Vector3.zero;
	private int m_Id = -1;

	WeaponRotation weaponRotation;

	public void OnPointerDown (PointerEventData eventData) {
		weaponRotation.IsDragging = true;
		m_Id = eventData.pointerId;
		m_PreviousMouse = Input.mousePosition;
		_dragging = true;
	}

	public void OnPointerUp (PointerEventData eventData) {
		weaponRotation.IsDragging = false;
		_dragging = false;
	}

	void Start () {

		weaponRotation = WeaponRotation.instance;

	}

	void Update () {


		// Runs only when at least m_Id + 1 touches exist; RotX is the mouse delta times 10, so a
		// 3-pixel move gives 30, and zero movement counts as a left swipe.
		if (_dragging && Input.touchCount >= (m_Id + 1) && m_Id != -1) {
			Vector2 pos;
			m_Center = m_PreviousTouchPos;
			m_PreviousTouchPos = Input.touches [m_Id].position;
			pos.x = Input.mousePosition.x - m_PreviousMouse.x;

			weaponRotation.RotX = (pos.x) * 10;

			m_PreviousMouse = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0);

			if (pos.x > 0) {
				weaponRotation.SwipeRight = true;
			}
			else {
				weaponRotation.SwipeLeft = true;
			}


		}

	}
}
