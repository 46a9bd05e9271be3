using UnityEngine;

/// <summary>
/// Row that tints itself on release; a toggle row flips its selected state on each press.
/// </summary>
public class ListViewRow : MouseControl {
	public UISprite target; 			// Component in child named Selected Tint
	public string normalSprite;			// Normal Tint
	public string pressedSprite;		// Highlight Tint
	public bool isToogle;				// True, for level list
	
	protected GenericListView parentList;
	
	protected bool bPressed;
	protected bool bDrag;
	
	protected override void Start() {
		
		base.Start();
		
		bPressed = false;
		target.spriteName = normalSprite;
		target.MakePixelPerfect();
		target.MarkAsChanged();
	}
	
	public void SetActiveContent(bool bActive){
		int nChild = transform.GetChildCount();
				
		for(int i = 0; i < nChild; i++) {
			
			GameObject child = transform.GetChild(i).gameObject; 
			
			// The BackGround child always stays active.
			if(child.name != "BackGround") {
				child.SetActiveRecursively(bActive);
			}
		}
	}
	
	// Called for UnHigh Level row when not Low Level Row is selected
	public void UnSelect() {
		target.spriteName = normalSprite;
		target.color = Color.white;
		target.MakePixelPerfect();
		target.MarkAsChanged();
	}
	
	/// <summary>
	/// Press records the state and release applies the highlight, then the base forwards the event
	/// to the activity.
	/// </summary>
	protected override void OnPress(bool isPressed) {
		
		if(isPressed) {
			SavePress();
		}
		else {
			HighLight();
		}
		
		base.OnPress(isPressed);
		
	}
	
	protected override void OnHover(bool isOver) {
		
		base.OnHover(isOver);
				
	}
	
	/// <summary>
	/// A drag cancels the press (a toggle row keeps the state it had before) and skips the next
	/// highlight, so scrolling the list does not select a row; the base drag event is not sent.
	/// </summary>
	protected override void OnDrag(Vector2 delta) {
		
		if(!bDrag)
			bPressed = isToogle ? !bPressed : false;
		
		bDrag = true;
	}
	
	private void SavePress() {
		
		if(isToogle) {
			bPressed = !bPressed;
		}
		else {
			bPressed = true;
		}
	}
	
	private void HighLight() {
		
		if(!bDrag) {
			target.spriteName = bPressed ? pressedSprite : normalSprite;
			target.color = bPressed ? Color.red : Color.white;
			target.MakePixelPerfect();
			target.MarkAsChanged();
			
			parentList.SelectRow(this);
		}
		
		// Cleared on every release, so only the release that ends a drag is ignored.
		bDrag = false;
	}
	
}
