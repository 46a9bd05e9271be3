/*
 * Holds a 2D position and an integer timestamp, with distance, squared-distance and angle helpers;
 * only Update is virtual, and TouchEx overrides it to track motion.
 */
using System;

/* *
 * Touch screen position
 * */
public class TouchPoint {
	protected float xpos;
	protected float ypos;
	protected int time;

	// Constructors
	public TouchPoint() {
		xpos = ypos = 0.0f;
	}

	public TouchPoint(float xp, float yp, int time) {
		xpos = xp;
		ypos = yp;
		this.time = time;
	}

	public TouchPoint(TouchPoint tpoint) {
		xpos = tpoint.GetX();
		ypos = tpoint.GetY();
		time = tpoint.GetTime();
	}

	// Update touch location
	public void Set(TouchPoint tpoint) {
		xpos = tpoint.GetX();
		ypos = tpoint.GetY();
		time = tpoint.GetTime();
	}

	public virtual void Update(float xp, float yp) {
		xpos = xp;
		ypos = yp;
	}

	// Queries
	public float GetX() {
		return xpos;
	}

	public float GetY() {
		return ypos;
	}

	public int GetTime() {
		return time;
	}

	public float GetDistance(float x, float y) {
		float xd = xpos - x;
		float yd = ypos - y;
		return (float)Math.Sqrt(xd*xd + yd*yd);
	}

	public float GetDistance(TouchPoint tpoint) {
		return GetDistance(tpoint.GetX(), tpoint.GetY());
	}

	/// <summary>
	/// Skips the square root, which is enough for comparing distances.
	/// </summary>
	public float GetDistanceSqr(float x, float y) {
		float xd = xpos - x;
		float yd = ypos - y;
		return xd*xd + yd*yd;
	}

	public float GetDistanceSqr(TouchPoint tpoint) {
		return GetDistanceSqr(tpoint.GetX(), tpoint.GetY());
	}

	/// <summary>
	/// Measures the direction to the given point in radians from 0 to 2π: -x is 0, +y is π/2, +x is
	/// π and -y is 3π/2. A coincident point gives 0/0 and returns NaN.
	/// </summary>
	public float GetAngle(float xp, float yp) {
		// Angles in radians
		float xd = xp - xpos;
		float yd = yp - ypos;
		float dist = GetDistance(xp, yp);
		float angle = (float)(Math.Asin(xd/dist) + (Math.PI/2));

		if(yd < 0.0f)
			angle = (float)(2*Math.PI) - angle;

		return (angle);
	}

	public float GetAngle(TouchPoint tpoint) {
		return GetAngle(tpoint.GetX(), tpoint.GetY());
	}

	public float GetAngleDegrees(float xp, float yp) {
		return GetAngle(xp, yp) / (float)Math.PI * 180.0f;
	}

	public float GetAngleDegrees(TouchPoint tpoint) {
		return GetAngle(tpoint) / (float)Math.PI * 180.0f;
	}

	/// <summary>
	/// Treats xpos as a fraction of the width, so 0.25 with a width of 800 gives 200; GetScreenY
	/// does the same for height.
	/// </summary>
	public int GetScreenX(int width) {
		return (int)Math.Round(xpos * width);
	}

	public int GetScreenY(int height) {
		return (int)Math.Round(ypos * height);
	}
}
