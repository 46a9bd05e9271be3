/*
 * Spawns the player vehicle for the profile's tier, offers mission points near it, and runs one
 * mission at a time from start to payout. With a mission active, Update advances its clock; with
 * none, it shows up to maxMissionPointsActives Ready points in range. Stopping slowly inside a
 * Ready point's trigger builds a Mission of that point's type. Reaching the targets calls
 * MissionEnded, which hides the points, pays money and stars based on time and crash points, and
 * may swap the vehicle for the next tier. Setup fills profile, vehiclePlayer, missionPoints and
 * layerMask, which everything else reads.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Freedom/Services/Mission/Mission Control")]
public class MissionControl : MonoBehaviour
{
	[SerializeField] public float detectionRadius	= 150;
	[SerializeField] public int maxMissionPointsActives = 3;
	
	[SerializeField] public int missionGotoWeight		= 100;
	[SerializeField] public int missionGotoTimeWeight	= 100;
	[SerializeField] public int missionRouteWeight		= 100;

	/// <summary>
	/// These scale the crash points added per impact and the payout bonus or cut.
	/// missionGotoTimeFactor instead converts distance into allowed seconds.
	/// </summary>
	[SerializeField] public float missionGotoConfort	= 0.50f;
	[SerializeField] public float missionGotoTimeFactor 	= 0.25f;
	[SerializeField] public float missionRouteConfort	= 0.75f;
	
	[SerializeField] public int tier1Price = 250;
	[SerializeField] public int tier2Price = 500;
	[SerializeField] public int tier3Price = 1000;
	[SerializeField] public int tier0Price = 0;
	
	/// <summary>
	/// Money per second of mission time for each tier. The tier0 and tier3 factors also scale the
	/// late penalties and early bonuses in MissionEnded.
	/// </summary>
	[SerializeField] public float tier0MoneyFactor = 0.10f;
	[SerializeField] public float tier1MoneyFactor = 0.15f;
	[SerializeField] public float tier2MoneyFactor = 0.25f;
	[SerializeField] public float tier3MoneyFactor = 0.4f;
	
	/// <summary>
	/// Any value above zero shortens target distances, lengthens time limits, pulls routes toward
	/// two points and pushes the payout toward its reference. Zero turns all of that off.
	/// </summary>
	[SerializeField] public float cheatFactor = 1.0f;
	
	[SerializeField] public GameObject particleStartPrefab;
	[SerializeField] public GameObject particleEndPrefab;

	
	// Humano Prefab
	[SerializeField] public GameObject[] humansPrefab = new GameObject[4];
	
	// Player Prefab
	[SerializeField] public GameObject tier0Prefab;
	[SerializeField] public GameObject tier1Prefab;
	[SerializeField] public GameObject tier2Prefab;
	[SerializeField] public GameObject tier3Prefab;
	
	
	int layerMask;
	
	/// <summary>
	/// Impact power summed during the current mission, scaled by mission type, and cleared when a
	/// mission starts.
	/// </summary>
	float crashPoints;
	float timeToUpdate;
	
	VehiclePlayer vehiclePlayer;
	Mission currentMission;

	ProfileService profile;
	
	/// <summary>
	/// Every MissionPoint found at setup. This is the pool both for showing points and for picking
	/// targets.
	/// </summary>
	List<MissionPoint> missionPoints = new List<MissionPoint>();
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, so Setup runs there
	/// too.
	/// </summary>
	void Reset()
	{
		Setup();
	}
	
	void Setup()
	{
		profile = Game.GetService<ProfileService>();

		GameObject player = null;

		// A random spawn point decides where the vehicle appears. Any tier above 2 uses
		// tier3Prefab.
		SpawnPoint[] spawns	= (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
		if (spawns.Length > 0)
		{
			SpawnPoint sp = spawns[RandomHelper.Int(spawns.Length)];
		
			if (profile.Tier == 0)
			{
				player	= (GameObject)Instantiate(tier0Prefab, sp.transform.position, sp.transform.rotation);
				player.name = tier0Prefab.name;
			}
			else if (profile.Tier == 1)
			{
				player	= (GameObject)Instantiate(tier1Prefab, sp.transform.position, sp.transform.rotation);
				player.name = tier1Prefab.name;
			}
			else if (profile.Tier == 2)
			{
				player	= (GameObject)Instantiate(tier2Prefab, sp.transform.position, sp.transform.rotation);
				player.name = tier2Prefab.name;
			}
			else
			{
				player	= (GameObject)Instantiate(tier3Prefab, sp.transform.position, sp.transform.rotation);
				player.name = tier3Prefab.name;
			}
		}
		
		// With no spawn point in the scene, a tier0 vehicle is placed at a fixed position whatever
		// the tier.
		if (player == null)
		{
			player	= (GameObject)Instantiate(tier0Prefab, new Vector3(237.0f, 0.3f, 86.0f), Quaternion.identity);
			player.name = tier0Prefab.name;
		}
		
		CarCameras carCamera = (CarCameras)FindObjectOfType(typeof(CarCameras));
		if (carCamera != null)
		{
			carCamera.target = player.transform;
		}

		Minimap minimap = (Minimap)FindObjectOfType(typeof(Minimap));
		if (minimap != null)
		{
			minimap.PlayerTransform = player.transform;
		}
		
		vehiclePlayer	= player.GetComponentInChildren <VehiclePlayer>();
		
		currentMission	= null;
		
		MissionPoint[] points = (MissionPoint[])FindObjectsOfType(typeof(MissionPoint));
		missionPoints.AddRange(points);
		
		// Bit mask that lets OverlapSphere in Update see only colliders on the MissionPoint layer.
		layerMask		= 1 << LayerMask.NameToLayer("MissionPoint");
		
		Notifications<MissionPoint>.AddListener("OnMissionPointTriggerStay", OnMissionPointTriggerStay);
		Notifications<GameObject, float>.AddListener("OnVehicleImpact", OnVehicleImpact);
		
		// Time is frozen once setup finishes; nothing in this component sets it back.
		Time.timeScale	= 0.0f;
	}
	
	void Start()
	{
		Setup();
	}
	
	void OnDestroy()
	{
		// Removing the listeners keeps the notification hub from calling into a destroyed
		// component.
		Notifications<MissionPoint>.RemoveListener("OnMissionPointTriggerStay", OnMissionPointTriggerStay);
		Notifications<GameObject, float>.RemoveListener("OnVehicleImpact", OnVehicleImpact);
	}
	
	void Update ()
	{
		if (currentMission != null)
		{
			// While a mission runs, no points are shown or hidden; only the clock that
			// MissionEnded pays on advances.
			currentMission.CurentTime += Time.deltaTime;
		}
		else
		{
			// Points whose colliders lie within twice detectionRadius, keyed by Hash so Ready
			// points can be checked against them.
			Dictionary<int, MissionPoint> inRange = new Dictionary<int, MissionPoint>();
			
			Collider[] colliders = Physics.OverlapSphere(vehiclePlayer.gameObject.transform.position, detectionRadius * 2.0f, layerMask);
			foreach (Collider coll in colliders)
			{
				MissionPoint point = coll.gameObject.GetComponentInChildren<MissionPoint>();
				if (point != null)
					inRange.Add(point.Hash, point);
			}
			
			int countReady = 0;
			foreach (MissionPoint point in missionPoints)
			{
				// Ready points that have left the sphere are hidden. Those still inside turn
				// toward the player and count against the limit.
				if (point.State == MissionPoint.MissionState.Ready)
				{
					if (inRange.ContainsKey(point.Hash) == false)
					{
						point.State	= MissionPoint.MissionState.Hidden;
					}
					else
					{
						if (vehiclePlayer != null)
							point.UpdateAndLook(vehiclePlayer.gameObject);
						
						countReady++;
					}
				}
			}
			
			if (countReady < maxMissionPointsActives)
			{
				List<MissionPoint> candidates = new List<MissionPoint>();
				
				// New points must be at least 0.75 of detectionRadius away, so with a radius of
				// 150 no point closer than 112.5 is offered. Comparing squared lengths avoids
				// square roots.
				float distSqr = (detectionRadius * 0.75f) * (detectionRadius * 0.75f);
				foreach (KeyValuePair<int, MissionPoint> pair in inRange)
				{
					if ((vehiclePlayer.gameObject.transform.position - pair.Value.gameObject.transform.position).sqrMagnitude >= distSqr)
					{
						candidates.Add(pair.Value);
					}
				}
				
				if (candidates.Count > 0)
				{
					
					// Each pass shows one random candidate and removes it from the list. The loop
					// stops when either the limit is reached or the candidates run out.
					for (;countReady < maxMissionPointsActives && candidates.Count > 0; countReady++)
					{
						MissionPoint point = candidates[RandomHelper.Int(candidates.Count)];
					
						List<int> weights = new List<int>(3);
						weights.Add(missionGotoWeight);
						weights.Add(missionGotoTimeWeight);
						weights.Add(missionRouteWeight);
			
						// The drawn index is cast straight to MissionType, so the order of these
						// weights decides which weight belongs to which type.
						MissionType type = (MissionType)RandomHelper.Weighted(weights);
				
						point.Type	= type;
						point.State	= MissionPoint.MissionState.Ready;
						
						candidates.Remove(point);
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Picks a random mission point whose squared distance from the given object is at least
	/// minDistance squared, whatever its state, and returns null when no point qualifies.
	/// </summary>
	MissionPoint GetNextMissionPoint(GameObject from, float minDistance)
	{
		List<MissionPoint> points = new List<MissionPoint>();
		
		float minDistanceSqr = minDistance * minDistance;
		
		foreach (MissionPoint candidate in missionPoints)
		{
			float distance = (candidate.gameObject.transform.position - from.transform.position).sqrMagnitude;
			if (distance >= minDistanceSqr)
			{
				points.Add(candidate);
			}
		}
		
		if (points.Count > 0)
		{
			return points[RandomHelper.Int(points.Count)];
		}
		
		return null;
	}
	
	void OnMissionPointTriggerStay(MissionPoint point)
	{
		// Trigger stays only count when velo is below 2.5, so driving through a point does
		// nothing.
		Drivetrain drivetrain = vehiclePlayer.GetComponentInChildren<Drivetrain>();
		
		if (drivetrain.velo < 2.5f)
		{
			if (currentMission == null)
			{
				if (point.State == MissionPoint.MissionState.Ready)
				{
					// Starting a mission hides every point, including other Ready ones.
					foreach (MissionPoint otherPoints in missionPoints)
					{
						otherPoints.State	= MissionPoint.MissionState.Hidden;
					}
					
					crashPoints = 0.0f;
					
					MissionPoint next = null;
				
					switch (point.Type)
					{
						case MissionType.GoTo:
						{
							// The target distance comes from DistanceToNextPoint and is measured
							// from the vehicle, not from the point.
							float standartDistance = this.DistanceToNextPoint(detectionRadius);
							next = GetNextMissionPoint(vehiclePlayer.gameObject, standartDistance);
							if (next != null)
							{
								currentMission = Mission.MissionGoTo(point, next);
							}
						}
						break;
					
						case MissionType.GoToTime:
						{
							float standartDistance = this.DistanceToNextPoint(detectionRadius);
							next = GetNextMissionPoint(vehiclePlayer.gameObject, standartDistance);
							if (next != null)
							{
								// The time limit uses the straight-line distance between start and
								// target.
								float linearDistance = Vector3.Distance(point.gameObject.transform.position, next.gameObject.transform.position);
								float time = TimeToNextPoint(linearDistance);
								
								currentMission = Mission.MissionGoToTime(point, next, time);
							}
						}
						break;
						
						case MissionType.Route:
						{	
							// Each target is picked at a random distance between half of and the
							// full detectionRadius from the previous target, with the first
							// measured from the vehicle. A null pick is dropped by Next, so the
							// route can end up shorter than numberPoints, and the next search
							// starts from the vehicle again.
							int numberPoints	= RoutePoints();
							
							MissionPoint last	= null;
						
							currentMission	= Mission.MissionRoute(point);
							for (int i = 0; i < numberPoints; i++)
							{
								last	= GetNextMissionPoint(last == null ? vehiclePlayer.gameObject : last.gameObject,
									RandomHelper.FloatInterval(detectionRadius * 0.5f, detectionRadius));
								currentMission.Next = last;
								
								// Only the head of the route is marked in progress; later points
								// stay hidden until they are reached in turn.
								currentMission.Route[0].State = MissionPoint.MissionState.InProgress;
							}
						}
						break;
					}
					
					// If no target was found, currentMission stays null and all points stay hidden
					// until Update offers them again.
					if (currentMission == null)
					{
						Debug.LogWarning("Failed to create a new mission");
					}
					else
					{
						timeToUpdate	= 0.0f;
						// MaxTime reads the route, so it is set only after the route is filled.
						currentMission.MaxTime = MaxTimeToCompleted(currentMission);
						Notifications<Mission>.Invoke("OnMissionStart", currentMission);
					}
				}
			}
			else
			{
				switch (currentMission.Type)
				{
					case MissionType.GoTo:
					case MissionType.GoToTime:
						// Only stopping at the target ends these missions; stopping at any other
						// point does nothing.
						if (currentMission.Next == point)
						{
							MissionEnded();
						}
					break;
					
					case MissionType.Route:
					{
						if (currentMission.Route.Count > 0)
						{
							// Route points must be reached in order. The reached head is hidden
							// and removed, then the new head is shown, or the mission ends when no
							// point is left.
							MissionPoint next = currentMission.Route[0];
							if (next == point)
							{
								ResetPoint(next);
								
								currentMission.Route.RemoveAt(0);
							}
							
							if (currentMission.Route.Count == 0)
							{
								MissionEnded();
							}
							else
							{
								currentMission.Route[0].State = MissionPoint.MissionState.InProgress;
							}
						}
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Impacts count only while a mission runs. GoToTime uses a fixed 0.1 factor rather than a
	/// field.
	/// </summary>
	void OnVehicleImpact(GameObject gameObject, float power)
	{
		if (currentMission != null)
		{
			switch (currentMission.Type)
			{
				case MissionType.GoTo:
					crashPoints += power * missionGotoConfort;
				break;
			
				case MissionType.GoToTime:
					crashPoints += power * 0.1f;
				break;
			 
				case MissionType.Route:
					crashPoints += power * missionRouteConfort;
				break;
			}
		}
	}
	
	/// <summary>
	/// Works out the reward from elapsed time, the tier's money factor, type bonuses and crash
	/// points, then pays it into the profile. The tier is raised when the new total reaches the
	/// next price.
	/// </summary>
	void MissionEnded()
	{
		ResetPoint(currentMission.Start);
		
		foreach (MissionPoint point in currentMission.Route)
		{
			ResetPoint(point);
		}
		
		float dropMoney 					= 0.0f;
		float referenceMoney 				= 0.0f;
		
		float currentTimeClamp				= Mathf.Clamp(currentMission.CurentTime, currentMission.CurentTime, currentMission.MaxTime);
		
		// Both amounts scale time by the tier's factor: dropMoney uses elapsed time and
		// referenceMoney uses the allowed time. At tier 0 with MaxTime 30 and 20 seconds taken,
		// they are 2 and 3.
		if (profile.Tier == 0)
		{
			dropMoney		= currentTimeClamp		* tier0MoneyFactor;
			referenceMoney	= currentMission.MaxTime	* tier0MoneyFactor;
		}
		else if (profile.Tier == 1)
		{
			dropMoney		= currentTimeClamp		* tier1MoneyFactor;
			referenceMoney	= currentMission.MaxTime	* tier1MoneyFactor;
		}
		else if (profile.Tier == 2)
		{
			dropMoney		= currentTimeClamp		* tier2MoneyFactor;
			referenceMoney	= currentMission.MaxTime	* tier2MoneyFactor;
		}
		else
		{
			dropMoney		= currentTimeClamp		* tier3MoneyFactor;
			referenceMoney	= currentMission.MaxTime	* tier3MoneyFactor;
		}
			
		if (dropMoney > referenceMoney)
			referenceMoney = dropMoney;
		
		// The reference moves a quarter of the way back toward dropMoney, so 2 and 3 give 2.75.
		referenceMoney = dropMoney + ((referenceMoney - dropMoney) * 0.75f);;

		if (currentMission.Type == MissionType.GoTo)
		{
			// Running past MaxTime subtracts the overrun times the tier 0 factor. Fewer than 10
			// crash points then multiply the amount by 1.5 at the default comfort of 0.5;
			// otherwise it is multiplied by 0.5.
			float diff = currentMission.MaxTime - currentMission.CurentTime;
			if (diff < 0.0f)
			{
				dropMoney += diff * tier0MoneyFactor;
			}
			
			if (crashPoints < 10.0f)
			{
				dropMoney *= 1.0f + missionGotoConfort;
			}
			else
			{
				dropMoney *= 1.0f - missionGotoConfort;
			}
		}
		else if (currentMission.Type == MissionType.GoToTime)
		{
			// Arriving before TimeToArrive adds the spare seconds times the tier 3 factor.
			// Arriving late keeps only a quarter.
			float diff = currentMission.TimeToArrive - currentMission.CurentTime;

			if (diff > 0.0f)
			{
				dropMoney += diff * tier3MoneyFactor;
			}
			else
			{
				dropMoney *= 0.25f;
			}
		}
		else if (currentMission.Type == MissionType.Route)
		{
			float diff = currentMission.MaxTime - currentMission.CurentTime;

			if (diff < 0.0f)
			{
				dropMoney += diff * tier0MoneyFactor;
			}
			
			if (crashPoints < 10.0f)
			{
				dropMoney *= 1.0f + missionRouteConfort;
			}
			else
			{
				dropMoney *= 1.0f - missionRouteConfort;
			}
		}

		if (cheatFactor > 0.0f)
		{
			// At the default cheatFactor of 1, the payout becomes referenceMoney times 100 before
			// clamping.
			dropMoney = Mathf.Lerp(dropMoney, referenceMoney * 100.0f, cheatFactor);
		}

		// Stars use the unclamped amount relative to the reference. With cheatFactor 0, a
		// dropMoney of 2.2 against a reference of 2.75 gives 4.
		int stars = (int)((dropMoney * 5.0f) / referenceMoney);
		
		// Each payout is capped at 100 and never negative.
		dropMoney = Mathf.Clamp(dropMoney, 0.0f, 100.0f);
		
		Debug.Log("Reward: " + (int)dropMoney);
		
		profile.Money	+= (int)dropMoney;
		
		// The tier check uses the money total after this payout.
		int newTier		= CheckTierChange();
		
		if (newTier != profile.Tier)
		{
			TierChange(newTier);
			
			// The last argument tells listeners whether the tier changed.
			Notifications<Mission, int, bool>.Invoke("OnMissionEnd", currentMission, stars, true);
		}
		else
		{
			Notifications<Mission, int, bool>.Invoke("OnMissionEnd", currentMission, stars, false);
		}
		
		currentMission	= null;
	}
	
	void ResetPoint(MissionPoint point)
	{
		if (point != null)
		{
			point.State	= MissionPoint.MissionState.Hidden;
		}
	}
	
	/// <summary>
	/// Returns a random minimum target distance between lower and 1.5 times lower. With 150 at tier
	/// 0, lower is 30, and a cheatFactor of 1 divides it by 100, giving 0.3 to 0.45. Tiers above 2
	/// keep the full distance.
	/// </summary>
	float DistanceToNextPoint(float standartDistance)
	{
		float lower = standartDistance;
		
		if (profile.Tier == 0)
		{
			lower *= 0.20f;
		}
		else if (profile.Tier == 1)
		{
			lower *= 0.50f;
		}
		else if (profile.Tier == 2)
		{
			lower *= 0.70f;
		}
		
		lower = MathHelper.Clamp(lower, lower * 0.1f, lower);

		if (cheatFactor > 0.0f)
		{
			lower /= (100.0f * cheatFactor);
		}
				
		return RandomHelper.FloatInterval(lower, lower * 1.5f);
	}
	
	/// <summary>
	/// Allowed seconds for GoToTime: distance times missionGotoTimeFactor, cut for tiers 1 and 2
	/// and stretched by the cheat. At tier 1, 200 units give 50, then 45, then 90 with a
	/// cheatFactor of 1.
	/// </summary>
	float TimeToNextPoint(float linearDistance)
	{
		float ret = linearDistance * missionGotoTimeFactor;
		
		if (profile.Tier == 0)
		{
			ret *= 1.00f;
		}
		else if (profile.Tier == 1)
		{
			ret *= 0.90f;
		}
		else if (profile.Tier == 2)
		{
			ret *= 0.80f;
		}
		
		if (cheatFactor > 0.0f)
		{
			ret *= (1.0f + cheatFactor);
		}
		
		return ret;
	}
	
	/// <summary>
	/// Sums the straight distances from Start through each route point in order, then allows 0.15
	/// seconds per unit with the same tier and cheat scaling as TimeToNextPoint. It reads Route[0],
	/// so the route must hold at least one point.
	/// </summary>
	float MaxTimeToCompleted(Mission mission)
	{
		float linearDistance = (mission.Start.transform.position - mission.Route[0].transform.position).magnitude;
		
		for (int i = 0; i < mission.Route.Count - 1; i++)
		{
			linearDistance += 
				(mission.Route[i].transform.position - mission.Route[i+1].transform.position).magnitude;
		}

		float ret = linearDistance * 0.15f;
		
		if (profile.Tier == 0)
		{
			ret *= 1.00f;
		}
		else if (profile.Tier == 1)
		{
			ret *= 0.90f;
		}
		else if (profile.Tier == 2)
		{
			ret *= 0.80f;
		}
		
		if (cheatFactor > 0.0f)
		{
			ret *= (1.0f + cheatFactor);
		}
		
		return ret;
	}
	
	/// <summary>
	/// The number of route targets grows with tier. A positive cheatFactor blends it with 2 by
	/// weight 1 minus cheatFactor and truncates, so at 1 it is exactly 2.
	/// </summary>
	int RoutePoints()
	{
		int ret	= 0;
		
		if (profile.Tier == 0)
		{
			ret = 2;
		}
		else if (profile.Tier == 1)
		{
			ret = RandomHelper.IntInterval(2, 3);
		}
		else if (profile.Tier == 2)
		{
			ret = RandomHelper.IntInterval(2, 4);
		}
		else
		{
			ret = RandomHelper.IntInterval(2, 5);
		}
		
		if (cheatFactor > 0.0f)
		{
			ret = (int)MathHelper.Lerp(2.0f, ret, 1.0f - cheatFactor);
		}
		
		return ret;
			
	}
	
	/// <summary>
	/// Moves at most one tier step per call; tier 3 never advances further.
	/// </summary>
	int CheckTierChange()
	{
		if (profile.Tier == 0 && profile.Money >= tier1Price)
		{
			return 1;
		}
		else if (profile.Tier == 1 && profile.Money >= tier2Price)
		{
			return 2;
		}
		else if (profile.Tier == 2 && profile.Money >= tier3Price)
		{
			return 3;
		}
		
		return profile.Tier;
	}
	
	/// <summary>
	/// Replaces the object tagged Player with the next tier's prefab at the same position and
	/// rotation, then rewires the camera, minimap and vehiclePlayer. Money is reset to zero.
	/// </summary>
	void TierChange(int newTier)
	{
		if (newTier == profile.Tier)
		{
			return;
		}
		
		Notifications.Invoke("OnTierPreChange");
		
		Minimap minimap = (Minimap)FindObjectOfType(typeof(Minimap));
		if (minimap != null)
		{
			minimap.PlayerTransform = null;
		}

		Vector3 position 		= Vector3.zero;
		Quaternion orientation	= Quaternion.identity;
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			position 	= player.transform.position;
			orientation	= player.transform.rotation;
			
			// The old object is deactivated and untagged before Destroy, which only takes effect
			// at the end of the frame, so it is not found again as the player.
			player.active			= false;
			player.tag				= string.Empty;
			
			Destroy(player);			
		}

		// The prefab follows the current tier plus one, not newTier, which matches the single
		// steps CheckTierChange returns.
		if (profile.Tier == 0)
		{
			player	= (GameObject)Instantiate(tier1Prefab, position, orientation);
			player.name = tier1Prefab.name;
		}
		else if (profile.Tier == 1)
		{
			player	= (GameObject)Instantiate(tier2Prefab, position, orientation);
			player.name = tier2Prefab.name;
		}
		else
		{
			player	= (GameObject)Instantiate(tier3Prefab, position, orientation);
			player.name = tier3Prefab.name;
		}
		
		CarCameras carCamera = Camera.main.GetComponent<CarCameras>();
		if (carCamera != null)
		{
			carCamera.target = player.transform;
		}
				
		if (minimap != null)
		{
			minimap.PlayerTransform = player.transform;
		}
		
		vehiclePlayer	= player.GetComponentInChildren <VehiclePlayer>();
		
		// Tier is stored last, so the prefab choice above still sees the old tier.
		profile.Money 	= 0;
		profile.Tier 	= newTier;
	}
	
	
	public Mission CurrentMission
	{
		get {return currentMission;}
	}
	
	public int CurrentTier
	{
		get
		{
			return profile.Tier;
		}
	}
	
	public int CurrentMoney
	{
		get
		{
			return profile.Money;
		}
	}
}
