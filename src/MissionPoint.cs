/*
 * Drives one mission marker in the world: a trigger sphere that reports a Player-tagged rigidbody
 * staying inside it, a minimap icon, and spawned visuals that follow the State property. Setup
 * checks the collider and the child MinimapIcon, and it runs from Reset, Awake and Start. Each
 * State change first destroys any earlier particle effect and figure, then builds the look for the
 * new state from prefabs held by the MissionControl scene object. Ready spawns a random figure
 * playing a looping taxi animation, and UpdateAndLook keeps that figure turned toward a given
 * object.
 */
using System;
using UnityEngine;

public class MissionPoint : MonoBehaviour
{
	public enum MissionState
	{
		Hidden = 0,
		Ready = 1,
		InProgress = 2
	}

	// private variables
	private MissionState state;
	private MissionType type;
	private SphereCollider sphereCollider;
	private MinimapIcon icon;
	private GameObject particleFX;
	private GameObject human;
	private GameObject player;
	
	// methods
	public MissionPoint()
	{
	
	}

	void Reset()
	{
		Setup();
	}

	void Setup()
	{
		// Either early return here leaves icon and sphereCollider unset, so State changes and
		// Radius depend on Setup having passed both checks.
		if (collider == null)
		{
			Debug.LogError("No SphereCollider assigned. Please correct and restart.");
			enabled = false;
			return;
		}

		icon = gameObject.GetComponentInChildren<MinimapIcon>();
		if (icon == null)
		{
			Debug.LogError("No MinimapIcon assigned. Please correct and restart.");
			enabled = false;
			return;
		}
		
		icon.showIfOutBounds = true;
		icon.showOnStartup = false;
		sphereCollider = (SphereCollider) collider;
		sphereCollider.isTrigger = true;
		// The field starts at Hidden, so on a fresh component this hits the setter's early return
		// and changes nothing. A later rerun from another state hides the icon and destroys the
		// spawned objects.
		State = MissionState.Hidden;
	}
	
	void Start()
	{
		Setup();
	}

	void Awake()
	{
		Setup();
	}

	void OnTriggerStay(Collider other)
	{
		// The notification fires on every physics step the player stays inside, and never while
		// the point is Hidden.
		if (State == MissionState.Ready || State == MissionState.InProgress)
		{
			if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
			{
				Notifications<MissionPoint>.Invoke("OnMissionPointTriggerStay", this);
			}
		}
	}

	public void UpdateAndLook(GameObject go)
	{
		if (state == MissionState.Ready && human != null)
		{	
			human.transform.LookAt(go.transform);
			if (!human.animation.IsPlaying("taxi"))
			{
				human.animation.Play("taxi");
			}
		}
	}

	public MissionState State
	{
		get
		{
			return state;
		}

		set
		{
			// Setting the same state again is ignored, so the visuals are not respawned.
			if (state == value)
				return;
			
			state = value;
			
			if (state == MissionState.Hidden)
			{
				icon.IconMaterial.mainTexture = null;
				icon.IconEnabled = false;
				if (particleFX != null)
				{
					Destroy(particleFX);
				}
				if (human != null)
				{
					Destroy(human);
				}
			}
			else if (state == MissionState.Ready)
			{
				// Any type other than None or GoToTime keeps the travel texture.
				string texName = "Minimap/travel";
				if (type == MissionType.None)
				{
					texName = "Minimap/mission_point_ready";
				}
				else if (type == MissionType.GoToTime)
				{
					texName = "Minimap/clock";
				}
				icon.IconMaterial.mainTexture = (Texture) Resources.Load(texName);
				icon.IconOutBoundsMaterial.mainTexture = (Texture)Resources.Load(texName);
				icon.IconEnabled = true;
				icon.showIfOutBounds = true;
				
				if (particleFX != null)
				{
					Destroy(particleFX);
				}
				if (human != null)
				{
					Destroy(human);
				}
				GameObject go = GameObject.Find("MissionControl");
				if (go != null)
				{
					MissionControl mission = go.GetComponent<MissionControl>();					
					if (mission.particleStartPrefab != null)
					{
						particleFX = (GameObject)Instantiate(mission.particleStartPrefab, transform.position, Quaternion.Euler(-90f, 0f, 0f));
					}
					
					// The figure prefab is picked from MissionControl's list by RandomHelper.Int
					// over its length, and it is placed 0.2 units above the point.
					int rand = RandomHelper.Int(mission.humansPrefab.Length);
					human = (GameObject)Instantiate(mission.humansPrefab[rand], transform.position + Vector3.up * 0.2f, Quaternion.identity);
					PedestrianScript p = human.GetComponent<PedestrianScript>();
					if (p != null)
					{
						p.enabled = false;
					}
					human.animation.Stop();
					human.animation.wrapMode = WrapMode.Loop;
					human.animation.enabled = true;
					human.animation.Play("taxi");
				}				
			}
			else if (state == MissionState.InProgress)
			{
				icon.IconMaterial.mainTexture = (Texture) Resources.Load("Minimap/mission_point_inprogress");
				icon.IconOutBoundsMaterial.mainTexture = (Texture) Resources.Load("Minimap/mission_point_inprogress");
				icon.IconEnabled = true;
				icon.showIfOutBounds = true;
				
				if (particleFX != null)
				{
					Destroy(particleFX);
				}
				if (human != null)
				{
					Destroy(human);
				}
				GameObject go = GameObject.Find("MissionControl");
				if (go != null)
				{
					MissionControl mission = go.GetComponent<MissionControl>();	
					if (mission.particleEndPrefab != null)
					{
						particleFX = (GameObject)Instantiate(mission.particleEndPrefab, transform.position, Quaternion.Euler(-90f, 0f, 0f));
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// The setter only stores the value. The icon texture is chosen when State next changes to
	/// Ready, so changing the type of a point that is already Ready shows no new icon.
	/// </summary>
	public MissionType Type
	{
		get
		{
			return type;
		}
		
		set
		{
			if (type == value)
				return;
			
			type = value;
		}
	}

	public float Radius
	{
		get
		{
			return sphereCollider.radius;
		}
	}

	public override string ToString()
	{
		return string.Format("MissionPoint #{0}", Hash);
	}
	
	public int Hash
	{
		get { return GetHashCode(); }
	}
}
