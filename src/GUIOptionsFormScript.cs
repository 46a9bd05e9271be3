/*
 * Options screen that reads and writes settings on Game.Blackboard. Start loads the music and
 * effects volumes into two sliders and the saved quality index into a popup. It also moves the
 * FlagSelected frame onto the flag of the current language. The slider, language and quality
 * handlers write new values back and raise notifications that other listeners can act on.
 */
using UnityEngine;

public class GUIOptionsFormScript : FormScript {
	
	private UISlider uiMusicSlider;
	private UISlider uiFXSlider;
	private Transform uiMarco;
	private UIPopupList uiPopupQuality;
	
	public override void Start() {
		
		base.Start();
		
		uiMusicSlider = transform.FindChild("Slides").FindChild("Music").GetComponent<UISlider>();
		uiFXSlider = transform.FindChild("Slides").FindChild("Sound").GetComponent<UISlider>();
		
		// Volumes are read here as floats, but the change handlers below write them back as
		// strings.
		uiMusicSlider.sliderValue = Game.Blackboard.GetVariable<float>("music_volume");
		uiFXSlider.sliderValue = Game.Blackboard.GetVariable<float>("fx_volume");
	

		Transform background = myTransform.FindChild("Background");
		background.localScale = new Vector3(SimTaxi12.ScreenWidth, 
		                                    SimTaxi12.ScreenHeight,1f);

		Transform black = myTransform.FindChild("Black");
		black.localScale = new Vector3(SimTaxi12.ScreenWidth + 10, 
		                               SimTaxi12.ScreenHeight + 10,1f);
		
		// Marco = seleccionado
		Transform buttonHolder = transform.FindChild("Buttons");
		// uiMarco is the frame that marks the selected language. It is moved between flags, never
		// shown or hidden.
		uiMarco = buttonHolder.FindChild("FlagSelected");
		
		
		// Desactivar Checo
		buttonHolder.FindChild("FlagCzech").gameObject.SetActiveRecursively(false);
		
		
		// Button Quality
		uiPopupQuality = transform.Find("PopupQuality").GetComponent<UIPopupList>();
		// The stored quality int is used directly as an index into the popup items, so it must lie
		// within the list.
		uiPopupQuality.selection = uiPopupQuality.items[Game.Blackboard.GetVariable<int>("quality")];
		
		
		// Localizado?
		if(Localization.instance != null) {
			// A language not listed here leaves the frame where the scene placed it.
			switch(Localization.instance.currentLanguage) {
				case "Czech": uiMarco.position = buttonHolder.FindChild("FlagCzech").position; break;
				case "French": uiMarco.position = buttonHolder.FindChild("FlagFrance").position; break;
				case "Italian": uiMarco.position = buttonHolder.FindChild("FlagItaly").position; break;
				case "Spanish": uiMarco.position = buttonHolder.FindChild("FlagSpain").position; break;
				case "English": uiMarco.position = buttonHolder.FindChild("FlagEngland").position; break;
				case "German": uiMarco.position = buttonHolder.FindChild("FlagGermany").position; break;
				case "Polish": uiMarco.position = buttonHolder.FindChild("FlagPoland").position; break;			
			}
		}

		UIAnchor uiAnchor = myTransform.FindChild("Anchor").GetComponentInChildren<UIAnchor>();
		
		uiAnchor.uiCamera = nguiService.GetMainCamera;
	}
	
	
	/// <summary>
	/// These read the sliders themselves, not the Blackboard.
	/// </summary>
	public float GetMusicVolume() {
		return uiMusicSlider.sliderValue;
	}
	
	public float GetFXVolume() {
		return uiFXSlider.sliderValue;
	}
	
	
	/// <summary>
	/// The null check skips calls made before Start has cached the slider. The bool sent with
	/// OnVolumeChange tells listeners which volume changed: true for music, false for effects.
	/// </summary>
	public void OnSliderMusicChange() {
		if(uiMusicSlider != null) {
			Game.Blackboard.SetVariable("music_volume",uiMusicSlider.sliderValue.ToString(),true);
			Notifications<bool>.Invoke("OnVolumeChange",true);
		}
	}
	
	public void OnSliderFXChange() {
		if(uiFXSlider != null) {
			Game.Blackboard.SetVariable("fx_volume",uiFXSlider.sliderValue.ToString(),true);
			Notifications<bool>.Invoke("OnVolumeChange",false);
		}
	}
	
	/// <summary>
	/// Callers pass the position of the chosen flag. This method only moves the frame and raises
	/// OnLanguageChanged; it does not change Localization itself.
	/// </summary>
	public void SetLanguage(Vector3 newPosition) {
		uiMarco.position = newPosition;
		Notifications.Invoke("OnLanguageChanged");
	}
	
	public void OnQualityChanged(string val) {
		// Med is the fallback when val is not in the popup items (IndexOf returns -1) or sits past
		// index 2.
		SimTaxi12.QualityLevel level = SimTaxi12.QualityLevel.Med;
		
		if(uiPopupQuality != null) {
			
			switch(uiPopupQuality.items.IndexOf(val)) {
				case 0: level = SimTaxi12.QualityLevel.Low; break;
				case 1: level = SimTaxi12.QualityLevel.Med; break;
				case 2: level = SimTaxi12.QualityLevel.High; break;
			}
			
			// The level is saved as its int value, which Start later uses as the popup index.
			Game.Blackboard.SetVariable("quality",(int)level,true);
			Notifications.Invoke("OnQualityChanged");
		}
	}
}
