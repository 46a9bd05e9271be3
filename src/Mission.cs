/*
 * Holds one mission's state: a start point, an ordered list of points still to reach, and timing
 * values that MissionControl fills in and advances. Private constructors, reached through static
 * factories, set up one of three kinds. Each constructor hides the start point and marks the first
 * target as in progress.
 */
using System.Collections.Generic;

public class Mission
{
	MissionType type;
	float timeToArrive;
	float currentTime;
	float maxTime;
	
	/// <summary>
	/// Points still to reach, in order. Next reads the head and appends at the tail, and
	/// MissionControl removes reached entries through Route.
	/// </summary>
	List<MissionPoint> route = new List<MissionPoint>();
	
	private Mission(MissionPoint start, MissionPoint end)
	{
		// Reset runs first, so every kind starts with zeroed times and an empty route before Start
		// and Next are set.
		Reset();
		
		Type	= MissionType.GoTo;
		Start	= start;
		Next	= end;
		
		Start.State	= MissionPoint.MissionState.Hidden;
		Next.State	= MissionPoint.MissionState.InProgress;
	}
	
	private Mission(MissionPoint start, MissionPoint end, float timeToArrive)
	{
		Reset();
		
		Type			= MissionType.GoToTime;
		Start			= start;
		Next			= end;
		TimeToArrive	= timeToArrive;
		
		Start.State	= MissionPoint.MissionState.Hidden;
		Next.State	= MissionPoint.MissionState.InProgress;
	}
	
	/// <summary>
	/// Only Start is set here; MissionControl appends route points through Next afterwards.
	/// </summary>
	private Mission(MissionPoint start) // generate route
	{
		Reset();
		
		Type		= MissionType.Route;
		Start 		= start;
		
		Start.State	= MissionPoint.MissionState.Hidden;
	}
	
	public static Mission MissionGoTo(MissionPoint start, MissionPoint end)
	{
		return new Mission(start, end);
	}

	public static Mission MissionGoToTime(MissionPoint start, MissionPoint end, float timeToArrive)
	{
		return new Mission(start, end, timeToArrive);
	}

	public static Mission MissionRoute(MissionPoint start)
	{
		return new Mission(start);
	}
	
	public MissionType Type
	{
		get {return type;}
		set {type = value;}
	}
	
	public MissionPoint Start
	{
		get;
		set;
	}
	
	public MissionPoint Next
	{
		// The getter returns the first route entry, but the setter appends at the end, so
		// assigning twice builds a list instead of replacing the target. Null is ignored, and an
		// empty route reads as null.
		get
		{
			if (route.Count > 0)
				return route[0];
			return null;
		}
		set
		{
			if (value != null)
				route.Add(value);
		}
	}
	
	public float TimeToArrive
	{
		get {return timeToArrive;}
		set {timeToArrive = value;}
	}

	public float CurentTime
	{
		get {return currentTime;}
		set {currentTime = value;}
	}

	public float MaxTime
	{
		get {return maxTime;}
		set {maxTime = value;}
	}

	public List<MissionPoint> Route
	{
		get {return route;}
	}

	private void Reset()
	{
		Start 		= null;
		MaxTime 	= 0.0f;
		TimeToArrive= 0.0f;
		CurentTime 	= 0.0f;
		
		route.Clear();
	}
	
}
