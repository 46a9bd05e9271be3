/*
 * Press control for the mouse or the first touch. It reports MouseDown and MouseUp, plus one
 * DragPerform per press once the horizontal drag passes 1.5% of the screen width.
 */
using UnityEngine;

public class PressControl : SimpleControls {
	
	bool pressed = false;
	bool notified = false;
	float xDragAmount;
	float xDragThresold;
	
	void Awake() {
		xDragAmount = 0;
		xDragThresold = 0.015f;
	}
	
	protected override void Start() {
		
		base.Start();
	}

	void OnPress(bool isPressed) {
		
		// In NGUI, touch id -1 is the left mouse button and 0 the first finger; other touches are
		// ignored.
		if(UICamera.currentTouchID == -1 || UICamera.currentTouchID == 0) {
			if(isPressed) {

					myActivity.GUILocalEvent(new object[]{myTransform.name,
							myTransform,
							EventType.MouseDown});
				pressed = true;
				xDragAmount = 0;
			}
			else {
				
				myActivity.GUILocalEvent(new object[]{myTransform.name,
						myTransform,
						EventType.MouseUp});
				
				pressed = false;
				notified = false;
			}
		}
	}
	
	void OnDrag(Vector2 delta) {
		
		// Drag is added up as a fraction of screen width. For example, 20 px on a 1024 px screen
		// adds about 0.0195, which passes 0.015. notified is only cleared on release.
		xDragAmount += delta.x / Screen.width;

		if(Mathf.Abs(xDragAmount) > xDragThresold && !notified){
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.DragPerform});
			notified = true;
		}
	}
}
