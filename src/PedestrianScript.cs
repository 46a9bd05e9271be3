/*
 * Walks a pedestrian between the points of one path, with PedestrianPathService choosing each next
 * point, each leg's action and its meters and sleep seconds. Init must run before Update, which
 * reads the service and destination it sets. Each frame either counts down a sleep or steps toward
 * the destination. Reaching a point moves origin and destination on. Running out of meters either
 * starts a sleep (WalkAndSleep) or swaps origin and destination, and NextAction then draws a new
 * leg.
 */
using UnityEngine;

/// <summary>
/// A pedestrian walking its path from point to point: after walking its meters it either sleeps
/// its seconds or turns back, as the path service decides.
/// </summary>
public class PedestrianScript : MonoBehaviour
{
	// Meters per second.
	public float speed = 1.2f;
	public string walkAnimation = "walk";
	public string idleAnimation = "idle";

	private PedestrianPathService service;
	private int pathNumber;
	private PedestrianPoint origin;
	private PedestrianPoint destination;
	private PedestrianPathService.PedestrianAction action;
	private float metersLeft;
	private float sleepLeft;

	public int ID
	{
		get { return GetInstanceID(); }
	}

	public void Init(int pathNumber, int meters, int seconds, Vector3 position, Vector3 direction, PedestrianPoint from, PedestrianPoint to)
	{
		service = Game.GetService<PedestrianPathService>();
		this.pathNumber = pathNumber;
		origin = from;
		destination = to;
		transform.position = position;
		if (direction != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}
		action = service.AssingPedestrianAction(pathNumber);
		metersLeft = meters;
		sleepLeft = 0f;
		Play(walkAnimation);
	}

	void Update()
	{
		if (sleepLeft > 0f)
		{
			sleepLeft -= Time.deltaTime;
			if (sleepLeft <= 0f)
			{
				NextAction();
			}
			return;
		}

		Vector3 target = destination.transform.position;
		target.y = transform.position.y;
		// The step is capped by the meters left, so a leg ends on its budget: at speed 1.2 and
		// deltaTime 0.5 the step is 0.6, but only 0.4 if 0.4 meters remain.
		float step = Mathf.Min(speed * Time.deltaTime, metersLeft);
		Vector3 toTarget = target - transform.position;
		if (toTarget != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(toTarget);
		}
		transform.position = Vector3.MoveTowards(transform.position, target, step);
		metersLeft -= step;

		// MoveTowards lands exactly on the target once the step reaches it, so exact equality
		// marks arrival.
		if (transform.position == target)
		{
			PedestrianPoint reached = destination;
			destination = service.GetNextPoint(pathNumber, reached, origin);
			origin = reached;
		}
		if (metersLeft <= 0f)
		{
			if (action == PedestrianPathService.PedestrianAction.WalkAndSleep)
			{
				sleepLeft = service.GetSeconds(pathNumber);
				Play(idleAnimation);
				// A sleep of zero or less starts the next leg now; otherwise metersLeft would stay
				// at or below zero with no countdown to renew it.
				if (sleepLeft <= 0f)
				{
					NextAction();
				}
			}
			else
			{
				// Turn back toward the point it came from.
				PedestrianPoint back = origin;
				origin = destination;
				destination = back;
				NextAction();
			}
		}
	}

	private void NextAction()
	{
		sleepLeft = 0f;
		action = service.AssingPedestrianAction(pathNumber);
		metersLeft = service.GetMeters(pathNumber);
		Play(walkAnimation);
	}

	private void Play(string clip)
	{
		// Clips the Animation component lacks are skipped.
		if (animation[clip] != null)
		{
			animation.Play(clip);
		}
	}
}
