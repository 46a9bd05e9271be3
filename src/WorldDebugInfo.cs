using System.Collections.Generic;

/// <summary>
/// Debug text about objects in the world (e.g. an animation state), gathered during the frame;
/// DebugComponent shows it under the screen lines and clears it.
/// </summary>
public static class WorldDebugInfo
{
	public static readonly List<string> Lines = new List<string>();

	public static void AppendLine(string line)
	{
		Lines.Add(line);
	}
}
