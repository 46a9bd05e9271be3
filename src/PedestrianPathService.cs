/*
 * Owns every PedestrianPath in the scene and the shared pedestrian pool. Initialize builds a pool
 * with four prefab entries. InitPaths then numbers each path in the order found, deactivates it
 * and prefills the pool with one instance per unit of density. Update periodically activates paths
 * that have a point within fClip of the main camera and deactivates the rest. Pedestrians query
 * the service by path number for walk settings, actions and next points. Passengers leaving a
 * vehicle are handed to the nearest active path or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PedestrianPathService : GameService
{
	public enum PedestrianAction
	{
		None = 0,
		WalkAndChange = 1,
		WalkAndSleep = 2
	}

	public static Color[] linesColors = {Color.red, Color.cyan, Color.green, Color.yellow, Color.blue, Color.magenta, Color.white};

	private Dictionary<int, PedestrianPath>	pathsInformation;
	private bool bInit = false;
	private int framesForUpdate = 30;
	private int currentFrames = 0;

	public Transform rootPedetrians;
	public GameObjectPool poolPedestrians;

	public float fClip = 350.0f;
	
	public override void Initialize(params object[] parameters)
	{
		Debug.Log("PedestrianPathService::Initialize()");

		Name = "PedestrianPathService";
		
		Notifications<GameObject>.AddListener("OnPassengerQuitted", new Callback<GameObject>(OnPassengerQuitted), 0);
		
		// The pool must exist before InitPaths runs, because InitPaths pools its prefilled
		// instances into it.
		rootPedetrians = new GameObject("PedestriansPool").transform;
		poolPedestrians = rootPedetrians.gameObject.AddComponent<GameObjectPool>();
		poolPedestrians.entries = new GameObjectPool.GameObjectPoolEntry[4];
		
		for(int i = 0; i < 4; i++)
		{
			poolPedestrians.entries[i] = new GameObjectPool.GameObjectPoolEntry();
			poolPedestrians.entries[i].count = 0;	// max pool for each pedestrian type
			
			switch(i)
			{
				case 0:poolPedestrians.entries[i].prefab = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian00");
					break;
				case 1:poolPedestrians.entries[i].prefab = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian01");
					break;
				case 2:poolPedestrians.entries[i].prefab = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian02");
					break;
				case 3:poolPedestrians.entries[i].prefab = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian03");
					break;
			}
		}
		
		pathsInformation = new Dictionary<int, PedestrianPath>();
		
		this.InitPaths();
		base.Initialize(parameters);
	}

	public override void DeInitialize ()
	{
		base.DeInitialize ();

		Notifications<GameObject>.RemoveListener("OnPassengerQuitted", new Callback<GameObject>(OnPassengerQuitted));

		foreach(KeyValuePair<int, PedestrianPath> pair in pathsInformation)
		{
			pair.Value.Clear(ref poolPedestrians);
		}
		
		pathsInformation.Clear();
	}

	public Transform GetPointPosition(int pathNumber, int pointNumber)
	{
		return pathsInformation[pathNumber].GetsPointPosition(pointNumber);
	}
	
	public int GetMeters(int pathNumber)
	{
		return pathsInformation[pathNumber].metersToWalk;
	}
	
	public int GetSeconds(int pathNumber)
	{
		return pathsInformation[pathNumber].secondsToSleep;
	}
	
	public PedestrianAction AssingPedestrianAction(int pathNumber)
	{
		float pb = pathsInformation[pathNumber].sleepProbability;
		float rand = RandomHelper.FloatInterval(0.0f, 1.0f);
		
		// With sleepProbability 0.5, a roll of 0.3 gives WalkAndSleep and a roll of 0.7 gives
		// WalkAndChange; None is never returned.
		if(rand <= pb)
		{
			return PedestrianAction.WalkAndSleep;
		}
		else
		{
			return PedestrianAction.WalkAndChange;
		}
	}

	public PedestrianPoint GetTargetPoint(int currentPath, PedestrianPoint currentPoint)
	{
		List<PedestrianPoint> neighbors = pathsInformation[currentPath].GetNeighbors(currentPoint);
		int count = neighbors.Count;

		// Picks one neighbor at random with RandomHelper.IntInterval over the neighbor count. The
		// path number must be a key assigned by InitPaths, or the dictionary lookup throws.
		int i = RandomHelper.IntInterval(0, count);
		return neighbors[i];
	}

	public PedestrianPoint GetNextPoint(int currentPath, PedestrianPoint currentPoint, PedestrianPoint origin)
	{
		List<PedestrianPoint> neighbors = pathsInformation[currentPath].GetNeighbors(currentPoint);
		
		// Continues away from origin: at a point with two neighbors it returns the one that is not
		// origin. At the end of an open path, the single neighbor turns the walker back.
		if(neighbors.Count == 1)
		{
			return neighbors[0];
		}
		else if(origin == neighbors[0])
		{
			return neighbors[1];
		}
		else
		{
			return neighbors[0];
		}
	}

	public PedestrianPoint GetPrevPoint(int currentPath, PedestrianPoint origin, PedestrianPoint destination)
	{
		List<PedestrianPoint> neighbors = pathsInformation[currentPath].GetNeighbors(origin);
	
		// Mirrors GetNextPoint around origin by returning the neighbor of origin that is not
		// destination, which is the point behind the walker.
		if(neighbors.Count == 1)
		{
			return neighbors[0];
		}
		else if(destination == neighbors[0])
		{
			return neighbors[1];
		}
		else
		{
			return neighbors[0];
		}
	}

	protected override void Update()
	{
		// Throttles the work: the counter climbs to framesForUpdate (30), and the next call runs
		// the scan and resets the counter, so a scan happens once every 31 frames. No scan runs
		// before InitPaths sets bInit.
		if(!bInit || currentFrames < framesForUpdate)
		{
			currentFrames ++;
			return;
		}

		if(pathsInformation != null)
		{
			currentFrames = 0;
			PedestrianPath pedPath;
			Camera cam = Camera.main;
			if(cam == null)
			{
				return;
			}
			
			Vector3 camPos = cam.transform.position;
			
			int totalActivePedestrians = 0;
		
			foreach(KeyValuePair<int, PedestrianPath> pair in pathsInformation)
			{
				pedPath = pair.Value;
				if(pedPath.IsOnScene(camPos, this.fClip))
				{	

					if(!pedPath.gameObject.active)
					{
						// only activate the object one time
						pedPath.Activate(true, ref poolPedestrians);
					}

					totalActivePedestrians += pedPath.density;
				}
				else if(pedPath.gameObject.active)
				{
					// Only paths that are currently active are torn down, so Clear and pooling do
					// not repeat on every scan.
					pedPath.Activate(false, ref poolPedestrians);
				}
			}
		}
	}
	
	public void OnPassengerQuitted(GameObject gob)
	{
		Vector3 quitPosition = gob.transform.position;
		quitPosition.y = 0;

		PedestrianPath currentPath;
		float dist;
		
		float nearestPathDist = float.MaxValue;
		PedestrianPath nearestPath = null;

		PedestrianPoint point;
		PedestrianPoint nearestPoint = null;

		foreach(KeyValuePair<int, PedestrianPath> pair in pathsInformation)
		{
			currentPath = pair.Value;
			
			// Inactive paths are skipped, so a passenger only joins a path near the camera. The
			// distances compared are squared values from GetNearestPoint.
			if(currentPath.gameObject.active)
			{
				point = currentPath.GetNearestPoint(quitPosition, out dist);
				if(dist < nearestPathDist)
				{
					nearestPathDist = dist;
					nearestPath = currentPath;
					nearestPoint = point;
				}
			}
		}

		if(nearestPath != null)
		{
			nearestPath.AddPassenger(gob, nearestPoint);
		}
		else
		{
			// there is no path for the passenger, so destroy it
			GameObject.Destroy(gob);
		}
	}
	
	private void InitPaths()
	{
		PedestrianPath[] paths = (PedestrianPath[])PedestrianPath.FindObjectsOfType(typeof(PedestrianPath));

		string path00 = "Pedestrian00";
		string path01 = "Pedestrian01";
		string path02 = "Pedestrian02";
		string path03 = "Pedestrian03";

		GameObject loadedPed00 = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian00");
		GameObject loadedPed01 = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian01");
		GameObject loadedPed02 = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian02");
		GameObject loadedPed03 = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian03");

		int count = 0;
		foreach(PedestrianPath path in paths)
		{
			// store the pathe and deactivate it by default
			pathsInformation.Add(count, path);
			// Deactivating here only hides the path, because its pedestrian dictionary is still
			// null. The pathNumber set in the scene is then overwritten with the dictionary key.
			path.Activate(false, ref poolPedestrians);
			path.pathNumber = count;
			path.gameObject.name = "PedestrianPath" + count.ToString();
			
			count ++;
			
			GameObject prefab = null;
			string name = string.Empty;
			
			// Prewarms the pool with names that match the keys PedestrianPath.Init requests; for
			// example, density 5 pools Pedestrian00, 01, 02, 03, 00.
			for(int i = 0; i < path.density; ++i)
			{
				int PedestrianModel = i%4;

				switch(PedestrianModel){
				case 0:
					prefab = loadedPed00;
					name = path00;
					break;
				case 1:
					prefab = loadedPed01;
					name = path01;
					break;
				case 2:
					prefab = loadedPed02;
					name = path02;
					break;
				case 3:
				case 4:
					prefab = loadedPed03;
					name = path03;
					break;
				}

				GameObject instance = (GameObject)GameObject.Instantiate(prefab);
				instance.name = name;
				poolPedestrians.Pool(instance);
			}
		}
		
		bInit = true;
	}
}
