/*
 * Marks one route waypoint and caches its own Transform during Awake.
 */
using UnityEngine;

public class PedestrianPoint : MonoBehaviour {

	public int PathNumber;
	public int PointNumber;

	public Transform myTransform;

	// Use this for initialization
	void Awake () {
		this.myTransform = this.transform;
	}
}
