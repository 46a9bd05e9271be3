using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A straight one-way lane from start to end; cars that reach the end go on to one of the next
/// segments, or back to this segment's start when there is none.
/// </summary>
[AddComponentMenu("Freedom/Components/Traffic/Road segment")]
public class RoadSegment : MonoBehaviour
{
	public Transform start;
	public Transform end;
	// Meters per second the traffic drives at on this segment.
	public float speedLimit = 10f;
	public List<RoadSegment> next = new List<RoadSegment>();

	// The player car on this segment, kept by VehiclePlayer.SetCurrentSegment; traffic brakes
	// behind it as behind any car.
	public VehiclePlayer Player { get; set; }

	public float Length
	{
		get { return Vector3.Distance(start.position, end.position); }
	}

	public Vector3 Direction
	{
		get { return (end.position - start.position).normalized; }
	}

	public Vector3 GetPoint(float distance)
	{
		return start.position + Direction * distance;
	}

	/// <summary>
	/// Distance along the segment of the point closest to position, between 0 and Length.
	/// </summary>
	public float Project(Vector3 position)
	{
		return Mathf.Clamp(Vector3.Dot(position - start.position, Direction), 0f, Length);
	}

	public RoadSegment Next()
	{
		return next.Count > 0 ? next[RandomHelper.Int(next.Count)] : this;
	}
}
