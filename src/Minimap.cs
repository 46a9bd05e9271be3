/*
 * Draws a player-centred minimap that turns with the player, plus icons for registered MinimapIcon
 * components, as an overlay close to the main camera. Start finds or computes a world bounding
 * box, stored as mapCenter and mapSize, which maps world XZ positions onto the 0..1 UV range of
 * the map texture, and builds the quad meshes. Icons join and leave minimapIconList through the
 * AddMinimapIcon and RemoveMinimapIcon notifications. Once a player is known and enableMinimap is
 * set, OnRenderObject places the meshes in a screen corner and draws the map, then the frame, then
 * the icons. The icon pass reads the transformedUVs that DrawMinimap wrote, so that order is
 * required.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu ("Freedom/Components/Minimap")]

public class Minimap : BaseBehaviour
{
	/// <summary>
	/// Side length of the visible UV window as a fraction of the whole map texture. With 0.5, half
	/// the map is shown, reaching 0.25 on each side of the player. It also scales icon offsets in
	/// DrawSingleMinimapElement.
	/// </summary>
	public float minimapZoom = 0.5f;

	/// <summary>
	/// Culling mask given to the top-down capture camera in CreatePhoto.
	/// </summary>
	public LayerMask photoLayers;

	public Material mapMaterial;

	public Material mapFrameMaterial;

	/// <summary>
	/// Alpha written into _TintColor of the map, frame and icon materials on every draw.
	/// </summary>
	public float mapTransparency = 1.0f;

	public Color colorBackground;

	public Shader shaderPhotoPlane;

	/// <summary>
	/// World-space scale of the quads drawn in front of the camera. The map quad uses 95% of it and
	/// icon placement uses 90%.
	/// </summary>
	public Vector3 meshScale;

	public MapAnchor anchor;

	public bool enableMinimap;

	private Transform playerTransform;

	/// <summary>
	/// Player heading in radians. DrawMinimap sets it, and DrawSingleMinimapElement reuses it to
	/// turn icon offsets back into screen axes.
	/// </summary>
	private float mapAngle;

	private Vector3 north;

	/// <summary>
	/// Starts as UV up, but DrawMinimapElements overwrites it every frame with the direction of the
	/// rotated window's left edge.
	/// </summary>
	private Vector2 north2D;

	private float fixedYPhoto = -10.0f;

	private Vector3 mapMeshPosition = Vector3.zero, frameMeshPosition = Vector3.zero, elementsMeshPosition = Vector3.zero;

	/// <summary>
	/// World centre and size of the bounding box. A zero X or Z size makes
	/// WorldToMinimapCoordOffset divide by zero, which gives infinite or NaN UVs.
	/// </summary>
	private Vector3 mapCenter, mapSize;

	private Mesh minimapMesh, minimapFrameMesh;

	private GameObject boundingBox;

	/// <summary>
	/// After Start both names refer to one array, so writing transformedUVs also changes minimapUV.
	/// </summary>
	private Vector2 [] minimapUV, transformedUVs;

	private Camera mainCamera;

	private Transform mainCameraTransform;

	private List<MinimapIcon> minimapIconList;

	private bool minimapInitialized;


	/// <summary>
	/// Before switching players, removes the icon on the old player's GameObject from the list. A
	/// non-null value marks the minimap initialized.
	/// </summary>
	public Transform PlayerTransform {
		get { return playerTransform; }
		set {
			if (minimapIconList != null && playerTransform != null) {
				MinimapIcon playerIcon = null;

				foreach (MinimapIcon icon in minimapIconList) {
					if (icon.gameObject == playerTransform.gameObject) {
						playerIcon = icon;
						break;
					}
				}

				if (playerIcon != null) {
					minimapIconList.Remove (playerIcon);
				}
			}

			playerTransform = value;

			if (playerTransform != null) {
				MinimapInitialized = true;
			}
		}
	}

	private bool MinimapInitialized {
		get { return minimapInitialized; }
		set {
			// Fires the notification only on a false-to-true change. Setting true again, or
			// setting false, fires nothing.
			if ((value != minimapInitialized) && value) {
				Notifications.Invoke ("MinimapInitialized");
			}

			minimapInitialized = value;
		}
	}




	/*
	 * Called once at instantiation of the object.
	 */
	protected override void Setup ()
	{
		Name = "Minimap";

		// The bounding-box child's localScale is read as world size in Start. That holds only
		// while this parent stays at the origin with unit scale.
		transform.position = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// Expects a main camera to exist at setup, because its transform is read right away.
		mainCamera = Camera.mainCamera;
		mainCameraTransform = mainCamera.transform;
		
		minimapIconList = new List<MinimapIcon> ();
		
		mapMeshPosition = Vector3.zero;
		frameMeshPosition = Vector3.zero;
		elementsMeshPosition = Vector3.zero;
		
		north = new Vector3 (0.0f, 0.0f, 1.0f);
		north2D = new Vector2 (0.0f, 1.0f);
		
		// Clamp makes UV windows that reach past 0..1 repeat the edge texels instead of tiling the
		// map.
		if (mapMaterial.mainTexture != null) {
			mapMaterial.mainTexture.wrapMode = TextureWrapMode.Clamp;
		}
		

		// Falls back to the object tagged Player. If none is found, nothing is drawn until
		// PlayerTransform is assigned.
		if (playerTransform == null) {
			GameObject go = GameObject.FindGameObjectWithTag ("Player");
			
			if(go != null) {
				playerTransform = go.transform;
			} else {
				Debug.LogWarning ("No se ha encontrado al jugador. Minimapa no inicializado hasta asignar uno");
			}
		}
	}
	
	void OnDestroy ()
	{
		// Removes the listeners that Start registered.
		Notifications<MinimapIcon>.RemoveListener ("AddMinimapIcon", AddMinimapIcon);
		Notifications<MinimapIcon>.RemoveListener ("RemoveMinimapIcon", RemoveMinimapIcon);
	}

	/*
	 * Called once before the first run of Update.
	 */
	protected override void Start ()
	{
		base.Start ();

		for (int i = 0; i < transform.childCount; i ++) {
			// A child with this name, placed in the editor, overrides the computed bounds.
			// CalculateBounds gives its own cube the same name.
			if (transform.GetChild (i).name == "Minimap Boundingbox") {
				boundingBox = transform.GetChild (i).gameObject;
				break;
			}
		}
		
		if (boundingBox == null) {
			CalculateBounds ();
		} else {
			mapCenter = boundingBox.transform.position;
			mapSize = boundingBox.transform.localScale;
		}
		
		// The map and the frame get separate meshes. Only the map mesh has its UVs rewritten each
		// frame, so the frame keeps the full texture.
		minimapMesh = GenerateMinimapMesh ();
		minimapFrameMesh = GenerateMinimapMesh ();
		minimapUV = minimapMesh.uv;
		transformedUVs = minimapUV;

		Notifications<MinimapIcon>.AddListener ("AddMinimapIcon", AddMinimapIcon);
		Notifications<MinimapIcon>.AddListener ("RemoveMinimapIcon", RemoveMinimapIcon);

		// Writes the field directly and invokes the notification explicitly. MinimapIcon
		// components respond by announcing themselves through AddMinimapIcon.
		if (playerTransform != null) {
			Notifications.Invoke ("MinimapInitialized");
			minimapInitialized = true;
		}
	}

	protected override void Update ()
	{
		base.Update ();
	}

	/*
	 * Computes a minimap map bounding box. By default, it computes the minimap's boundingbox based on all the renderers that the scene has. However, if there are some boundingbox set in the editor, they will be used instead.
	 */
	public void CalculateBounds ()
	{
		if (boundingBox == null) {
			// A hidden cube parented here stores the bounds. Its collider and renderer are
			// disabled so it neither collides nor shows.
			boundingBox = GameObject.CreatePrimitive (PrimitiveType.Cube);
			boundingBox.transform.parent = transform;
			boundingBox.name = "Minimap Boundingbox";
			boundingBox.collider.enabled = false;
			boundingBox.renderer.enabled = false;
		}
		
		// Nullable, so the first renderer sets the bounds. Encapsulating into a default Bounds
		// would always pull the origin into the box.
		Bounds ? boundsTotal = null;
		Renderer[] renderers = UnityEngine.Object.FindObjectsOfType (typeof(Renderer)) as Renderer[];
		
		if (renderers != null) {
			foreach (Renderer r in renderers) {
				// Skips the bounding cube itself, so its previous size cannot feed back into the
				// new bounds.
				if (r.gameObject != boundingBox) {
					if (boundsTotal == null) {
						boundsTotal = r.bounds;
					} else {
						Bounds b = boundsTotal.Value;
						b.Encapsulate (r.bounds);
						boundsTotal = b;
					}
				}
			}
			
			// With no renderers found, the previous mapCenter and mapSize stay unchanged.
			if (boundsTotal != null) {
				boundingBox.transform.position = boundsTotal.Value.center;
				boundingBox.transform.localScale = boundsTotal.Value.size;
				mapCenter = boundingBox.transform.position;
				mapSize = boundingBox.transform.localScale;
			}
		}
	}

	/*
	 * Creates a photo from the scene borders. this method will inject a camera and create a texture that will be used as a minimap.
	 */
	private void CreatePhoto ()
	{
		// A high LOD bias keeps distant objects at full detail in the capture. The old value is
		// restored at the end.
		float oldLOD = QualitySettings.lodBias;
		QualitySettings.lodBias = 20.0f;

		GameObject go = null;
		Camera comp = null;
		
		go = GameObjectHelper.CreateGameObjectInScene ("TempCamera", null, string.Empty);
		// A 90-degree pitch makes the orthographic camera look straight down.
		go.transform.eulerAngles = new Vector3 (90.0f, 0.0f, 0.0f);
		comp = go.AddComponent <Camera> ();
		comp.enabled = false;
		comp.clearFlags = CameraClearFlags.Color;
		comp.backgroundColor = Color.red;
		comp.isOrthoGraphic = true;
		
		go.transform.position = boundingBox.transform.position + new Vector3 (0, boundingBox.transform.localScale.y - 1.0f, 0);
		// Half the Z extent as orthographic size fits the box depth, and the X/Z aspect set below
		// fits its width.
		comp.orthographicSize = boundingBox.transform.localScale.z * 0.5f;
		comp.farClipPlane = 2 * boundingBox.transform.localScale.y;
		
		Texture2D mapTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		
		comp.cullingMask = photoLayers;
		// The camera and its object stay inactive. The image comes only from the explicit Render
		// call below.
		go.active = false;
		
		comp.aspect = boundingBox.transform.localScale.x / boundingBox.transform.localScale.z; 
		comp.backgroundColor = colorBackground;
		comp.clearFlags = CameraClearFlags.Color;
		PhotoCapture pc = go.AddComponent<PhotoCapture> ();
		pc.SetTexture (mapTexture);
		
		comp.Render ();
		pc.SaveTextureToFile ();
		
		Destroy (go);

		GameObject mapNormalizedPlane = GeneratePhotoPlane (mapTexture);
		Vector3 positionMapPlane = boundingBox.transform.position - boundingBox.transform.localScale;
		positionMapPlane.y = fixedYPhoto;
		mapNormalizedPlane.transform.position = positionMapPlane;
		// The plane mesh spans 0..1 on X and Z, so scaling by the box size makes it cover the box
		// footprint.
		mapNormalizedPlane.transform.localScale = new Vector3 (boundingBox.transform.localScale.x, 1.0f, boundingBox.transform.localScale.z);

		QualitySettings.lodBias = oldLOD;
	}

	private GameObject GeneratePhotoPlane (Texture2D texture)
	{
		// A child plane that shows the captured texture with shaderPhotoPlane.
		var go = GameObjectHelper.CreateGameObjectInScene ("Minimap plane");
		go.transform.parent = transform;
		var mf = go.AddComponent <MeshFilter> ();
		mf.transform.eulerAngles = Vector3.zero;
		mf.transform.position = Vector3.zero;
		mf.mesh = GeneratePlaneMeshXZ ();
		var mr = go.AddComponent<MeshRenderer> ();
		mr.material = new Material (shaderPhotoPlane);
		mr.material.mainTexture = texture;
		
		return go;
	}

	/// <summary>
	/// Unit quad from the origin to (1,0,1) with upward normals. The 0-3-2 and 0-2-1 winding is
	/// clockwise seen from above, the side Unity renders.
	/// </summary>
	private Mesh GeneratePlaneMeshXZ ()
	{
		var mesh = new Mesh ();
		var vertices = new Vector3[4];
		vertices[0] = new Vector3 (0, 0, 0);
		vertices[1] = new Vector3 (1, 0, 0);
		vertices[2] = new Vector3 (1, 0, 1);
		vertices[3] = new Vector3 (0, 0, 1);
		
		var normals = new Vector3[4];
		normals[0] = new Vector3 (0, 1, 0);
		normals[1] = new Vector3 (0, 1, 0);
		normals[2] = new Vector3 (0, 1, 0);
		normals[3] = new Vector3 (0, 1, 0);
		
		var uvs = new Vector2[4];
		uvs[0] = new Vector2 (0, 0);
		uvs[1] = new Vector2 (1, 0);
		uvs[2] = new Vector2 (1, 1);
		uvs[3] = new Vector2 (0, 1);
		
		var triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 3;
		triangles[2] = 2;
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 1;
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		
		return mesh;
	}

	/// <summary>
	/// Centred unit quad with corners in the order bottom-left, top-left, top-right, bottom-right.
	/// DrawMinimap and RectContainsPoint depend on this order: 0-2 and 1-3 are the diagonals, and
	/// walking 0 to 3 goes clockwise.
	/// </summary>
	private Mesh GenerateMinimapMesh ()
	{
		var mesh = new Mesh ();
		var vertices = new Vector3[4];
		vertices[0] = new Vector3 (-0.5f, 0.0f, -0.5f);
		vertices[1] = new Vector3 (-0.5f, 0.0f, 0.5f);
		vertices[2] = new Vector3 (0.5f, 0.0f, 0.5f);
		vertices[3] = new Vector3 (0.5f, 0.0f, -0.5f);
		
		var uvs = new Vector2[4];
		uvs[0] = new Vector2 (0.0f, 0.0f);
		uvs[1] = new Vector2 (0.0f, 1.0f);
		uvs[2] = new Vector2 (1.0f, 1.0f);
		uvs[3] = new Vector2 (1.0f, 0.0f);
		
		var uvs1 = new Vector2[4];
		uvs1[0] = new Vector2 (0.0f, 0.0f);
		uvs1[1] = new Vector2 (0.0f, 1.0f);
		uvs1[2] = new Vector2 (1.0f, 1.0f);
		uvs1[3] = new Vector2 (1.0f, 0.0f);
		
		var triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 3;
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.uv1 = uvs1;
		mesh.triangles = triangles;
		
		return mesh;
	}

	private void SearchMinimapElements ()
	{
		// Registers every MinimapIcon in the scene and gives each a fresh mesh and its original
		// UVs.
		object [] list = FindObjectsOfType (typeof(MinimapIcon));
		
		foreach (MinimapIcon element in list) {
			minimapIconList.Add (element);
			Mesh elementMesh = GenerateMinimapMesh ();
			element.ElementMesh = elementMesh;
			element.ElementOriginalUVs = elementMesh.uv;
		}
	}

	private void AddMinimapIcon (MinimapIcon icon)
	{
		// A duplicate is ignored with a warning. The mesh is created only once per icon, so an
		// icon re-added after removal keeps its mesh.
		if (!minimapIconList.Contains (icon)) {
			minimapIconList.Add (icon);
			
			if (icon.ElementMesh == null) {
				Mesh iconMesh = GenerateMinimapMesh ();
				icon.ElementMesh = iconMesh;
				icon.ElementOriginalUVs = iconMesh.uv;
			}
		} else {
			Debug.LogWarning ("Icono ya añadido al minimapa. Ignorando petición");
		}
	}

	private void RemoveMinimapIcon (MinimapIcon icon)
	{
		// Removing an icon that is not in the list only logs a warning.
		if (minimapIconList.Contains (icon)) {
			minimapIconList.Remove (icon);
		} else {
			Debug.LogWarning ("Icono no encontrado en el minimapa. Ignorando petición");
		}
	}

	void OnRenderObject ()
	{
		if (minimapInitialized && enableMinimap) {
			// Looks the camera up again on each call so the overlay follows whichever camera is
			// currently main.
			mainCamera = Camera.mainCamera;
			mainCameraTransform = mainCamera.transform;
		
			switch (anchor) {
			case MapAnchor.BottomLeft:
				// Positions are in screen pixels: x at 10% or 90% of width, y at 20% of height.
				// For a 1920x1080 screen at bottom-left this gives (191.9, 215.8). The z distances
				// past the near plane put icons nearest (0.0499), the frame next (0.05) and the
				// map behind (0.0501).
				mapMeshPosition = new Vector3 ((Screen.width - 1) * 0.1f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.0501f);
				elementsMeshPosition = new Vector3 ((Screen.width - 1) * 0.1f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.0499f);
				frameMeshPosition = new Vector3 ((Screen.width - 1) * 0.1f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.05f);
				break;

			case MapAnchor.BottomRight:
				mapMeshPosition = new Vector3 ((Screen.width - 1) * 0.9f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.0501f);
				elementsMeshPosition = new Vector3 ((Screen.width - 1) * 0.9f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.0499f);
				frameMeshPosition = new Vector3 ((Screen.width - 1) * 0.9f, (Screen.height - 1) * 0.2f, mainCamera.nearClipPlane + 0.05f);
				break;

			// Any other anchor value keeps the previous positions.
			default:
				break;
			}
		

			DrawMinimap ();
			DrawMinimapElements ();
		}
	}

	/*
	 * Draws the minimap based on a fixed zoom and depending on it, adjust the map's UVs to a small section and rotates it over a normalized plane.
	 */
	private void DrawMinimap ()
	{
		if (playerTransform == null) {
			return;
		}

		// Player offset from the map centre as a fraction of the map size. On a 200-unit-wide map,
		// a player 50 units east gives x = 0.25, so transUV.x = 0.75.
		Vector2 mapCenterUV = WorldToMinimapCoordOffset (playerTransform.position);
		float minimapHalf = minimapZoom / 2.0f;

		for (int i = 0; i < mapMaterial.passCount; i++) {
			mapMaterial.SetVector ("_TintColor", new Vector4 (1.0f, 1.0f, 1.0f, mapTransparency));
			mapMaterial.SetPass (i);

			Vector2 transUV = new Vector2 (0.5f + mapCenterUV.x, 0.5f + mapCenterUV.y);
			
			// Builds an axis-aligned square of side minimapZoom around the player, in mesh corner
			// order. With zoom 0.5 and transUV (0.75, 0.5), x spans 0.5..1.0 and y spans
			// 0.25..0.75.
			transformedUVs [0].x = transUV.x - minimapHalf;
			transformedUVs [0].y = transUV.y - minimapHalf;
			transformedUVs [1].x = transUV.x - minimapHalf;
			transformedUVs [1].y = transUV.y + minimapHalf;
			transformedUVs [2].x = transUV.x + minimapHalf;
			transformedUVs [2].y = transUV.y + minimapHalf;
			transformedUVs [3].x = transUV.x + minimapHalf;
			transformedUVs [3].y = transUV.y - minimapHalf;
			
			// The window is turned about the player's UV by the player's heading, so the map
			// rotates as the player turns.
			mapAngle = Mathf.Deg2Rad * AngleXZBetween (north, playerTransform.forward);
			
			transformedUVs [0] = GeometryHelper.RotatePoint (transUV, mapAngle, transformedUVs [0]);
			transformedUVs [1] = GeometryHelper.RotatePoint (transUV, mapAngle, transformedUVs [1]);
			transformedUVs [2] = GeometryHelper.RotatePoint (transUV, mapAngle, transformedUVs [2]);
			transformedUVs [3] = GeometryHelper.RotatePoint (transUV, mapAngle, transformedUVs [3]);
			
			Vector2 center = new Vector2 ();
			// The diagonals meet at the window centre. The half-diagonal radius is zoom/√2, about
			// 0.354 for zoom 0.5.
			GeometryHelper.LineIntersection (transformedUVs [0], transformedUVs [2], transformedUVs [1], transformedUVs [3], ref center);
			float radiusCentered = MathHelper.FastSqrt ((transformedUVs [0] - center).sqrMagnitude);
			Vector2 extraOffset = new Vector2 ();		

			// The circle around the rotated window is checked against each side of the 0..1
			// texture range, and the window is shifted in by any overhang. With centre x 0.75 and
			// radius 0.354, the right edge reaches 1.104, so x shifts by -0.104. The player then
			// sits off-centre instead of clamped texels showing.
			if ((center + Vector2.up * radiusCentered).y > 1.0f) {
				extraOffset.y += 1.0f - (center + Vector2.up * radiusCentered).y;
			}
			
			if ((center - Vector2.up * radiusCentered).y < 0.0f) {
				extraOffset.y += -(center - Vector2.up * radiusCentered).y;
			}
			
			if ((center + Vector2.right * radiusCentered).x > 1.0f) {
				extraOffset.x += 1.0f - (center + Vector2.right * radiusCentered).x;
			}
			
			if ((center - Vector2.right * radiusCentered).x < 0.0f) { 
				extraOffset.x += -(center - Vector2.right * radiusCentered).x;
			}
			
			transformedUVs [0] += extraOffset;
			transformedUVs [1] += extraOffset;
			transformedUVs [2] += extraOffset;
			transformedUVs [3] += extraOffset;
			
			minimapMesh.uv = transformedUVs;
			
			Vector3 posMinimap = mainCamera.ScreenToWorldPoint (mapMeshPosition);
			// Camera rotation times 270 degrees about X turns the XZ quad to face the camera. The
			// 0.95 scale lets the full-size frame drawn next rim the map.
			Graphics.DrawMeshNow (minimapMesh, Matrix4x4.TRS (posMinimap, mainCameraTransform.rotation * Quaternion.Euler (270.0f, 0.0f, 0.0f), meshScale * 0.95f));
		}
		
		for (int j = 0; j < mapFrameMaterial.passCount; j++) {
			mapFrameMaterial.SetVector ("_TintColor", new Vector4 (1.0f, 1.0f, 1.0f, mapTransparency));
			mapFrameMaterial.SetPass (j);
			
			Vector3 posFrame = mainCamera.ScreenToWorldPoint (frameMeshPosition);
			Graphics.DrawMeshNow (minimapFrameMesh, Matrix4x4.TRS (posFrame, mainCameraTransform.rotation * Quaternion.Euler (270.0f, 0.0f, 0.0f), meshScale));
		}
	}

	/*
	 * Draws all the minimap elements as icons. it also computes if it's on the minimap bounds or not in order to draw it properly.
	 */
	private void DrawMinimapElements ()
	{
		// Direction of the window's left edge, corner 0 to corner 1. It is the reference for the
		// angle of out-of-bounds icons.
		north2D = (transformedUVs [1] - transformedUVs [0]);
		
		for (int i = 0; i < minimapIconList.Count; i++) {
			Vector2 center = new Vector2 ();
			GeometryHelper.LineIntersection (transformedUVs [0], transformedUVs [2], transformedUVs [1], transformedUVs [3], ref center);
			
			Vector2 iconOffset = WorldToMinimapCoordOffset (minimapIconList [i].ElementTransform.position);
			Vector2 iconPosUV = new Vector2 (0.5f + iconOffset.x, 0.5f + iconOffset.y);
			
			// The out-of-bounds material is used only when the icon is outside and that material
			// exists. Otherwise the normal material is used.
			bool isIconInBounds = RectContainsPoint (transformedUVs, iconPosUV);
			Material iconMaterial;
			
			if (!isIconInBounds && minimapIconList [i].IconOutBoundsMaterial != null) {
				iconMaterial = minimapIconList [i].IconOutBoundsMaterial;
			} else {
				iconMaterial = minimapIconList [i].IconMaterial;
			}
			
			for (int j = 0; j < iconMaterial.passCount; j++) {
				iconMaterial.SetVector ("_TintColor", new Vector4 (1.0f, 1.0f, 1.0f, mapTransparency));
				iconMaterial.SetPass (j);
				
				if (isIconInBounds) {
					DrawSingleMinimapElement (minimapIconList [i], iconPosUV);
				} else if (minimapIconList [i].showIfOutBounds) {
					int max = transformedUVs.Length;
					Vector2 cP;
					cP = new Vector2 ();
					
					Vector2 intersectionP = Vector2.zero;
					Vector2 v02 = Vector2.zero;
					
					// Tests the segment from the window centre to the icon against each window
					// edge, and the last edge it crosses wins. If none is crossed, intersectionP
					// stays at zero.
					for (int k = 0; k < max; k++) {
						if (GeometryHelper.SegmentIntersection (transformedUVs [(k + 1) % max], transformedUVs [k], center, iconPosUV, ref cP)) {
							v02 = cP - center;
							intersectionP = cP;
						}
					}
					
					if (minimapIconList [i].rotateIfOutBounds) {
						DrawSingleMinimapElement (minimapIconList [i], intersectionP, GeometryHelper.Angle (north2D, v02));
					} else {
						DrawSingleMinimapElement (minimapIconList [i], intersectionP, 0.0f);
					}
				}
			}
		}
	}

	private void DrawSingleMinimapElement (MinimapIcon minimapElement, Vector2 positionInUV, float rotation = 0.0f)
	{
		if (playerTransform == null) {
			return;
		}
		
		// The offset from corner 0, divided by zoom, gives 0..1 across the window. Rotating by
		// mapAngle then undoes the window's turn. An icon at the window centre gives (0.5, 0.5),
		// so xp - 0.5 = 0 and it is drawn at the map centre.
		Vector2 dirMinimapElement = positionInUV - transformedUVs [0];
		dirMinimapElement *= 1.0f / minimapZoom;
		
		float cosD = Mathf.Cos (mapAngle);
		float sinD = Mathf.Sin (mapAngle);
		
		float xp = dirMinimapElement.x * cosD + dirMinimapElement.y * sinD;
		float yp = -dirMinimapElement.x * sinD + dirMinimapElement.y * cosD;
		
		Vector2 center = new Vector2 ();
		Vector2[] originalUVs = minimapElement.ElementOriginalUVs;
		
		// The icon is turned by rotating its UVs about their centre, not by rotating the mesh. The
		// original UVs are written back when rotation is zero, because the mesh persists between
		// frames.
		if (rotation != 0.0f) {
			GeometryHelper.LineIntersection (originalUVs [0], originalUVs [2], originalUVs [1], originalUVs [3], ref center);
			
			Vector2[] newIconUVs = new Vector2[minimapElement.ElementOriginalUVs.Length];
			
			mapAngle = Mathf.Deg2Rad * AngleXZBetween (north, playerTransform.forward);
			// Callers pass the rotation in degrees.
			rotation *= Mathf.Deg2Rad;
			
			newIconUVs [0] = GeometryHelper.RotatePoint (center, rotation, originalUVs [0]);
			newIconUVs [1] = GeometryHelper.RotatePoint (center, rotation, originalUVs [1]);
			newIconUVs [2] = GeometryHelper.RotatePoint (center, rotation, originalUVs [2]);
			newIconUVs [3] = GeometryHelper.RotatePoint (center, rotation, originalUVs [3]);
			
			minimapElement.ElementMesh.uv = newIconUVs;
		} else {
			minimapElement.ElementMesh.uv = originalUVs;
		}
		
		Vector3 posMinimapElement = mainCamera.ScreenToWorldPoint (elementsMeshPosition);
		// Moves the icon from the anchor along camera right and up. The range -0.5..0.5 spans 90%
		// of the map quad.
		posMinimapElement += (mainCameraTransform.right * (xp - 0.5f) * meshScale.x * 0.9f) + (mainCameraTransform.up * (yp - 0.5f) * meshScale.z * 0.9f);
		
		Mesh elementMesh = minimapElement.ElementMesh;
		
		Graphics.DrawMeshNow (elementMesh, Matrix4x4.TRS (posMinimapElement, mainCameraTransform.rotation * Quaternion.Euler (270.0f, 0.0f, 0.0f), minimapElement.meshScale));
	}

	private bool RectContainsPoint (Vector2[] uv, Vector2 point)
	{
		float a, b, c, d;
		int i = 0;
		bool intersectRect = true;
		
		while (i < uv.Length && intersectRect) {
			// For edge i to i+1, (a, b) is the edge direction turned 90 degrees, and d is the
			// point's signed side. With the clockwise corner order, inside points give d ≤ 0, and
			// points on an edge count as inside. Example: edge (0,0) to (0,1) with point (0.5,0.5)
			// gives a = -1 and d = -0.5.
			a = -(uv [(i + 1) % 4].y - uv [i].y);
			b = uv [(i + 1) % 4].x - uv [i].x;
			c = -(a * uv [i].x + b * uv [i].y);	
			d = a * point.x + b * point.y + c;
			
			if (d > 0) {
				intersectRect = false;
			}
			
			i++;
		}
		
		return intersectRect;
	}

	private Vector2 WorldToMinimapCoordOffset (Vector3 worldPosition)
	{
		// Ignores height. A point on the box boundary maps to ±0.5.
		Vector3 destOffset = worldPosition - mapCenter;
		
		float xCoord = destOffset.x / mapSize.x;
		float yCoord = destOffset.z / mapSize.z;
		
		return new Vector2 (xCoord, yCoord);
	}

	private float AngleXZBetween (Vector3 vector1, Vector3 vector2)
	{
		vector1.y = 0;
		vector2.y = 0;
		
		// Vector3.Angle is unsigned, 0..180. A positive cross product Y lifts the result into
		// 180..360. With north (0,0,1), east (1,0,0) gives 90 and then 270, while west stays 90.
		float angle = Vector3.Angle (vector1, vector2);
		
		if (Vector3.Cross (vector1, vector2).y > 0) {
			angle = 360 - angle;
		}
		
		return angle;
	}

    /// <summary>
    /// Selects the bottom screen corner where OnRenderObject places the minimap.
    /// </summary>
    public enum MapAnchor
	{
		BottomRight,
		BottomLeft
	}
}
