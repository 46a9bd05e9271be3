// Stand-in for NGUI (Tasharen Entertainment's UI package): the widgets UIWidget, UILabel, UISprite.
// Nothing is drawn; they keep what the game sets.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	// Asks for the widget to be drawn again with its new values; nothing is drawn here.
	public void MarkAsChanged() { }

	// Snaps position and size to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition, s = transform.localScale;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		transform.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(s.x)), Mathf.Max(1f, Mathf.Round(s.y)), s.z);
		MarkAsChanged();
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}
