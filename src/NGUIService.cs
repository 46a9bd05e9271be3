using UnityEngine;

/// <summary>
/// Builds the NGUI root, camera and anchors, and places forms under them at a z depth chosen by
/// FormDepth.
/// </summary>
public class NGUIService : GameService
{
	/// <summary>
	/// Order matters: later members map to more negative z, drawn nearer the UI camera.
	/// </summary>
	public enum FormDepth {
		Background,
		Level0,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		PreModal,
		Modal,
	}
	
	private GameObject	NGUIMainRoot;
	
	private UIPanel		mainPanel;
	private Camera 		mainCamera;
	
	private GameObject	leftAnchorGameObject;
	private GameObject	topAnchorGameObject;
	private UIGrid		topAnchorGrid;
	private GameObject	rightAnchorGameObject;
	private GameObject	bottomAnchorGameObject;
	private GameObject	centerAnchorGameObject;
	
	private Localization 	loc;

	private bool bLockEvents;
	private string lockerControlName = string.Empty;

	public NGUIService()
	{
	}

	#region GameService methods
	public override void Initialize (params object[] parameters)
	{
		Debug.Log("NGUIService::Initialize()");
		
		base.Initialize();

		// These numbers are fixed; CreateMainUI takes the layer from the name "NGUI" instead.
		NGUILayer = 8;
		NGUIHideLayer = 9;
	}
	
	public override void DeInitialize()
	{
		base.DeInitialize();

		DeleteUI();
	}
	#endregion

