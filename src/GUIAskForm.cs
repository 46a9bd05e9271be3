/*
 * Sets up a message dialog. MakeAskForm hides the OK button for a yes/no question, and MakeOKForm
 * hides yes and no instead. Title and Text keep their strings and also write them straight into
 * the header and body labels.
 */
using UnityEngine;

public class GUIAskForm : FormScript {

	public Transform OKButton;
	public Transform yesButton;
	public Transform noButton;
	
	public UILabel textLabel;
	public UILabel headerLabel;
	
	private string title;
	private string text;
	private bool isAskForm;
	
	public void MakeAskForm() {
		OKButton.gameObject.SetActiveRecursively(false);
	}
	
	public void MakeOKForm() {
		yesButton.gameObject.SetActiveRecursively(false);
		noButton.gameObject.SetActiveRecursively(false);
	}
	
	public string Title {
		
		get { return title;}
		set { 
			title = value;
			headerLabel.text = value;
		}
	}
	
	public string Text {
		get {return text;}
		set { 
			text = value;
			textLabel.text = value;
		}
	}
	
	/// <summary>
	/// This only stores the flag. It does not call MakeAskForm or MakeOKForm, so the buttons shown
	/// must be set separately.
	/// </summary>
	public bool IsAskForm {
		get { return isAskForm;}
		set { isAskForm = value; }
	}
	
}
