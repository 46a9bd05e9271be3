using UnityEngine;

/// <summary>
/// Runs the activity tree under Root once a frame.
/// </summary>
[AddComponentMenu("")]
public class ActivitiesService : GameService
{
	public Activity Root { get; private set; }

	public override void Initialize(params object[] parameters)
	{
		Name = "ActivitiesService";
		Root = new Activity();
		base.Initialize(parameters);
	}

	public override void DeInitialize()
	{
		Root.Remove();
		base.DeInitialize();
	}

	protected override void Frame()
	{
		Root.Frame();
	}
}
