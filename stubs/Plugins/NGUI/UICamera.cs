// Stand-in for NGUI (Tasharen Entertainment's UI package): UICamera, the place where input reaches the
// controls, with a stand-in static API (Click, Drag, Find) that the host and tests use instead of
// mouse rays; UIEventListener, the base of the game's controls; UICursor.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// -1 is the left mouse button, 0.. are touches.
	public static int currentTouchID = -1;

	// One mouse click on the control: hover, press, release, click.
	public static void Click(GameObject control)
	{
		currentTouchID = -1;
		control.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		control.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		control.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		control.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// Press the control, drag it by delta pixels, release it.
	public static void Drag(GameObject control, Vector2 delta)
	{
		currentTouchID = -1;
		control.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		control.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		control.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	// The first active object with that name under a UIRoot (depth first), else anywhere in the scene.
	public static GameObject Find(string name)
	{
		foreach (UIRoot root in Object.FindObjectsOfType(typeof(UIRoot)))
		{
			Transform found = FindActive(root.transform, name);
			if (found != null) return found.gameObject;
		}
		return GameObject.Find(name);
	}

	static Transform FindActive(Transform t, string name)
	{
		if (!t.gameObject.active) return null;
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = FindActive(t.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}
}

// The game's controls derive from it and receive UICamera's messages themselves.
public class UIEventListener : MonoBehaviour
{
}

// The cursor's look; nothing is drawn.
public class UICursor : MonoBehaviour
{
	public void SetHandCursor() { }

	public void SetDefaultCursor() { }
}
