/*
 * Drags the object vertically with the pointer. Drag start records the gap between the pointer and
 * the object in y, and each drag step keeps that gap. x and z stay unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EpicScroller : MonoBehaviour, IBeginDragHandler, IDragHandler {
	private float _mouseYOffset;

	void Start () {

	}

	void Update () {

	}

	#region drag
	public void OnBeginDrag(PointerEventData eventData) {
		_mouseYOffset = EpicUtils.GetMousePosition().y - transform.position.y;
	}

	public void OnDrag(PointerEventData eventData) {
		float yPos = EpicUtils.GetMousePosition().y - _mouseYOffset;
		Vector3 pos = new Vector3(transform.position.x, yPos, transform.position.z);
		gameObject.transform.position = pos;
	}
	#endregion
}
