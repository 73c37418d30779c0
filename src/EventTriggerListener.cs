/*
 * Lets code attach plain callbacks for pointer down, up, enter and exit to a UI object. Get
 * returns the object's listener, adding one on first use. Each override calls its delegate with
 * the object and does nothing while the delegate is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the pointer events of a UI object to plain handlers, each called with the object.
/// </summary>
public class EventTriggerListener : EventTrigger {

	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onDown;
	public VoidDelegate onUp;
	public VoidDelegate onEnter;
	public VoidDelegate onExit;

	//取得对象的监听器，没有就加上
	public static EventTriggerListener Get(GameObject go){
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if(listener == null){
			// One listener per object, so later Get calls share its delegates; assigning with =
			// replaces an earlier handler.
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnPointerDown(PointerEventData eventData){
		if(onDown != null) onDown(gameObject);
	}

	public override void OnPointerUp(PointerEventData eventData){
		if(onUp != null) onUp(gameObject);
	}

	public override void OnPointerEnter(PointerEventData eventData){
		if(onEnter != null) onEnter(gameObject);
	}

	public override void OnPointerExit(PointerEventData eventData){
		if(onExit != null) onExit(gameObject);
	}
}
