using System.Collections.Generic;
using UnityEngine;

// The game's two levels as the host builds them: Menu (an Entrypoint) and Manhattan, the smallest
// stand-in city the city scripts need.
public static class Levels
{
	public static void Register()
	{
		Engine.AddLevel("Menu", () => new GameObject("Entrypoint").AddComponent<Entrypoint>());
		Engine.AddLevel("Manhattan", BuildCity);
	}

	static GameObject Node(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.position = position;
		return go;
	}

	static Material Mat(string texture = null)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		if (texture != null)
		{
			m.mainTexture = (Texture)Resources.Load(texture);
		}
		return m;
	}

	// A box with a renderer and a collider, as a primitive cube is.
	static GameObject Box(string name, Vector3 position, Vector3 scale, Transform parent = null)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		return go;
	}

	static void BuildCity()
	{
		Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(600f, 1f, 600f));

		GameObject cam = Node("Main Camera", new Vector3(0f, 6f, -12f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<DepthOfField34>();
		cam.AddComponent<SSAOEffect>();
		cam.AddComponent<CarCameras>();

		GameObject map = Node("Minimap", Vector3.zero);
		Minimap minimap = map.AddComponent<Minimap>();
		minimap.mapMaterial = Mat();
		minimap.mapFrameMaterial = Mat("GUI/marco_minimapa");
		minimap.shaderPhotoPlane = Shader.Find("Unlit/Texture");
		minimap.meshScale = new Vector3(0.1f, 1f, 0.1f);

		// Six pickup points on a ring around the spawn point: from the spawn point or any of them,
		// the others lie in the range MissionControl offers from (0.75 to 2 times its detection
		// radius of 150).
		Node("SpawnPoint", Vector3.zero).AddComponent<SpawnPoint>();
		for (int i = 0; i < 6; i++)
		{
			float a = i * Mathf.PI / 3f;
			GameObject point = Node("Pickup" + i, new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a)) * 140f);
			point.layer = LayerMask.NameToLayer("MissionPoint");
			point.AddComponent<SphereCollider>().radius = 5f;
			point.AddComponent<MinimapIcon>();
			point.AddComponent<MissionPoint>();
		}

		MissionControl control = Node("MissionControl", Vector3.zero).AddComponent<MissionControl>();
		// No cheat: rewards follow the drive (time, crashes); prices fit this small city's trips.
		control.cheatFactor = 0f;
		control.tier1Price = 5;
		control.tier2Price = 10;
		control.tier3Price = 20;
		control.tier0Prefab = Taxi("Taxi", 1.0f);
		control.tier1Prefab = Taxi("Taxi Tier1", 1.2f);
		control.tier2Prefab = Taxi("Taxi Tier2", 1.5f);
		control.tier3Prefab = Taxi("Taxi Tier3", 1.8f);
		control.particleStartPrefab = Engine.MakeAsset(new GameObject("PickupEffect"));
		control.particleEndPrefab = Engine.MakeAsset(new GameObject("DropoffEffect"));
		for (int i = 0; i < control.humansPrefab.Length; i++)
		{
			control.humansPrefab[i] = (GameObject)Resources.Load("Prefabs/PedestrianPath/Pedestrian0" + i);
		}

		// A square loop of one-way road around the spawn point, with one car on it.
		GameObject traffic = Node("TrafficService", Vector3.zero);
		traffic.tag = "TrafficService";
		traffic.AddComponent<TrafficService>();
		Vector3[] corners = { new Vector3(-100f, 0f, -100f), new Vector3(100f, 0f, -100f), new Vector3(100f, 0f, 100f), new Vector3(-100f, 0f, 100f) };
		RoadSegment[] roads = new RoadSegment[corners.Length];
		for (int i = 0; i < corners.Length; i++)
		{
			GameObject road = Node("Road" + i, corners[i], traffic.transform);
			roads[i] = road.AddComponent<RoadSegment>();
			roads[i].start = road.transform;
			roads[i].end = Node("End", corners[(i + 1) % corners.Length], road.transform).transform;
		}
		for (int i = 0; i < roads.Length; i++)
		{
			roads[i].next.Add(roads[(i + 1) % roads.Length]);
		}
		GameObject car = Node("TrafficCar", corners[0], traffic.transform);
		Box("Body", Vector3.zero, new Vector3(2f, 1.5f, 4.5f), car.transform).layer = LayerMask.NameToLayer("TrafficCar");
		car.AddComponent<VehicleCar>().State.currentRoadSegment = roads[0];

		// A closed pedestrian path on the sidewalk beside the spawn point.
		GameObject path = Node("PedestrianPath", Vector3.zero);
		PedestrianPath walk = path.AddComponent<PedestrianPath>();
		walk.pathPoints = new List<PedestrianPoint>();
		walk.closedPath = true;
		walk.density = 4;
		Vector3[] stops = { new Vector3(-15f, 0f, 8f), new Vector3(15f, 0f, 8f), new Vector3(15f, 0f, 30f), new Vector3(-15f, 0f, 30f) };
		for (int i = 0; i < stops.Length; i++)
		{
			PedestrianPoint p = Node("Point" + i, stops[i], path.transform).AddComponent<PedestrianPoint>();
			p.PointNumber = i;
			walk.pathPoints.Add(p);
		}

		// Kinematic until it breaks; its drag lets it settle within a few seconds of a hit.
		GameObject hydrant = Box("Hydrant", new Vector3(6f, 0.5f, 20f), new Vector3(0.5f, 1f, 0.5f));
		Rigidbody body = hydrant.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.drag = 4f;
		body.angularDrag = 4f;
		hydrant.AddComponent<Breakable>();
	}

	// A taxi prefab (an asset: no life cycle); MissionControl instantiates the one of the tier.
	static GameObject Taxi(string name, float size)
	{
		GameObject taxi = new GameObject(name);
		taxi.tag = "Player";
		taxi.AddComponent<Rigidbody>().mass = 1200f * size;
		Box("Body", new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 4.5f) * size, taxi.transform);
		Node("BlobShadow", Vector3.up * 8.246965f, taxi.transform).AddComponent<BlobShadowController>();
		taxi.AddComponent<CarDynamics>();
		taxi.AddComponent<Drivetrain>();
		taxi.AddComponent<SoundController>();
		taxi.AddComponent<VehiclePlayer>();
		BlinkLights blink = taxi.AddComponent<BlinkLights>();
		blink.leftBlinkMaterial = Mat();
		blink.rightBlinkMaterial = Mat();
		taxi.AddComponent<AerodynamicResistance>();
		return Engine.MakeAsset(taxi);
	}
}
