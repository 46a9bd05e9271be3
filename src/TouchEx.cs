/*
 * Extends TouchPoint with per-update velocity, acceleration, a state code and a path of
 * timestamped points. Each Update appends the new point to the path and classifies the touch from
 * its change in speed. Timestamps are whole milliseconds of Time.realtimeSinceStartup, while
 * speeds are per second through Time.deltaTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* *
 * Extended Touch class, taking into account movement and some state functions
 * */
public class TouchEx : TouchPoint {

	public const int TOUCH_ADDED			= 0;
	public const int TOUCH_ACCELERATING	= 1;
	public const int TOUCH_DECELERATING	= 2;
	public const int TOUCH_STOPPED		= 3;
	public const int TOUCH_REMOVED		= 4;

	protected float x_speed;
	protected float y_speed;
	protected float motion_speed;
	protected float motion_accel;
	protected List<TouchPoint> path;
	protected int state;


	// Empty touch
	public TouchEx(int id) : base(0.0f, 0.0f, 0) {
		ID = id;
		x_speed = 0.0f;
		y_speed = 0.0f;
		motion_speed = 0.0f;
		motion_accel = 0.0f;

		time = (int)(Time.realtimeSinceStartup*1000);

		path = new List<TouchPoint>();
		state = TOUCH_ADDED;
	}

	// Touch
	public TouchEx(int id, float xp, float yp) : base(xp, yp, 0) {
		ID = id;
		x_speed = 0.0f;
		y_speed = 0.0f;
		motion_speed = 0.0f;
		motion_accel = 0.0f;

		time = (int)(Time.realtimeSinceStartup*1000);

		path = new List<TouchPoint>();
		// Seeding the path with the start point lets the first Update measure displacement from
		// where the touch began.
		path.Add(new TouchPoint(xpos, ypos, (int)(Time.realtimeSinceStartup*1000)));
		state = TOUCH_ADDED;
	}

	// Update touch location and speed
	public override void Update(float xp, float yp) {
		int new_time = (int)(Time.realtimeSinceStartup*1000);

		TouchPoint last;
		if(path.Count > 0)
			last = path[path.Count-1];
		else
			last = new TouchPoint(xpos, ypos, new_time);

		// Update location
		base.Update(xp, yp);

		// Update speed
		float xd = xpos - last.GetX();
		float yd = ypos - last.GetY();
		float new_dist = (float)Math.Sqrt((xd*xd) + (yd*yd));
		float old_speed = motion_speed;

		// Speeds are per second from one frame's step: moving 10 px with deltaTime 0.02 gives 500
		// px/s.
		x_speed = xd / Time.deltaTime;
		y_speed = yd / Time.deltaTime;
		motion_speed = new_dist / Time.deltaTime;
		motion_accel = (motion_speed - old_speed) / Time.deltaTime;

		// Log old points
		path.Add(new TouchPoint(xpos, ypos, new_time));

		// Touch accelerating?
		if(motion_accel > 0.0f)
			state = TOUCH_ACCELERATING;
		else if(motion_accel < 0.0f)
			state = TOUCH_DECELERATING;
		else
			state = TOUCH_STOPPED;
	}


	// Stop touch
	public void Stop() {
		// Re-applies the current position: a touch last moving at 500 px/s gets speed 0 and
		// negative acceleration, so it becomes TOUCH_DECELERATING; only a second call leaves it
		// TOUCH_STOPPED.
		Update(xpos, ypos);
	}

	// Queries
	public bool IsMoving() {
		return (state == TOUCH_ACCELERATING) || (state == TOUCH_DECELERATING);
	}

	/// <summary>
	/// Reads the last path entry, so a touch built from an ID alone returns zero until its first
	/// Update.
	/// </summary>
	public Vector3 Position {
		get {
			if(path.Count > 0) {
				TouchPoint point = path[path.Count-1];
				Vector3 position = new Vector3(point.GetX(), point.GetY(), 0.0f);
				return position;
			}

			return Vector3.zero;
		}
	}

	public int ID {
		get;
		private set;
	}

	public List<TouchPoint> Path {
		get { return this.path; }
	}
}
