/*
 * Turns Unity touch or mouse input into TouchEx objects kept in one list, and in PostFrame raises
 * the C# events and the string-keyed Notifications for touch start, move, press and end. With
 * multitouch off, the left mouse button is emulated as a single touch that ends on release or when
 * the pointer leaves the screen. Initialize subscribes to Game.Instance.OnLevelLoaded and
 * DeInitialize unsubscribes, and each level load empties the list through Clear. The remaining
 * members are thin wrappers over Unity's Input, Screen and SystemInfo queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MouseButtonEventArgs {
	public MouseButtons button;
	public KeyState state;
}

public class MouseMoveEventArgs {
	public Vector3 position;
	public Vector3 delta;
}

[AddComponentMenu("")]
public class InputService : GameService {
	// Event definitions
	public delegate void MouseMoveHandler(float x, float y);
	public delegate void TouchStartHandler(TouchEx touch);
	public delegate void TouchMoveHandler(TouchEx touch);
	public delegate void TouchEndHandler(TouchEx touch);

	public event InputService.MouseMoveHandler OnMouseMove;
	public event InputService.TouchEndHandler OnTouchStart;
	public event InputService.TouchEndHandler OnTouchMove;
	public event InputService.TouchEndHandler OnTouchEnd;

	private GestureRecognizer gestureRecognizer;

	// Variables used to recognize a dummy single finger touch
	private List<TouchEx> touches	= new List<TouchEx>();
	/// <summary>
	/// Its z of 1 never matches Input.mousePosition, whose z is 0, so the first mouse-mode
	/// PostFrame always counts as a move.
	/// </summary>
	private Vector3 oldMousePosition = new Vector3(-1.0f, -1.0f, 1.0f);
	/// <summary>
	/// ID of the newest touch, or -1 when there is none; it is only compared and shown in the debug
	/// lines.
	/// </summary>
	private int currentTouchID		= -1;



	/// <summary>
	/// Registers under the name InputService, hooks level loads and creates the gesture recognizer
	/// before handing on to the base class.
	/// </summary>
	public override void Initialize(params object[] parameters) {
		Debug.Log("InputService::Initialize()");

		Name = "InputService";

		Game.Instance.OnLevelLoaded += this.OnLevelLoaded;

		gestureRecognizer = new GestureRecognizer();

		base.Initialize();
	}

	public override void DeInitialize() {
		Game.Instance.OnLevelLoaded -= this.OnLevelLoaded;

		base.DeInitialize();
	}

	protected override void Frame() {
	}

	protected override void PostFrame() {
		// Touch screen detected
		if(Input.multiTouchEnabled) {
			for(int i=0; i<Input.touchCount; i++) {
				Touch new_touch = Input.GetTouch(i);

				switch(new_touch.phase) {
				case TouchPhase.Began: {
					// Began always appends a new TouchEx, seeded with the finger's screen
					// position, without checking for an existing entry with that fingerId.
					TouchEx touch= new TouchEx(new_touch.fingerId, new_touch.position.x, new_touch.position.y);
					touches.Add(touch);
					currentTouchID = new_touch.fingerId;

					// Invoke events and notifications
					if(OnTouchStart != null)
						OnTouchStart(touch);

					Notifications<TouchEx>.Invoke("OnTouchStart", touch);
					break;
				}

				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					foreach(TouchEx touch_ in touches) {
						if(touch_.ID == new_touch.fingerId) {
							// Invoke events and notifications
							if(OnTouchEnd != null)
								OnTouchEnd(touch_);

							Notifications<TouchEx>.Invoke("OnTouchEnd", touch_);

							// The break right after Remove is needed, because continuing the
							// foreach over the modified list would throw.
							touches.Remove(touch_);
							currentTouchID = -1;
							break;
						}
					}
					break;

				case TouchPhase.Moved:
					foreach(TouchEx touch in touches) {
						if(touch.ID == new_touch.fingerId) {
							// Update recomputes the touch's speed and appends the position to its
							// path before listeners see it.
							touch.Update(new_touch.position.x, new_touch.position.y);

							// Invoke events and notifications
							if(OnTouchMove != null)
								OnTouchMove(touch);

							Notifications<TouchEx>.Invoke("OnTouchMove", touch);
							// A moving finger reports both a move and a press; a stationary one,
							// below, reports only the press.
							Notifications<TouchEx>.Invoke("OnTouchPress", touch);
							break;
						}
					}
					break;

				case TouchPhase.Stationary:
					foreach(TouchEx touch in touches) {
						if(touch.ID == new_touch.fingerId) {
							// Invoke events and notifications
							Notifications<TouchEx>.Invoke("OnTouchPress", touch);
							break;
						}
					}
					break;
				}
			}

		// No touch screen, might be a normal mouse/trackpad
		} else {
			if(touches.Count > 1)
				Debug.LogWarning("InputService::PostFrame() More than one mouse?");

			if(Input.GetMouseButtonDown(0)) {
				// A new click first ends every touch still held, so the list never holds more than
				// one emulated touch.
				if(touches.Count > 0) {
					foreach(TouchEx touch in touches) {
						// Invoke events and notifications
						if(OnTouchEnd != null)
							OnTouchEnd(touch);

						Notifications<TouchEx>.Invoke("OnTouchEnd", touch);

						if(currentTouchID == touch.ID)
							currentTouchID = -1;
					}
					touches.Clear();
				}

				// The list is empty at this point, so the emulated touch's ID is always 0.
				TouchEx touch_ = new TouchEx(touches.Count, Input.mousePosition.x, Input.mousePosition.y);
				currentTouchID = touch_.ID;
				touches.Add(touch_);

				// Invoke events and notifications
				if(OnTouchStart != null)
					OnTouchStart(touch_);

				Notifications<TouchEx>.Invoke("OnTouchStart", touch_);
			}

			if(oldMousePosition != Input.mousePosition) {
				if(OnMouseMove != null)
					OnMouseMove(Input.mousePosition.x, Input.mousePosition.y);

				// Every held touch follows the mouse; with no touch held, only OnMouseMove fires.
				foreach(TouchEx touch in touches) {
					touch.Update(Input.mousePosition.x, Input.mousePosition.y);

					// Invoke events and notifications
					if(OnTouchMove != null)
						OnTouchMove(touch);

					Notifications<TouchEx>.Invoke("OnTouchMove", touch);
				}

				oldMousePosition = Input.mousePosition;
			}

			// Invoke notifications
			foreach(TouchEx touch in touches) {
				// Press fires on every frame a touch is held, including the frame it started.
				Notifications<TouchEx>.Invoke("OnTouchPress", touch);
			}

			// End touch
			if(Input.GetMouseButtonUp(0) || Input.mousePosition.x < 0.0f || Input.mousePosition.y < 0.0f || Input.mousePosition.x > Screen.width || Input.mousePosition.y > Screen.height) {
				// Leaving the screen counts as a release: for example, x = -3 or y greater than
				// Screen.height ends the touch just as button-up does.
				if(touches.Count > 0) {
					foreach(TouchEx touch in touches) {
						// Invoke events and notifications
						if(OnTouchEnd != null)
							OnTouchEnd(touch);

						Notifications<TouchEx>.Invoke("OnTouchEnd", touch);

						if(currentTouchID == touch.ID)
							currentTouchID = -1;
					}
					touches.Clear();
				}
			}
		}




		// Debug overlay text is appended on every PostFrame for both input modes.
		ScreenDebugInfo.AppendLine("Multitouch: "+ (Input.multiTouchEnabled ? "ON" : "OFF"));
		ScreenDebugInfo.AppendLine("Unity touches: "+ Input.touches.Length);
		ScreenDebugInfo.AppendLine("Current touch: "+ currentTouchID);
		ScreenDebugInfo.AppendLine("Touches: "+ touches.Count);

		foreach(TouchEx touch in touches) {
			ScreenDebugInfo.AppendLine("  "+ touch.ID +": (" + touch.GetX() + ", " + touch.GetY() + ") [" + touch.Path.Count + "]");
		}
	}

	protected override void Tick() {
	}

	protected override void Gui() {
	}


	private void OnLevelLoaded(int level) {
		Clear();
	}

	/// <summary>
	/// Drops touches without raising OnTouchEnd or end notifications, so listeners holding a touch
	/// are not told it ended.
	/// </summary>
	public void Clear() {
		currentTouchID = -1;
		touches.Clear();
	}

	// Virtual keys
	public KeyState GetVirtualKeyState(string key) {
		// Checks run in this order because GetButton is also true on the down frame; the first
		// match wins, so a just-pressed button reports Down, not Press.
		if(Input.GetButtonDown(key))
			return KeyState.Down;
		else if(Input.GetButton(key))
			return KeyState.Press;
		else if(Input.GetButtonUp(key))
			return KeyState.Up;

		return KeyState.None;
	}

	public float GetVirtualAxis(string axis) {
		return Input.GetAxis(axis);
	}

	public float GetVirtualAxisRaw(string axis) {
		return Input.GetAxisRaw(axis);
	}

	public Vector2 GetStick(float zeroX, float zeroY) {
		return Vector2.zero;
	}

	public Vector2 LeftStick {
		get { return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")); }
	}

	public Vector2 RightStick {
		get { return new Vector2(GetVirtualAxis("Horizontal"), GetVirtualAxis("Vertical")); }
	}

	// Keyboard
	public KeyState GetKeyState(KeyCode key) {
		if(Input.GetKeyDown(key))
			return KeyState.Down;
		else if(Input.GetKey(key))
			return KeyState.Press;
		else if(Input.GetKeyUp(key))
			return KeyState.Up;

		return KeyState.None;
	}

	public bool IsAnyKeyPressed() {
		return Input.anyKey;
	}

	public bool IsAnyKeyDown() {
		return Input.anyKeyDown;
	}

	public KeyState GetMouseButtonState(MouseButtons mouseButton) {
		if(Input.GetMouseButtonDown((int)mouseButton))
			return KeyState.Down;
		else if(Input.GetMouseButton((int)mouseButton))
			return KeyState.Press;
		else if(Input.GetMouseButtonUp((int)mouseButton))
			return KeyState.Up;

		return KeyState.None;
	}

	public Vector3 GetMousePosition() {
		return Input.mousePosition;
	}

	public bool ShowMouse {
		get { return Screen.showCursor; }
		set { Screen.showCursor = value; }
	}

	public bool LockMouse {
		get { return Screen.lockCursor; }
		set { Screen.lockCursor = value; }
	}

	/// <summary>
	/// Returns the service's own list, which PostFrame keeps adding to and clearing.
	/// </summary>
	public List<TouchEx> Touches {
		get { return touches; }
	}

	// Queries
	public bool IsMultiTouchEnabled() {
		return Input.multiTouchEnabled;
	}

	public bool IsGyroEnabled() {
		return SystemInfo.supportsGyroscope;
	}

	public GestureRecognizer GestureRecognizer {
		get { return gestureRecognizer; }
	}
}
