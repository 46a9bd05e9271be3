/*
 * Two-page help screen, stretched to the screen size. Start finds the pages and the Next/Prev
 * buttons, shows page 1 with Prev hidden, and points the anchor at the main camera. NextPage and
 * PrevPage call TweenPage only when the matching page is showing, so extra clicks in one direction
 * do nothing.
 */
using UnityEngine;

public class GUIHelpFormScript : FormScript {
	
	private GameObject uiPage1;
	private GameObject uiPage2;
	private GameObject uiButtonNext;
	private GameObject uiButtonPrev;
	
	private bool bPage1 = false;
	private bool bPage2 = false;
	
	public override void Start() {
		
		base.Start();
		
		// Node Background, our sprite, return to original scale, and fill your dimensions with him
		Transform background = myTransform.FindChild("Background");
		background.localScale = new Vector3(SimTaxi12.ScreenWidth, 
		                                    SimTaxi12.ScreenHeight,1f);
		
		Transform black = myTransform.FindChild("Black");
		
		// Black is 10 units larger than the screen in each direction, e.g. a 1024x768 screen gives
		// 1034x778.
		black.localScale = new Vector3(SimTaxi12.ScreenWidth + 10, 
		                               SimTaxi12.ScreenHeight + 10,1f);
		
		uiPage1 = myTransform.FindChild("Page1").gameObject;
		uiPage2 = myTransform.FindChild("Page2").gameObject;
		uiButtonNext = myTransform.FindChild("Buttons").FindChild("Next").gameObject;
		uiButtonPrev = myTransform.FindChild("Buttons").FindChild("Prev").gameObject;
		
		
		// Only page 2 and Prev are hidden here. Page 1 and Next keep the active state set in the
		// scene.
		bPage1 = true;
		bPage2 = false;
		uiPage2.SetActiveRecursively(bPage2);
		uiButtonPrev.SetActiveRecursively(false);
		
		UIAnchor uiAnchor = myTransform.FindChild("Anchor").GetComponentInChildren<UIAnchor>();
		
		uiAnchor.uiCamera = nguiService.GetMainCamera;
	}
	
	public void TweenPage() {
		
		// Start leaves the two flags opposite, and each call flips both, so they stay opposite and
		// the pages swap. Prev is shown on page 2 and Next on page 1.
		bPage1 = !bPage1;
		bPage2 = !bPage2;
		
		uiPage1.SetActiveRecursively(bPage1);
		uiPage2.SetActiveRecursively(bPage2);
		
		uiButtonPrev.SetActiveRecursively(bPage2);
		uiButtonNext.SetActiveRecursively(bPage1);
	}
	
	public void NextPage() {
		if(bPage1) TweenPage();
	}
	
	public void PrevPage() {
		if(bPage2) TweenPage();
	}
	
	
}
