/*
 * Small Vector3 helpers: an unnormalized direction between two points, and the screen center in
 * pixels.
 */
using UnityEngine;

/// <summary>
/// Vector3 extension / helper class.
/// </summary>
public sealed class VectorHelper {
	public static Vector3 GetDirection (Vector3 origin, Vector3 target) {
		return target - origin;
	}

	public static Vector3 GetScreenCenter () {
		var screenCenter = Vector3.zero;

		Camera camera = Camera.main;
		// Uses the main camera's pixel size when a main camera exists, otherwise the full screen
		// size.
		if (camera != null)
			screenCenter = new Vector3(camera.pixelWidth/2f, camera.pixelHeight/2f, 0);
		else
			screenCenter = new Vector3(Screen.width/2, Screen.height/2, 0);

		return screenCenter;
	}
}
