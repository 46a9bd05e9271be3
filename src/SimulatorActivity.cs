/*
 * Counts initialization notices from five named activities and sends "OnSimulatorStarted" when the
 * count reaches five; it also adds a score screen as a child each time a bus line completion
 * notice arrives.
 */
using UnityEngine;

// Clase que notifica cuándo se han inicializado todas las activities necesarias del simulador
public class SimulatorActivity : Activity
{
	/// <summary>
	/// Counts every matching notice, repeated names included, so five notices from one activity
	/// also reach the threshold.
	/// </summary>
	private int nActivitiesStarted;

	public SimulatorActivity() : base()
	{}
	
	protected override void OnInitialize()
	{
		Notifications<string>.AddListener("OnActivityInitializated", OnActivityInitializated);
		Notifications.AddListener("BusLineCompleted", BusLineCompleted);
		base.OnInitialize();
	}

	protected void OnActivityInitializated(string activityName)
	{
		if(activityName == "RouteActivity" || activityName == "PassengersActivity" || activityName == "DrivingActivity" || activityName == "ScoreActivity" || activityName == "CameraActivity")
		{
			nActivitiesStarted++;

			// Equality fires the start notice once; a sixth matching notice moves past five and
			// fires nothing.
			if(nActivitiesStarted == 5)
			{
				Notifications.Invoke("OnSimulatorStarted");
			}
		}
	}
	
	protected override void OnDeInitialize()
	{
		base.OnDeInitialize();

		// Removes the listener that OnInitialize adds.
		Notifications.RemoveListener("BusLineCompleted", BusLineCompleted);
		Notifications<string>.RemoveListener("OnActivityInitializated", OnActivityInitializated);
	}
	
	private void BusLineCompleted()
	{
		AddChild(new GUIScoreActivity());
	}
}
