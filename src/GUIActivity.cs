/*
 * Base for screen activities that own NGUI forms. OnInitialize creates the form list and fetches
 * the NGUI service, so subclasses must call it before creating forms. OnDeInitialize deletes every
 * form in the list. GUILocalEvent records the last control event, and a mouse-down on BackButton
 * raises BackToMainMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIActivity : Activity {

    protected string lastControlEventName;
    protected Transform lastControlEventTransform;
    protected EventType lastEventType;
    protected List<GameObject> myFormsList;
    protected NGUIService nguiService;
    protected List<Material> dynamicMaterials;
    protected FormScript guiFormScript;
    protected GameObject guiForm;

    public GameObject Form
    {
        get
        {
            return guiForm;
        }
    }

    public virtual void GUILocalEvent(params object[] parameters)
    {
        // Only a three-item array updates the stored fields; any other input keeps the previous
        // event's values, which are then checked again below.
        if (parameters != null && parameters.Length == 3)
        {
            lastControlEventName = parameters[0].ToString();
            lastControlEventTransform = (Transform)parameters[1];
            // The value is unboxed as int before the cast, so it must arrive as a boxed int.
            lastEventType = (EventType)(int)parameters[2];
        }

        if ((lastControlEventName == "BackButton") && (lastEventType == EventType.MouseDown))
        {
            ReturnToMainMenu();
        }
    }

    public Camera GetMainCamera
    {
        get
        {
            return nguiService.GetMainCamera;
        }
    }

    protected override void OnInitialize()
    {
        myFormsList = new List<GameObject>();
        nguiService = Game.GetService<NGUIService>();

        base.OnInitialize();
    }

    protected override void OnDeInitialize()
    {
        foreach (GameObject currentFormObject in myFormsList)
        {
            nguiService.DeleteForm(currentFormObject);
        }


        base.OnDeInitialize();
    }


    private void ReturnToMainMenu()
    {
        Notifications<GUIActivity>.Invoke("BackToMainMenu", this);
    }
}
