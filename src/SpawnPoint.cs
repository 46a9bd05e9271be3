/*
 * Empty marker component filed under traffic vehicle spawns.
 */
using UnityEngine;

[AddComponentMenu ("Freedom/Components/Traffic/Vehicle spawn")]

public class SpawnPoint : MonoBehaviour
{
}
