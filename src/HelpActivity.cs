/*
 * Shows the help form and pages through it. After the base handles BackButton, a mouse-down on
 * Next or Prev calls the matching page method.
 */
using UnityEngine;

public class HelpActivity : GUIActivity
{
	public override void GUILocalEvent (params object[] parameters)
	{
		base.GUILocalEvent (parameters);
		
		if (lastEventType == EventType.MouseDown) {
			//Botón de siguiente página
			if (lastControlEventName == "Next") {
				((GUIHelpFormScript)guiFormScript).NextPage ();
			}
			//Botón de página anterior
			else if (lastControlEventName == "Prev") {
				((GUIHelpFormScript)guiFormScript).PrevPage ();
			}
		}
	}
	protected override void OnInitialize ()
	{
		base.OnInitialize ();
		guiForm = nguiService.CreateForm ("GUIHelpForm",
				UIAnchor.Side.Center,
				NGUIService.FormDepth.Level3,
				this);
		// GUILocalEvent casts guiFormScript back to GUIHelpFormScript, so the form must carry this
		// component.
		guiFormScript = guiForm.GetComponent<GUIHelpFormScript> ();
		myFormsList.Add (guiForm);
	}

	protected override void OnDeInitialize ()
	{
		base.OnDeInitialize ();
	}

}
