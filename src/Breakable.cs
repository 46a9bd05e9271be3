/*
 * Reacts to collisions with objects tagged "Player": each hit reports its strength through the
 * "OnVehicleImpact" notification, may spawn impact particles, and the first hit strong enough
 * turns this object into a dynamic rigidbody pushed by the impact. After a break, Update counts
 * liveTime down and destroys the object when it reaches zero.
 */
using UnityEngine;

[AddComponentMenu("Freedom/Components/Breakable")]
public class Breakable : MonoBehaviour {

    [SerializeField]
    public float impactStrength = 2.0f;

    [SerializeField]
    public bool particlesAtImpactInCollision = true;

    [SerializeField]
    public float minimumBreakStrength = 8.0f;

    [SerializeField]
    public float mass = 1.0f;

    [SerializeField]
    public float liveTime = 5.0f;

    [SerializeField]
    public GameObject particlesAtImpact = null;

    [SerializeField]
    public GameObject particlesAtBreak = null;

    [SerializeField]
    public Vector3 particlesAtImpactOffset = Vector3.zero;

    [SerializeField]
    public Vector3 particlesAtImpactRotation = Vector3.zero;

    [SerializeField]
    public Vector3 particlesAtBreakOffset = Vector3.zero;

    [SerializeField]
    public Vector3 particlesAtBreakRotation = Vector3.zero;
    

    // Private 
    private bool isBreak = false;
    /// <summary>
    /// Stays 0 unless liveTime is positive at the break, and Update only counts down while it is
    /// above 0. With liveTime 0, the broken object is never destroyed here.
    /// </summary>
    private float timeToDestroy = 0;
    private Rigidbody rigidBody = null;

	// Update is called once per frame
	void Update ()
    {
        // Time low: destroy
        if (rigidBody != null && rigidBody.IsSleeping() && timeToDestroy > 0) {
            
            // The countdown only advances on frames where the rigidbody is sleeping and pauses
            // while it moves. With liveTime 5, the object is destroyed after 5 seconds of resting
            // in total.
            timeToDestroy -= Time.deltaTime;
            if (timeToDestroy <= 0) {
                Destroy(this.gameObject);
            }
        }
	}

    void OnCollisionEnter(Collision collision)
    {
        // Other than ourself
        if (collision.gameObject.tag == "Player" && collision.contacts.Length > 0)
        {
            // The relative speed of the two bodies. With the defaults, a hit at speed 10 breaks
            // the object (10 >= 8) and spawns impact particles (10 >= 2). A minimumBreakStrength
            // of 0 disables breaking.
            float strength = collision.relativeVelocity.magnitude;

            Notifications<GameObject, float>.Invoke("OnVehicleImpact", this.gameObject, strength);

                // Time to break
                if (!isBreak && minimumBreakStrength > 0.0f && strength >= minimumBreakStrength) {
                    if (particlesAtBreak != null) {
                        Instantiate(particlesAtBreak, transform.position + particlesAtBreakOffset, Quaternion.Euler(particlesAtBreakRotation));
                    }

                    // Reuses a Rigidbody on this object or its children, and adds one to this
                    // object only if none exists.
                    rigidBody = gameObject.GetComponentInChildren<Rigidbody>();
                    if (rigidBody == null) {
                        rigidBody = gameObject.AddComponent<Rigidbody>();
                    }

                    rigidBody.isKinematic = false;
                    rigidBody.mass = mass;

                    // Half the collision impulse (this object's mass at the relative velocity) is
                    // applied 0.5 below the first contact, so the object tips as well as moves.
                    rigidBody.AddForceAtPosition(-collision.relativeVelocity * mass * 0.5f, collision.contacts[0].point - (Vector3.up * 0.5f), ForceMode.Impulse);

                    // Blocks a second break. Later hits still send the notification and can still
                    // spawn impact particles.
                    isBreak = true;

                    if (liveTime > 0.0f)
                        timeToDestroy = liveTime;
                }

                // Time to add effects
                if (impactStrength > 0.0f && strength >= impactStrength && particlesAtImpact != null) {
                    if (particlesAtImpactInCollision) {
                        // Spawns one effect per contact, 0.5 below the contact point, with its up
                        // axis turned to the contact normal.
                        foreach (ContactPoint point in collision.contacts) {
                            Instantiate(particlesAtImpact, point.point - (Vector3.up * 0.5f), Quaternion.FromToRotation(Vector3.up, point.normal));
                        }
                    } else {
                        Instantiate(particlesAtImpact, transform.position + particlesAtImpactOffset, Quaternion.Euler(particlesAtImpactRotation));
                    }
                }
        }
    }
}
