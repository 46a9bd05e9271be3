using UnityEngine;

/// <summary>
/// Moves its object by Velocity each frame, through the CharacterController when there is one.
/// </summary>
[AddComponentMenu("Freedom/Game/Controllers/Locomotion controller")]
public class LocomotionController : MonoBehaviour
{
	private CharacterController controller;

	// World units per second.
	public Vector3 Velocity { get; set; }

	void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	void Update()
	{
		Vector3 motion = Velocity * Time.deltaTime;
		if (controller != null)
		{
			controller.Move(motion);
		}
		else
		{
			transform.position += motion;
		}
	}

	// There is no gravity: the object is on the ground while it moves level.
	public bool IsGrounded()
	{
		return Velocity.y == 0f;
	}

	public void Stop()
	{
		Velocity = Vector3.zero;
	}
}
