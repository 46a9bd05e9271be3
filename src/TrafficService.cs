using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the city's traffic cars along their road segments at each segment's speed limit,
/// braking behind the car (or player) ahead, and keeps the player's current segment.
/// </summary>
[AddComponentMenu("Freedom/Services/Traffic/Traffic service")]
public class TrafficService : MonoBehaviour
{
	// Meters per second squared.
	public float acceleration = 3f;
	public float braking = 8f;
	// Cars brake when the car ahead on their segment is closer than this many car lengths.
	public float carLengthsGap = 3f;
	// The player counts as on a segment only within this distance of it.
	public float playerDistance = 6f;

	private RoadSegment[] segments;
	private List<VehicleCar> cars = new List<VehicleCar>();
	private VehiclePlayer player;
	private bool running;

	public void Initialize()
	{
		segments = (RoadSegment[])FindObjectsOfType(typeof(RoadSegment));
		cars.Clear();
		foreach (VehicleCar car in (VehicleCar[])FindObjectsOfType(typeof(VehicleCar)))
		{
			if (car is VehiclePlayer)
			{
				continue;
			}
			// A car placed without a segment takes the nearest one.
			if (car.State.currentRoadSegment == null)
			{
				Vector3 closest;
				car.State.currentRoadSegment = FindSegment(car.transform.position, float.MaxValue, out closest, out car.State.SegmentPosition);
			}
			cars.Add(car);
		}
		Debug.Log("TrafficService::Initialize() " + segments.Length + " segments, " + cars.Count + " cars");
	}

	public void StartSimulation()
	{
		running = true;
	}

	public void StopSimulation()
	{
		running = false;
		foreach (VehicleCar car in cars)
		{
			car.Physics.acceleration = 0f;
			car.Physics.velocity = 0f;
		}
	}

	public void DeInitialize()
	{
		if (player != null)
		{
			player.SetCurrentSegment(null, Vector3.zero, 0f);
		}
		player = null;
		cars.Clear();
		segments = null;
	}

	void Update()
	{
		// Nothing moves while paused (a zero time step).
		if (!running || Time.deltaTime <= 0f)
		{
			return;
		}
		UpdatePlayer();
		foreach (VehicleCar car in cars)
		{
			if (car.State.currentRoadSegment == null)
			{
				continue;
			}
			float target = GapAhead(car) < carLengthsGap * car.Length ? 0f : car.State.currentRoadSegment.speedLimit;
			car.Physics.acceleration = Mathf.Clamp((target - car.Physics.velocity) / Time.deltaTime, -braking, acceleration);
		}
	}

	private void UpdatePlayer()
	{
		if (player == null)
		{
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			player = go != null ? go.GetComponentInChildren<VehiclePlayer>() : null;
			if (player == null)
			{
				return;
			}
		}
		Vector3 closest;
		float distance;
		RoadSegment segment = FindSegment(player.transform.position, playerDistance, out closest, out distance);
		player.SetCurrentSegment(segment, closest, distance);
	}

	private float GapAhead(VehicleCar car)
	{
		RoadSegment segment = car.State.currentRoadSegment;
		float position = car.State.SegmentPosition;
		float gap = float.MaxValue;
		foreach (VehicleCar other in cars)
		{
			if (other != car && other.State.currentRoadSegment == segment && other.State.SegmentPosition > position)
			{
				gap = Mathf.Min(gap, other.State.SegmentPosition - position);
			}
		}
		if (segment.Player != null && segment.Player.State.SegmentPosition > position)
		{
			gap = Mathf.Min(gap, segment.Player.State.SegmentPosition - position);
		}
		return gap;
	}

	/// <summary>
	/// The segment nearest to position within maxDistance, with its closest point and the distance
	/// of that point along the segment; null when none is that near.
	/// </summary>
	private RoadSegment FindSegment(Vector3 position, float maxDistance, out Vector3 closest, out float along)
	{
		RoadSegment found = null;
		closest = Vector3.zero;
		along = 0f;
		foreach (RoadSegment segment in segments)
		{
			float t = segment.Project(position);
			Vector3 point = segment.GetPoint(t);
			float distance = Vector3.Distance(point, position);
			if (distance <= maxDistance)
			{
				maxDistance = distance;
				found = segment;
				closest = point;
				along = t;
			}
		}
		return found;
	}
}
