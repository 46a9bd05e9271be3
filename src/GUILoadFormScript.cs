/*
 * Loading screen. Awake caches the first UISlider among the children, Start stretches the
 * background and black layers to the screen, and UpdateProgressBar writes a progress value into
 * the slider.
 */
using UnityEngine;

public class GUILoadFormScript : FormScript {
	
	UISlider uiSlider;
	
	/// <summary>
	/// base.Start is not called, so bInit stays false and Resize has no effect on this form. That
	/// is why transform is used here instead of myTransform.
	/// </summary>
	public void Start() {
		
		
		Transform background = transform.FindChild("Background");
		background.localScale = new Vector3(SimTaxi12.ScreenWidth, 
		                                    SimTaxi12.ScreenHeight,1f);

		Transform black = transform.FindChild("Black");
		black.localScale = new Vector3(SimTaxi12.ScreenWidth + 10, 
		                               SimTaxi12.ScreenHeight + 10,1f);
		
	}
	
	public void Awake() {
		uiSlider = transform.GetComponentInChildren<UISlider>();
	}
	
	/// <summary>
	/// NGUI sliders take a 0-1 value, e.g. 0.5 fills half the bar.
	/// </summary>
	public void UpdateProgressBar(float percentaje) {
		uiSlider.sliderValue = percentaje;
	}
}
