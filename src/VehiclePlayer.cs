/*
 * Player car component derived from VehicleCar. Setup reads the car's length and tunes the child
 * rigidbody, and Update only zeroes the Physics acceleration and velocity. A hit against the
 * TrafficCar layer spawns sparks, damps this car, and passes the collision to the other car and to
 * an OnVehicleImpact notification. SetCurrentSegment keeps the road segment's Player link in step
 * with State.
 */
using UnityEngine;

[AddComponentMenu("Freedom/Components/Traffic/Vehicle player")]
public class VehiclePlayer : VehicleCar
{
    private float limitAfterCollision;

    private float distanceInSegment;

    private Rigidbody rigidBody;

    /// <summary>
    /// Relative speed above which a traffic collision spawns sparks.
    /// </summary>
    private float velocityLimitAfterCollision = 1f;

    private Vector3 closestPointToSegment = Vector3.zero;

    public GameObject particleCollision;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, and here it reruns
    /// Setup.
    /// </summary>
    public void Reset()
    {
        Setup();
    }

    public override void Setup()
    {
        this.Length = gameObject.GetComponentInChildren<Collider>().transform.localScale.z;
        this.rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
        // Caps the rigidbody's spin, in radians per second.
        this.rigidBody.maxAngularVelocity = 10f;
    }

    protected override void Update()
    {
        this.Physics.acceleration = 0f;
        this.Physics.velocity = 0f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
        {
            float magnitude = collision.relativeVelocity.magnitude;
            if (magnitude > velocityLimitAfterCollision && particleCollision != null)
            {
                Vector3 sparkOffset = Vector3.up * 0.5f;
                ContactPoint[] contacts = collision.contacts;
                foreach (ContactPoint contactPoint in contacts)
                {
                    UnityEngine.Object.Instantiate(particleCollision, contactPoint.point - sparkOffset, Quaternion.FromToRotation(Vector3.up, contactPoint.normal));
                }
            }
            VehicleCar otherCar = collision.transform.parent.GetComponentInChildren<VehicleCar>();
            if (otherCar != null)
            {
                // Runs only when the other object has a VehicleCar. This rigidbody keeps 7.5% of
                // its speed, so 20 drops to 1.5.
                rigidbody.velocity *= 0.075f;
                rigidbody.angularVelocity *= 0.075f;
                otherCar.OnCollision(collision);
                Notifications<GameObject, float>.Invoke("OnVehicleImpact", collision.transform.parent.gameObject, magnitude);
            }
        }
    }

    public void SetCurrentSegment(RoadSegment segment, Vector3 closest, float distance)
    {
        // Clearing the old segment's Player link first means this method leaves only the current
        // segment pointing at the player. A null segment clears the link and resets the position
        // to 0.
        if (State.currentRoadSegment != null)
        {
            State.currentRoadSegment.Player = null;
        }
        if (segment == null)
        {
            State.currentRoadSegment = null;
            State.SegmentPosition = 0f;
        }
        else
        {
            State.currentRoadSegment = segment;
            State.currentRoadSegment.Player = this;
            State.SegmentPosition = distance;
        }
    }
}
