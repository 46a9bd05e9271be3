/*
 * Tooltip that scales in with tweens and shows its content when a tween finishes. Hide plays the
 * tweens in reverse at half their duration. Because bShow is then false, the next finish callback
 * destroys the tooltip object.
 */
using UnityEngine;

public class ToolTip : FormScript {

	TweenScale background;
	TweenScale arrow;
	TweenScale marco;
	GameObject content;
	bool bShow = false;
	
	public void Awake() {
		
		// Set here because Awake runs before FormScript.Start would set myTransform.
		myTransform = transform;
		content = myTransform.FindChild("Content").gameObject;
		
		background = myTransform.FindChild("Background").GetComponent<TweenScale>();
		
		arrow = myTransform.FindChild("Pictures").FindChild("Arrow").GetComponent<TweenScale>();
		
		marco = myTransform.FindChild("Pictures").FindChild("Marco").GetComponent<TweenScale>();
		
		content.SetActiveRecursively(false);
		
		bShow = true;
	}
	
	// Using in TweenScale event function onFinished(GameObject o)
	public void OnShowContent() {
		if(bShow) {
			content.SetActiveRecursively(true);
		} else {
			Destroy(myTransform.gameObject);
		}
	}
	
	public void Hide() {
		
		bShow = false;
		
		// Duration is halved in place, so each further Hide halves it again.
		marco.duration /= 2;
		marco.Play(false);
		
		arrow.duration /= 2;
		arrow.Play(false);
		
		content.SetActiveRecursively(false);
		
		background.duration /= 2;
		background.Play(false);
	}
}
