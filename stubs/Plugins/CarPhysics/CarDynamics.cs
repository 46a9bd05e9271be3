// Stand-in for the car physics package's CarDynamics and Drivetrain: the car is driven through its
// rigidbody by the input axes Vertical (throttle, brake, reverse) and Horizontal (steering); velo is
// its real speed in m/s.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	public float airDensity = 1.2041f;   // kg/m³, dry air at 20 °C, sea level
	public float maxSpeed = 30f;         // m/s
	public float maxReverseSpeed = 6f;
	public float acceleration = 6f;      // m/s²
	public float brakeDeceleration = 12f;
	public float rollingDeceleration = 1f;
	public float steerRate = 60f;        // degrees per second at full lock and speed

	public float velo { get { return rigidbody != null ? rigidbody.velocity.magnitude : 0f; } }

	void FixedUpdate()
	{
		Rigidbody body = rigidbody;
		if (body == null || body.isKinematic) return;
		float dt = Time.deltaTime;
		float throttle = Input.GetAxis("Vertical"), steer = Input.GetAxis("Horizontal");
		float speed = Vector3.Dot(body.velocity, transform.forward);

		if (throttle != 0f && (speed == 0f || (throttle > 0f) == (speed > 0f)))
			speed = Mathf.Clamp(speed + throttle * acceleration * dt, -maxReverseSpeed, maxSpeed);
		else if (throttle != 0f)
			speed = Mathf.MoveTowards(speed, 0f, Mathf.Abs(throttle) * brakeDeceleration * dt);
		else
			speed = Mathf.MoveTowards(speed, 0f, rollingDeceleration * dt);

		// Turning needs the wheels to roll: full rate from 5 m/s, mirrored when reversing.
		transform.rotation = transform.rotation * Quaternion.Euler(0f, steer * steerRate * Mathf.Clamp(speed / 5f, -1f, 1f) * dt, 0f);
		Vector3 velocity = transform.forward * speed;
		velocity.y = body.velocity.y;
		body.velocity = velocity;
	}
}

public class Drivetrain : MonoBehaviour
{
	public float velo { get { return rigidbody != null ? rigidbody.velocity.magnitude : 0f; } }
}
