/*
 * Shows the credits form centered at Level3 depth; event handling is left entirely to the base
 * class.
 */
using UnityEngine;

public class CreditsActivity : GUIActivity
{
    public override void GUILocalEvent(params object[] parameters)
    {
        base.GUILocalEvent(parameters);
    }

    protected override void OnInitialize()
    {
        // The base call must come first because it creates nguiService and myFormsList.
        base.OnInitialize();
        guiForm = nguiService.CreateForm("GUICreditsForm", UIAnchor.Side.Center, NGUIService.FormDepth.Level3, this);
        guiFormScript = guiForm.GetComponent<GUICreditsFormScript>();
        myFormsList.Add(guiForm);
    }

    protected override void OnDeInitialize()
    {
        base.OnDeInitialize();
    }
}
