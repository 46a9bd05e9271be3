using System.Collections.Generic;

/// <summary>
/// Debug text for the screen, gathered during the frame; DebugComponent shows and clears it.
/// </summary>
public static class ScreenDebugInfo
{
	public static readonly List<string> Lines = new List<string>();

	public static void AppendLine(string line)
	{
		Lines.Add(line);
	}
}
