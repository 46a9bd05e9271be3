using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game object (SimTaxi12): holds the services and the blackboard, lives across level
/// loads and raises OnGui and OnLevelLoaded for code that is not a MonoBehaviour.
/// </summary>
public class Game : MonoBehaviour
{
	public static Game Instance { get; private set; }

	public static Blackboard Blackboard { get; private set; }

	public event Callback OnGui;

	public event Callback<int> OnLevelLoaded;

	/// <summary>
	/// In the order they were added, which is also the order they are taken down: the activities
	/// (added first) go before the UI they use.
	/// </summary>
	private readonly List<GameService> services = new List<GameService>();

	private bool initialized;

	/// <summary>
	/// Null when there is no game or it has no service of that type.
	/// </summary>
	public static T GetService<T>() where T : GameService
	{
		if (Instance == null)
			return null;
		foreach (GameService service in Instance.services)
		{
			T found = service as T;
			if (found != null)
				return found;
		}
		return null;
	}

	protected T AddService<T>() where T : GameService
	{
		T service = gameObject.AddComponent<T>();
		services.Add(service);
		service.Initialize();
		return service;
	}

	protected void RemoveService<T>() where T : GameService
	{
		T service = GetService<T>();
		if (service != null)
		{
			services.Remove(service);
			service.DeInitialize();
			Destroy(service);
		}
	}

	protected virtual void Initialize()
	{
	}

	protected virtual void DeInitialize()
	{
	}

	protected void Awake()
	{
		Instance = this;
		Blackboard = new Blackboard();
		DontDestroyOnLoad(gameObject);
		// SimTaxi12 declares its own OnLevelWasLoaded, which would hide one here, so a component
		// of its own receives the message for the event.
		gameObject.AddComponent<LevelLoadedRelay>().game = this;
		initialized = true;
		Initialize();
	}

	protected void OnGUI()
	{
		if (OnGui != null)
			OnGui();
	}

	protected void OnApplicationQuit()
	{
		Shutdown();
	}

	protected void OnDestroy()
	{
		Shutdown();
	}

	/// <summary>
	/// Runs once, on quit or when the object goes, whichever comes first.
	/// </summary>
	private void Shutdown()
	{
		if (!initialized)
			return;
		initialized = false;
		DeInitialize();
		foreach (GameService service in services)
			service.DeInitialize();
		services.Clear();
	}

	private class LevelLoadedRelay : MonoBehaviour
	{
		public Game game;

		private void OnLevelWasLoaded(int level)
		{
			if (game.OnLevelLoaded != null)
				game.OnLevelLoaded(level);
		}
	}
}
