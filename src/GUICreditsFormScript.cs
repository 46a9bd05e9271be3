using UnityEngine;

public class GUICreditsFormScript : FormScript {
	
	
	public override void Start() {
		
		base.Start();
		
		// Node Background, our sprite, return to original scale, and fill your dimensions with him
		Transform background = myTransform.FindChild("Background");
		// Background fills the screen exactly.
		background.localScale = new Vector3(SimTaxi12.ScreenWidth, 
		                                    SimTaxi12.ScreenHeight,1f);
		
		Transform black = myTransform.FindChild("Black");
		// Black is 10 units larger than the screen in each direction, so no edge shows around the
		// background.
		black.localScale = new Vector3(SimTaxi12.ScreenWidth + 10, 
		                                    SimTaxi12.ScreenHeight + 10,1f);
		
		
		UIAnchor uiAnchor = myTransform.FindChild("Anchor").GetComponentInChildren<UIAnchor>();
		
		// The anchor positions against the main NGUI camera, so it has to be set after base.Start
		// has fetched the service.
		uiAnchor.uiCamera = nguiService.GetMainCamera;
	}


}
