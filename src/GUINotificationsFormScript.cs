/*
 * In-game HUD. Start finds the speed and goal elements and the Drivetrain on the object tagged
 * Player. Each frame, Update shows that drivetrain's velo in km/h, and SetGoal writes any text
 * into the goal label.
 */
using UnityEngine;

public class GUINotificationsFormScript : FormScript {

	private Transform uiVelocidad;
	private Transform uiGoal;
	private Drivetrain carScript;
	
	public override void Start() {
	
		base.Start();
		
		uiVelocidad = nguiService.FindChild(myTransform,"Velocidad");
		uiGoal = nguiService.FindChild(myTransform,"Tiempo");

		GameObject carObject = GameObject.FindGameObjectWithTag("Player");
		carScript = carObject.GetComponent<Drivetrain>();
		
	}
	
	/// <summary>
	/// Dividing by 1000 and then by 1/3600 is the same as multiplying by 3.6, e.g. 10 m/s gives 36
	/// km/h.
	/// </summary>
	public static float MetersSecondToKilometersHour(float v) {
		float km = v / 1000;
		float h = 1f/3600f;
	
		return km / h;
	}
	
	// Update is called once per frame
	public void Update () {
		// The "00" format pads to at least two digits, so 5 shows as 05 km/h and 123 as 123 km/h.
		if(uiVelocidad != null) 
			uiVelocidad.FindChild("Label").GetComponent<UILabel>().text = 
				MetersSecondToKilometersHour(carScript.velo).ToString("00") + " km/h";
	}
	
	
	public void SetGoal(string text) {
		if(uiGoal != null)
			uiGoal.FindChild("Label").GetComponent<UILabel>().text = text;
	}
	
	
}
