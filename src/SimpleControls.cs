/*
 * Base class for GUI controls. Start caches the transform and calls LoadMyActivity. That method
 * walks up the parents to the nearest FormScript and takes its Activity as the target for events.
 * SetRequest stores an asset bundle request only when its url and name match the ones this control
 * expects.
 */
using UnityEngine;

public class SimpleControls : UIEventListener {
	
	private const int MAX_ITERATIONS = 10;
	protected Transform myTransform;
	protected GUIActivity myActivity;
	
	protected AssetBundleRequest requestAsset;
	protected string urlAsset = string.Empty;
	protected string nameAsset = string.Empty;
	
	public void LoadMyActivity() {
		// Cargar Activity referente a la forma
		// Recorrer la jerarquia buscando el component que necateme la forma
		
		Transform parentTransform = transform.parent;
		int i = 0;
		if(parentTransform != null) {
		
		// Looks at no more than 11 ancestors (checks at i = 0 to 10) and stops at the root. If no
		// form is found, the check below leaves myActivity unset.
		while(parentTransform.GetComponent<FormScript>() == null && i < MAX_ITERATIONS) {
			parentTransform = parentTransform.parent;	
			if(parentTransform == null) break;
			i++;
		}
		
			if(parentTransform != null) {
				FormScript form = parentTransform.GetComponent<FormScript>();
			
				if(form != null) {
					myActivity = form.Activity;
				}
			}
		}
	}
	
	protected virtual void Start() {
		myTransform = transform;
		
		LoadMyActivity();
	}
	
	public virtual bool SetRequest(string theUrl, string theName, AssetBundleRequest theRequest) {
		
		if(theUrl == urlAsset && theName == nameAsset) {
			requestAsset = theRequest;
			return true;
		}
		
		return false;
	}
}
