using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Named values shared across the game (volumes, quality) and with the AI tasks.
/// </summary>
public class Blackboard
{
	private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

	/// <summary>
	/// With overwrite false a value already there is kept and only a missing one is set.
	/// </summary>
	public void SetVariable(string name, object value, bool overwrite)
	{
		if (overwrite || !variables.ContainsKey(name))
			variables[name] = value;
	}

	/// <summary>
	/// Converts the stored value to T; a missing name gives default(T). Numbers kept as text are
	/// read in the current culture, the one float.ToString() wrote them in, else invariantly.
	/// </summary>
	public T GetVariable<T>(string name)
	{
		object value;
		if (!variables.TryGetValue(name, out value) || value == null)
			return default(T);
		if (value is T)
			return (T)value;
		string text = value as string;
		double number;
		if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
			value = number;
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}
}
