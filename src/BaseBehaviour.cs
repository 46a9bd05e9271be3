using UnityEngine;

/// <summary>
/// MonoBehaviour with a name; subclasses set it up in Setup, which runs from Awake.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
	public string Name { get; protected set; }

	protected void Awake()
	{
		Setup();
	}

	protected virtual void Setup()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
