/*
 * Holds one walking route as an ordered list of points and manages the pedestrians on it. When the
 * path is activated, Init numbers the points and takes density pedestrians from the shared pool,
 * cycling through four model names. It places each one at a random spot between a random point and
 * one of that point's neighbors. Clear returns them to the pool and hides the path. GetNeighbors
 * defines the route's shape, open or closed, and the service relies on it to choose targets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PedestrianPath : MonoBehaviour
{
	public List<PedestrianPoint> pathPoints;
	public int pathNumber;
	public bool closedPath;
	public int density;
	public int metersToWalk = 10;
	public int secondsToSleep = 3;
	public float sleepProbability = 0.5f;

	private GameObject pedestrianPrefab;
	private PedestrianPathService pedestrianPathService;
	private Dictionary<int, PedestrianScript> pedestrians;
	private List<PedestrianScript> passengers;

	public int PointsCount
	{
		get
		{
			return pathPoints.Count;
		}
	}
	
	public Transform GetsPointPosition(int pointNumber)
	{
		if(pathPoints[pointNumber] != null)
		{
			return pathPoints[pointNumber].transform;
		}
		
		return null;
	}
	
	public void Init(ref GameObjectPool rootPool)
	{
		int count = this.PointsCount;
		if(count == 0)
		{
			// Do not initialize with zero points !!!
			return;
		}
		
		// set the path number on the pedestrian points
		foreach(PedestrianPoint point in pathPoints)
		{
			point.PathNumber = this.pathNumber;
		}
		
		// pedestrians walk meters
		if(metersToWalk <= 0)
		{
			// A zero or negative distance is replaced by 2, so Init never hands such a value to
			// its pedestrians.
			metersToWalk = 2;
		}
		
		// init the collection of pedestrians
		pedestrians = new Dictionary<int, PedestrianScript>();

		// get the service from the game
		pedestrianPathService = Game.GetService<PedestrianPathService>();
		
		passengers = new List<PedestrianScript>();
		
		string path00 = "Pedestrian00";
		string path01 = "Pedestrian01";
		string path02 = "Pedestrian02";
		string path03 = "Pedestrian03";
		
		for(int i = 0; i < this.density; ++i)
		{
		
			// Models cycle by index: density 6 takes Pedestrian00, 01, 02, 03, 00, 01, the same
			// names the service prefills in the pool.
			int PedestrianModel = i%4;
			string str_pedestrian = string.Empty;
			
			switch(PedestrianModel){
			case 0:str_pedestrian=path00;
				break;
			case 1:str_pedestrian=path01;
				break;
			case 2:str_pedestrian=path02;
				break;
			case 3:
			case 4:str_pedestrian=path03;
				break;
			}
			
			GameObject pedestrian = rootPool.Get(str_pedestrian, false);
			pedestrian.transform.parent = pedestrianPathService.rootPedetrians;

			if(pedestrian != null)
			{
				PedestrianScript script = pedestrian.GetComponent<PedestrianScript>();
				
				// get a random point from the path
				PedestrianPoint fromPoint = pathPoints[RandomHelper.IntInterval(0, count)];
				Vector3 fromPosition = fromPoint.transform.position;
				
				// generate the target point
				PedestrianPoint toPoint = pedestrianPathService.GetTargetPoint(this.pathNumber, fromPoint);
				Vector3 toPosition = toPoint.transform.position;
				
				// generate the position for this pedestrian
				Vector3 targetPosition = Vector3.Lerp(fromPosition, toPosition, RandomHelper.FloatInterval(0.0f, 1.0f));
				// The random Lerp fraction places the pedestrian on the segment from fromPoint to
				// toPoint; for example, 0.25 is a quarter of the way along. The height is then
				// pinned to 0.14.
				targetPosition.y = 0.14f;
				
				// generate the destination for this pedestrian
				Vector3 targetDirection = toPosition - fromPosition;
				targetDirection.Normalize();
				
				// init the pedestrian script with the path number and the cross point
				script.Init(this.pathNumber, this.metersToWalk, this.secondsToSleep, targetPosition, targetDirection, fromPoint, toPoint);
				// IDs must differ across this path's pedestrians, because Dictionary.Add throws on
				// a repeated key.
				pedestrians.Add(script.ID, script);
			}
		}
	}
	
	public void Clear(ref GameObjectPool rootPool)
	{
		if(pedestrians != null)
		{
			foreach(KeyValuePair<int, PedestrianScript> pair in pedestrians)
			{
				rootPool.Pool(pair.Value.gameObject);
			}
			
			pedestrians.Clear();
		}

		// Deactivating the object is what the service reads as an inactive path, both in its scan
		// and when placing passengers.
		this.gameObject.active = false;
	}
	
	public bool IsOnScene(Vector3 camPos, float fClip)
	{
		float fdist;
		bool onScene = false;

		camPos.y = 0;

		foreach(PedestrianPoint point in pathPoints)
		{
			Vector3 pointPos = point.transform.position;
			pointPos.y = 0;

			// Distances are horizontal and squared. With fClip 350, a point 300 units away gives
			// 90000 < 122500, so the path counts as on scene.
			fdist = (pointPos - camPos).sqrMagnitude;

			if(fdist < fClip*fClip)
			{
				onScene = true;
				break;
			}
		}

		return onScene;
	}

	public void Activate(bool bActivate, ref GameObjectPool pool)
	{
		if(bActivate)
		{
			gameObject.active = true;
			Init(ref pool);
		}
		else
		{
			Clear(ref pool);
		}
	}

	public PedestrianPoint GetNearestPoint(Vector3 refPosition, out float minDist)
	{
		// minDist comes back as a squared distance. With no points it stays float.MaxValue and
		// null is returned.
		minDist = float.MaxValue;
		Vector3 pos;
		float dist;
		PedestrianPoint nearestPoint = null;

		foreach(PedestrianPoint point in pathPoints)
		{
			pos = point.transform.position;
			dist = (pos - refPosition).sqrMagnitude;
			
			if(dist < minDist)
			{
				minDist = dist;
				nearestPoint = point;
			}
		}

		return nearestPoint;
	}

	public void AddPassenger(GameObject gob, PedestrianPoint initPoint)
	{
		// The passenger walks to the nearest point, coming as if from one of its neighbors.
		PedestrianScript script = gob.GetComponent<PedestrianScript>();
		Vector3 position = gob.transform.position;
		script.enabled = true;
		// The argument order matches Init: the neighbor picked by GetTargetPoint fills the from
		// slot and initPoint fills the to slot. The direction points from the passenger straight
		// at initPoint.
		script.Init(this.pathNumber, this.metersToWalk, this.secondsToSleep, position, (initPoint.transform.position - position).normalized, pedestrianPathService.GetTargetPoint(this.pathNumber, initPoint), initPoint);
		passengers.Add(script);
	}

	public List<PedestrianPoint> GetNeighbors(PedestrianPoint currentPoint)
	{
		int totalPoints = this.PointsCount;
		if(totalPoints == 0)
		{
			return null;
		}
		
		int pos = pathPoints.IndexOf(currentPoint);
		List<PedestrianPoint> neighbors = new List<PedestrianPoint>();
		
		// With four points on an open path, index 0 gives [1], index 3 gives [2] and index 2 gives
		// [3, 1]. A closed path adds 3 to index 0 and 0 to index 3. A single point is its own only
		// neighbor.
		if(totalPoints == 1)
		{
			neighbors.Add(pathPoints[0]);
		}
		else if(pos == 0)
		{
			neighbors.Add(pathPoints[1]);
			if(this.closedPath)
			{
				neighbors.Add(pathPoints[totalPoints - 1]);
			}
		}
		else if(pos == totalPoints - 1)
		{
			neighbors.Add(pathPoints[totalPoints - 2]);
			if(this.closedPath)
			{
				neighbors.Add(pathPoints[0]);
			}
		}
		else
		{
			neighbors.Add(pathPoints[pos + 1]);
			neighbors.Add(pathPoints[pos - 1]);
		}

		return neighbors;
	}
}
