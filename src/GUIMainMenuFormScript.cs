/*
 * Main menu that also serves as the pause menu. Start finds the play and quit buttons and
 * stretches the background layers. If SetInGame(true) was called beforehand, it renames the play
 * button to ResumeButton and relabels both buttons.
 */
using UnityEngine;

public class GUIMainMenuFormScript : FormScript {
	
	private bool bInGame = false;

	public override void Start() {
		
		base.Start();

		GameObject playButton = nguiService.FindChild(myTransform,"PlayButton").gameObject;
		UILabel playLabel = playButton.GetComponentInChildren<UILabel>();
		
		GameObject quitButton = nguiService.FindChild(myTransform,"QuitButton").gameObject;
		UILabel quitLabel = quitButton.GetComponentInChildren<UILabel>();


		Transform background = myTransform.FindChild("Background");
		background.localScale = new Vector3(SimTaxi12.ScreenWidth, 
		                                    SimTaxi12.ScreenHeight,1f);
		
		Transform black = myTransform.FindChild("Black");
		black.localScale = new Vector3(SimTaxi12.ScreenWidth + 10, 
		                               SimTaxi12.ScreenHeight + 10,1f);

		// Controls send their transform name with each GUILocalEvent, so the rename changes the
		// name a control on this button reports.
		if(bInGame) {
			playButton.name = "ResumeButton";
			playLabel.text = "Continue";
			quitLabel.text = "Main Menu";						
		} else {
			playButton.name = "PlayButton";
			playLabel.text = "Play";
			quitLabel.text = "Quit";
		}
	}
	
	/// <summary>
	/// Only takes effect if called before Start runs. Later calls change the flag but not the
	/// buttons.
	/// </summary>
	public void SetInGame(bool bInGame) {
		this.bInGame = bInGame;
		
	}
}
