using UnityEngine;

public class GUIScoreActivity : GUIActivity
{
	private GUIScoreFormScript scoreFormScript;
	private GameObject scoreFormGameObject;
	
	
	public override void GUILocalEvent (params object[] parameters)
	{
		base.GUILocalEvent (parameters);
		// Only MouseDown on the menu button acts here. The back button is already handled by the
		// base.
		switch (lastControlEventName) {
		
		/*
		 * BOTONES
		 */
		//Botón de menú
		case "MenuButton":
			if (lastEventType == EventType.MouseDown)
				MenuButtonPressed ();
			break;
		}
		
	}
	
	protected override void OnInitialize ()
	{
		base.OnInitialize ();
		
		/*
		 * INTERFAZ DE JUEGO
		 */
		//Interfaz de puntos
		//Componentes
		scoreFormGameObject = nguiService.CreateForm ("GUIScoreForm",
				UIAnchor.Side.Center,
				NGUIService.FormDepth.Modal,
				this);
		scoreFormScript = scoreFormGameObject.GetComponent<GUIScoreFormScript> ();
		
		//Añadir la interfaz a la lista de interfaces controladas
		myFormsList.Add (scoreFormGameObject);
		
		/*
		 * EVENTOS
		 */
		//Añadir notificación de la puntuación final
		Notifications<int,int>.AddListener ("FinalScoreCalculated", ShowFinalScore);

        // The listener is registered before this notice, so a final score sent in reply reaches
        // ShowFinalScore.
        Notifications.Invoke("ScoreScreenShown");
    }
	
	protected override void OnDeInitialize ()
	{
		base.OnDeInitialize ();
		// This mirrors AddListener, so no score is written to a form deleted by the base.
		Notifications<int,int>.RemoveListener ("FinalScoreCalculated", ShowFinalScore);
	}

    /*
	 * CONTROLES DE GUI (NGUI)
	 */
    //Botón de menú
    private void MenuButtonPressed()
	{
		Debug.Log ("Volviendo al menú principal");
		Notifications<int,int>.Invoke ("OnLoadLevel", 0, 4);
    }
	
	private void ShowFinalScore(int totalScore, int stars)
	{
		// Concatenation gives the decimal text, e.g. 3 gives "3".
		scoreFormScript.StarsValue = "" + stars;
		scoreFormScript.ScoreValue = "" + totalScore;
	}
}
