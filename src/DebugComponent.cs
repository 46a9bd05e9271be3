using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the debug lines gathered this frame, one label per line from (xOffset, yOffset) down:
/// ScreenDebugInfo first, then WorldDebugInfo.
/// </summary>
[AddComponentMenu("")]
public class DebugComponent : MonoBehaviour
{
	private const float LineHeight = 20f;

	public int xOffset;
	public int yOffset;

	private void OnGUI()
	{
		float y = Show(ScreenDebugInfo.Lines, yOffset);
		Show(WorldDebugInfo.Lines, y);
	}

	private float Show(List<string> lines, float y)
	{
		foreach (string line in lines)
		{
			GUI.Label(new Rect(xOffset, y, 600f, LineHeight), line);
			y += LineHeight;
		}
		lines.Clear();
		return y;
	}
}
