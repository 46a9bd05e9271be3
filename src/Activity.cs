using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the activity tree run by ActivitiesService. An added activity is initialized at the
/// service's next frame and gets OnFrame on the frames after; Remove takes it and its children
/// down, children first.
/// </summary>
public class Activity
{
	private readonly List<Activity> children = new List<Activity>();
	private Activity parent;
	private bool initialized;
	private bool removed;

	public void AddChild(Activity child)
	{
		child.parent = this;
		children.Add(child);
	}

	/// <summary>
	/// Safe to call more than once; an activity that was never initialized is not deinitialized.
	/// </summary>
	public void Remove()
	{
		if (removed)
			return;
		removed = true;
		for (int i = children.Count - 1; i >= 0; i--)
			children[i].Remove();
		if (initialized)
			OnDeInitialize();
		if (parent != null)
			parent.children.Remove(this);
	}

	internal void Frame()
	{
		if (removed)
			return;
		if (!initialized)
		{
			initialized = true;
			OnInitialize();
		}
		else
		{
			OnFrame();
		}
		// A copy, as activities add and remove children while they run.
		foreach (Activity child in children.ToArray())
		{
			if (removed)
				return;
			child.Frame();
		}
	}

	protected virtual void OnInitialize()
	{
	}

	protected virtual void OnDeInitialize()
	{
	}

	protected virtual void OnFrame()
	{
	}

	protected static void DestroyImmediate(Object obj)
	{
		Object.DestroyImmediate(obj);
	}
}
