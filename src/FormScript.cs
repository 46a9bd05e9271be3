/*
 * Base class for the game's forms. Start caches the transform and gets the NGUIService, then marks
 * the form as initialised. Only after that does Resize stretch the Background child to the given
 * width and height. SimpleControls.LoadMyActivity reads Activity from the nearest FormScript
 * ancestor to find where control events go.
 */
using UnityEngine;

public class FormScript : MonoBehaviour {

	private GUIActivity activity;
	public GUIActivity Activity {
		get { return activity;}
		set { activity = value;}
	}
	
	protected Transform myTransform;
	protected NGUIService nguiService;
	
	private bool bInit = false;
	
	// Use this for initialization
	public virtual void Start () {

		myTransform = transform;
		
		nguiService = Game.GetService<NGUIService>();
		
		bInit = true;
	}
	
	public virtual void Resize(int dw, int dh) {
		
		// If Resize is called before Start has run, it does nothing, because myTransform is not
		// set yet.
		if(bInit) {
			Transform background = myTransform.FindChild("Background");
			if(background != null) {
				background.localScale = new Vector3(dw,
			                                        dh,1f);
				Debug.Log ("W: " + dw.ToString() + 
				           "H: " + dh.ToString());
			}
		}
	}
	

}