	#region Service Logic
	/// <summary>
	/// Create NGUI form.
	/// </summary>
	/// <returns>
	/// The form.
	/// </returns>
	/// <param name='prefab'>
	/// <para>FileName of Prefab</para>
	/// </param>
	/// <param name='side'>
	/// <para>UIAnchor.Side.BottomLeft</para>
	/// <para>UIAnchor.Side.Bottom</para>
	/// <para>UIAnchor.Side.BottomRight</para>
	/// <para>UIAnchor.Side.Left</para>
	/// <para>UIAnchor.Side.Center</para>
	/// <para>UIAnchor.Side.Right</para>
	/// <para>UIAnchor.Side.TopLeft</para>
	/// <para>UIAnchor.Side.Top</para>
	/// <para>UIAnchor.Side.TopRight</para>
	/// </param>
	/// <param name='depth'>
	/// Creation depth in hierarchy.
	/// </param>
	public GameObject CreateForm(string prefab, UIAnchor.Side side, FormDepth depth, GUIActivity activity = null)
	{
		// Update path prefix
		prefab = "Prefabs/NGUI/Forms/" + prefab;

		GameObject form = null;
		GameObject prefabGO = (GameObject)Resources.Load(prefab);
		Transform trasformTemp = prefabGO.transform;
		float x = trasformTemp.localPosition.x;
		float y = trasformTemp.localPosition.y;
		// Only Bottom, Top, Left, Right and Center are handled; any other side leaves form null
		// and the next line throws.
		switch (side) {
		case UIAnchor.Side.Bottom:	
			form = NGUITools.AddChild(bottomAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Top:	
			form = NGUITools.AddChild(topAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Left:	
			form = NGUITools.AddChild(leftAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Right:	
			form = NGUITools.AddChild(rightAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Center:	
			form = NGUITools.AddChild(centerAnchorGameObject, prefabGO);		
			break;
		}
				
		Transform transform = form.transform;
		// Keeps the prefab's x and y but replaces z with the depth value, e.g. Modal puts the form
		// at z = -7.
		transform.localPosition = new Vector3(x, y, GetFormDepthValue(depth));
		
		// The form prefab must carry a FormScript, or this throws.
		FormScript script = form.GetComponent<FormScript>();
		script.Activity = activity;

		return form;
	}

	public GameObject CreateToolTip(string prefab, UIAnchor.Side side, FormDepth depth, GUIActivity activity)
	{
		// Update path prefix
		prefab = "Prefabs/NGUI/Forms/ToolTips/" + prefab;
		
		GameObject form = null;
		GameObject prefabGO = (GameObject)Resources.Load(prefab);
		Transform trasformTemp = prefabGO.transform;
		float x = trasformTemp.localPosition.x;
		float y = trasformTemp.localPosition.y;
		switch (side) {
		case UIAnchor.Side.Bottom:	
			form = NGUITools.AddChild(bottomAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Top:	
			form = NGUITools.AddChild(topAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Left:	
			form = NGUITools.AddChild(leftAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Right:	
			form = NGUITools.AddChild(rightAnchorGameObject, prefabGO);		
			break;
		case UIAnchor.Side.Center:	
			form = NGUITools.AddChild(centerAnchorGameObject, prefabGO);		
			break;
		}
		
		Transform transform = form.transform;
		transform.localPosition = new Vector3(x, y, GetFormDepthValue(depth));
		
		// Tooltip prefabs must carry a ToolTip component.
		ToolTip script = form.GetComponent<ToolTip>();
		script.Activity = activity;
		
		return form;
	}

	/// <summary>
	/// Delete the specified widget.
	/// </summary>
	/// <param name='widget'>
	/// Form Root game object.
	/// </param>
	public void DeleteForm(GameObject widget)
	{
		Destroy (widget);
	}
	
	/// <summary>
	/// Updates the height.
	/// </summary>
	/// <param name='h'>
	/// <para>480px -> standar iPhone</para>
	/// <para>720px -> Tablets and iPhone 4</para>
	/// <para>768px -> iPhone 5</para>
	/// </param>
	public void UpdateHeight(int h)
	{
		// Update manual resolucion
		NGUIMainRoot.GetComponent<UIRoot>().manualHeight = h;
	}
	
	/// <summary>
	/// Finds the child in parentNode of type Transform.
	/// </summary>
	/// <returns>
	/// Trasform child. Return null if not exist.
	/// </returns>
	/// <param name='parentNode'>
	/// Parent node.
	/// </param>
	/// <param name='childName'>
	/// Child name.
	/// </param>
	public Transform FindChild(Transform parentNode, string childName)
	{
		// Depth-first search that also matches the starting node itself; returns the first match
		// in child order.
		if(parentNode.name == childName)
		{
			return parentNode;
		}
		
		int count = parentNode.childCount;
		Transform child;
		for (int i = 0; i < count; i++) {
			child = parentNode.GetChild(i);
			Transform result = this.FindChild(child, childName);
			if(result != null)
			{
				return result;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the parent in hierarchy.
	/// </summary>
	/// <returns>
	/// Parent of type Transform. Return NULL if do not exist.
	/// </returns>
	/// <param name='t'>
	/// Transform of the child.
	/// </param>
	/// <param name='parentName'>
	/// Parent name.
	/// </param>
	public Transform FindParentInHierarchy(Transform t, string parentName)
	{
		// Also matches the starting transform; returns null when no ancestor has that name.
		if(t.name == parentName)
		{
			return t;
		}
		
		Transform result = t.parent;
		while(result != null && result.name != parentName)
		{
			result = result.parent;
			if(result == null)
			{
				break;
			}
		}
		
		return result;
	}

	#endregion

	#region get/set methods

	// NGUI Service :
	public UIPanel GetPanel	{ get { return mainPanel; } }
	public Camera GetMainCamera { get { return mainCamera; } }
	
	/// <summary>
	/// Gets the current language.
	/// </summary>
	/// <returns>
	/// The current languaje.
	/// </returns>
	public string GetCurrentLanguaje()
	{
		return loc.currentLanguage;
	}

	#endregion
	
	public int	NGUILayer { get; private set; }
	public int	NGUIHideLayer { get; private set; }

	/// <summary>
	/// One control at a time owns input. The owner asking again gets true only with fewer than two
	/// touches; any other control gets false while the lock is held.
	/// </summary>
	public bool Lock(string controlName)
	{
		bool bRes = false;
		if (!bLockEvents)
		{
			lockerControlName = controlName;
			bLockEvents = true;
			bRes = true;
		}
		else
		{
			if (controlName == lockerControlName)
			{
				if ((Input.touchCount >= 0) && (Input.touchCount < 2))
				{
					bRes = true;
				}
				else
				{
					bRes = false;
				}
			}
		}

		return bRes;
	}

	/// <summary>
	/// Only the owner can release a held lock; unlocking when nothing is locked always succeeds.
	/// </summary>
	public bool UnLock(string controlName)
	{
		bool bRes = false;
		if (bLockEvents)
		{
			if (controlName == lockerControlName)
			{
				Debug.Log("UNLOCK: " + controlName);
				bLockEvents = false;
				lockerControlName = string.Empty;
				bRes = true;
			}
			else
			{
				bRes = false;
			}
		}
		else
		{
			Debug.Log("UNLOCK: " + controlName);
			bRes = true;
		}

		return bRes;
	}
	
	/// <summary>
	/// Releases the lock regardless of owner.
	/// </summary>
	public void ForceUnLock()
	{
		bLockEvents = false;
		lockerControlName = string.Empty;
	}

	public void EnableAudioListener(bool bEnable)
	{
		mainCamera.GetComponent<AudioListener>().enabled = bEnable;
	}

	public void CreateMainUI(bool bDontDestroyOnLoad = false)
	{
		// Init NGUI :
		GameObject go = (GameObject)Resources.Load("Prefabs/NGUI/Localization/Localization");
		loc = go.GetComponent<Localization>();
		
		NGUIMainRoot = new GameObject("Main UI Root (2D)");
		NGUIMainRoot.AddComponent<UIRoot>();

		// do not destroy scene
		if (bDontDestroyOnLoad)
			DontDestroyOnLoad(NGUIMainRoot);
		
		// move uiroot object to NGUI layer
		NGUIMainRoot.layer = LayerMask.NameToLayer("NGUI");
		
		UIRoot uiRootObject = NGUIMainRoot.GetComponent<UIRoot>();
		uiRootObject.automatic = false;
		// Automatic scaling is off, so the UI is laid out for a fixed 768 pixel height until
		// UpdateHeight changes it.
		uiRootObject.manualHeight = 768;
		
		// RootPanel culling mask
		int layerMask = 1 << NGUIMainRoot.layer;
		
		float cameraDepth = -1.0f;
		
		// NGUI camera :
		Camera rootCamera = NGUITools.AddChild<Camera>(NGUIMainRoot);

		// Depth 0 with depth-only clearing draws the UI over whatever the scene cameras rendered.
		rootCamera.depth = cameraDepth + 1;
		rootCamera.backgroundColor = Color.grey;
		rootCamera.cullingMask = layerMask;
		rootCamera.orthographicSize = 1;
		rootCamera.orthographic = true;
		// The clip range -2 to 2 must cover form z values: Background sits at 1 and Modal at -7,
		// so the deeper levels fall outside it unless scaling moves them.
		rootCamera.nearClipPlane = -2.0f;
		rootCamera.farClipPlane = 2.0f;
		rootCamera.clearFlags = CameraClearFlags.Depth; // do not clear color information
		
		rootCamera.gameObject.AddComponent(typeof(UICamera));
		rootCamera.gameObject.AddComponent(typeof(AudioListener));
		
		UIAnchor topLeftAnchor;
		topLeftAnchor = NGUITools.AddChild<UIAnchor>(rootCamera.gameObject);
		topLeftAnchor.side = UIAnchor.Side.TopLeft;
		topLeftAnchor.uiCamera = rootCamera;
		
		mainCamera = rootCamera;
		
		// UI main panel component
		mainPanel = NGUITools.AddChild<UIPanel>(topLeftAnchor.gameObject);
		
		UIAnchor anchorCenter;
		anchorCenter = NGUITools.AddChild<UIAnchor>(mainPanel.gameObject);
		anchorCenter.side = UIAnchor.Side.Center;
		anchorCenter.uiCamera = rootCamera;
		centerAnchorGameObject  = anchorCenter.gameObject;
		centerAnchorGameObject.name = "AnchorCenter";
		
		UIAnchor anchorRight;
		anchorRight = NGUITools.AddChild<UIAnchor>(mainPanel.gameObject);
		anchorRight.side = UIAnchor.Side.Right;
		anchorRight.uiCamera = rootCamera;
		rightAnchorGameObject  = anchorRight.gameObject;
        rightAnchorGameObject.name = "AnchorRight";
		
		UIAnchor anchorLeft;
		anchorLeft = NGUITools.AddChild<UIAnchor>(mainPanel.gameObject);
		anchorLeft.side = UIAnchor.Side.Left;
		anchorLeft.uiCamera = rootCamera;
		leftAnchorGameObject = anchorLeft.gameObject;
        leftAnchorGameObject.name = "AnchorLeft";

		UIAnchor anchorTop;
		anchorTop = NGUITools.AddChild<UIAnchor>(mainPanel.gameObject);
		anchorTop.side = UIAnchor.Side.Top;
		anchorTop.uiCamera = rootCamera;
		topAnchorGameObject = anchorTop.gameObject;
		topAnchorGameObject.name = "AnchorTop";

		UIAnchor anchorBottom;
		anchorBottom = NGUITools.AddChild<UIAnchor>(mainPanel.gameObject);
		anchorBottom.side = UIAnchor.Side.Bottom;
		anchorBottom.uiCamera = rootCamera;
		bottomAnchorGameObject = anchorBottom.gameObject;
		bottomAnchorGameObject.name = "AnchorBottom";
	}

	#region Others methods
	
	/// <summary>
	/// Gets the form layer.
	/// </summary>
	/// <returns>
	/// The form depth.
	/// </returns>
	/// <param name='depth'>
	/// Depth.
	/// </param>
	private float GetFormDepthValue(FormDepth depth)
	{
		// Each step down the enum moves the form one unit toward the camera: Background 1, Level0
		// 0, through Modal -7.
		float returnValue = 0.0f;
		switch(depth){
			case FormDepth.Background:
				returnValue = 1.0f;
				break;
			case FormDepth.Level0:
				returnValue = 0.0f;
				break;
			case FormDepth.Level1:
				returnValue = -1.0f;
				break;
			case FormDepth.Level2:
				returnValue = -2.0f;
				break;
			case FormDepth.Level3:
				returnValue = -3.0f;
				break;
			case FormDepth.Level4:
				returnValue = -4.0f;
				break;
			case FormDepth.Level5:
				returnValue = -5.0f;
				break;
			case FormDepth.PreModal:
				returnValue = -6.0f;
				break;
			case FormDepth.Modal:
				returnValue = -7.0f;
				break;		
			default:
				returnValue = 0.0f;
				break;
		}
		return returnValue;
	}
	
	private void DeleteUI()
	{
		if(NGUIMainRoot != null)
		{
			Destroy(NGUIMainRoot);
		}
	}
	
	#endregion
}
