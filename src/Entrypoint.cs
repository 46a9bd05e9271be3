using UnityEngine;

[AddComponentMenu ("Freedom/Game/Entrypoint")]

public sealed class Entrypoint : MonoBehaviour
{
	/// <summary>
	/// Static, so only one "Game" object exists at a time across Entrypoints and scene loads.
	/// </summary>
	private static GameObject game = null;

	/**
     * For internal use only.
     */
	private void Reset ()
	{
		Setup ();
	}

	/**
     * Called when the script instance is being loaded.
     */
	private void Awake ()
	{
		Setup ();
	}

	private void Setup ()
	{
		// Unity's null check is also true after the object is destroyed, so a new game is then
		// created.
		if (game == null) {
			game = new GameObject ("Game");

			// Creates a new game
			game.AddComponent<SimTaxi12>();
		}
	}
}
