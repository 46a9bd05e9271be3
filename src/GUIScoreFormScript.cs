/*
 * Shows the score and star count. The properties read and write the label text directly, so the
 * labels hold the only copy of the values.
 */
using UnityEngine;

public class GUIScoreFormScript : FormScript {

	public UILabel starsValueLabel;
	public UILabel scoreValueLabel;
	
	public string ScoreValue {
		get { return scoreValueLabel.text;}
		set { scoreValueLabel.text = value;}
	}
	
	public string StarsValue {
		get { return starsValueLabel.text;}
		set { starsValueLabel.text = value;}
	}
}
