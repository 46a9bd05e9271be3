/*
 * A click is passed to the owning activity as a MouseDown event that carries this control's name
 * and transform.
 */
using UnityEngine;

public class ButtonControl : SimpleControls {

	
	protected override void Start() {
		
		base.Start();
	}
	
	protected virtual void OnClick() {
		
		myActivity.GUILocalEvent(new object[]{myTransform.name,
				myTransform,
				EventType.MouseDown});
		
	}
	
	
}
