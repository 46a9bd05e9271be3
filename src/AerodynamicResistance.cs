/*
 * Applies an air-drag force opposite the rigidbody's velocity each physics step, using
 * 0.5·Cx·Area·density·v² with density read from the sibling CarDynamics component.
 */
using UnityEngine;

public class AerodynamicResistance : MonoBehaviour {

	// Aerodynamic coefficients
	public float Cx	= .30f;	// Coefficient of air drag
	public float Area= 1.858f;	// Average chassis area

	public float dragForce;

	private Rigidbody body;
	private CarDynamics cardynamics;


	void Start() {
		body = rigidbody;
		cardynamics = GetComponent <CarDynamics>();
	}


	void FixedUpdate() {

		if (body.velocity.sqrMagnitude <= 0.001f) {
			dragForce = 0.0f;

		} else {
			// The v² term is sqrMagnitude, so 20 m/s gives 400.
			dragForce =  0.5f * Cx * Area * cardynamics.airDensity * body.velocity.sqrMagnitude;
		}

		body.AddForce(-dragForce * body.velocity.normalized);
	}
}
