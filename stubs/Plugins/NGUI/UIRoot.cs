// Stand-in for NGUI (Tasharen Entertainment's UI package): UIRoot (scales the UI so one unit is one
// pixel of its height), UIPanel, UIAnchor (keeps its object at a side of the UI camera's view).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;

	void Update()
	{
		int height = automatic ? Screen.height : manualHeight;
		if (height > 0) transform.localScale = Vector3.one * (2f / height);
	}
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public Camera uiCamera;

	void Update()
	{
		if (uiCamera == null) return;
		float x = 0.5f, y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;
		Vector3 world = uiCamera.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0f));
		transform.position = new Vector3(world.x, world.y, transform.position.z);
	}
}
