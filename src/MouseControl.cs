/*
 * Turns NGUI press, hover and drag callbacks into GUILocalEvent calls on the owning activity. Each
 * call carries the control's name, transform and an EventType. A press sends MouseDown. A release
 * sends MouseUp unless a drag happened; then Drop sends DragExited instead and clears the drag
 * flag. Hover changes the cursor and sends MouseMove or Ignore, but only on the listed Windows and
 * Flash platforms.
 */
using UnityEngine;

// Override SimpleControls

public class MouseControl : SimpleControls {
	
	/// <summary>
	/// Set by OnDrag and cleared only by Drop, so it decides whether the next release counts as a
	/// drop or a MouseUp.
	/// </summary>
	protected bool bDragging = false;
	private UICursor cursor;
	
	protected override void Start() {
		
		base.Start();
		
		// Is null when no UICursor child exists; the hover handlers check for that.
		cursor = GetComponentInChildren<UICursor>();
	}
	
	private void MouseDown() {
		
		if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.MouseDown});
		}
	}
	
	
	private void MouseUp() {
		
		
		// Drag
		if(bDragging) {
			Drop();
		}
		else if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.MouseUp});
		}
		
	}
	
	
	
	// Mobile platform har not mouse hover function
	private void MouseEnter() {
		
		if(cursor != null)
			cursor.SetHandCursor();
		
		if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.MouseMove});
		}
	}
	
	private void MouseExit() {
		
		if(cursor != null)
			cursor.SetDefaultCursor();
		
		if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.Ignore});
		}
	}
	
	
	protected virtual void OnPress(bool isPressed) {
		
		if(isPressed) {
			MouseDown();
		}
		else {
			MouseUp();
		}
	}
	
	
	protected virtual void OnHover(bool isOver) {
		
		// On any platform not listed here, hover sends no events and the cursor does not change.
		if(Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.FlashPlayer){
		
			if(isOver == true) { 
				MouseEnter();
			}
			else {
				MouseExit();
			}
		}
	}
	
	/// <summary>
	/// DragPerform is sent on every drag callback, not once per gesture.
	/// </summary>
	protected virtual void OnDrag(Vector2 delta) {
	
		if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.DragPerform});
		}
		bDragging = true;
	}
	
	protected virtual void Drop() {
		
		if(myActivity != null) {
			myActivity.GUILocalEvent(new object[]{myTransform.name,
					myTransform,
					EventType.DragExited});
		}
		bDragging = false;
	}
}
