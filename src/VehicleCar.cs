using UnityEngine;

/// <summary>
/// A car that drives along its road segment by its physics state; TrafficService sets the
/// acceleration, this integrates it and places the car on the segment.
/// </summary>
[AddComponentMenu("Freedom/Components/Traffic/Vehicle car")]
public class VehicleCar : MonoBehaviour
{
	[System.Serializable]
	public class VehiclePhysics
	{
		public float acceleration;
		public float velocity;
	}

	[System.Serializable]
	public class VehicleState
	{
		public RoadSegment currentRoadSegment;
		// Meters from the segment's start.
		public float SegmentPosition;
	}

	public float Length;
	public VehiclePhysics Physics = new VehiclePhysics();
	public VehicleState State = new VehicleState();

	void Awake()
	{
		Setup();
	}

	public virtual void Setup()
	{
		// Like the player car, the length is the z scale of the first child collider.
		Length = GetComponentInChildren<Collider>().transform.localScale.z;
	}

	protected virtual void Update()
	{
		RoadSegment segment = State.currentRoadSegment;
		if (segment == null)
		{
			return;
		}
		float dt = Time.deltaTime;
		Physics.velocity = Mathf.Max(0f, Physics.velocity + Physics.acceleration * dt);
		State.SegmentPosition += Physics.velocity * dt;
		if (State.SegmentPosition > segment.Length)
		{
			State.SegmentPosition -= segment.Length;
			segment = State.currentRoadSegment = segment.Next();
			State.SegmentPosition = Mathf.Min(State.SegmentPosition, segment.Length);
		}
		transform.position = segment.GetPoint(State.SegmentPosition);
		transform.rotation = Quaternion.LookRotation(segment.Direction);
	}

	public void OnCollision(Collision collision)
	{
		// A hit car stops dead and speeds up again from rest.
		Physics.velocity = 0f;
		Physics.acceleration = 0f;
	}
}
