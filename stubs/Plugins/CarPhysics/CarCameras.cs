// Stand-in for the car physics package's CarCameras: a camera that follows its target from behind
// and above.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
	public Transform target;
	public float distance = 6f;
	public float height = 2.5f;

	void LateUpdate()
	{
		if (target == null) return;
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.LookAt(target.position);
	}
}
