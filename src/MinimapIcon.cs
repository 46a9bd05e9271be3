/*
 * Marks a scene object for drawing on the minimap and holds what Minimap needs to draw it:
 * materials built from the icon textures, a mesh with its original UVs, and a scale taken from the
 * texture size. It joins or leaves Minimap's list by invoking AddMinimapIcon or RemoveMinimapIcon
 * with itself at Start, when MinimapInitialized arrives, and when IconEnabled is set.
 */
using UnityEngine;
using System;

[AddComponentMenu ("Freedom/Components/Minimap icon")]

public class MinimapIcon : BaseBehaviour
{
	public Texture icon;

	public Texture outBoundsIcon;

	public bool showIfOutBounds;

	public bool rotateIfOutBounds;

	private bool iconEnabled;

	/// <summary>
	/// Texture pixels divided by 6000, so a 64x64 icon gives about 0.0107. Minimap uses it as the
	/// icon's draw scale.
	/// </summary>
	[HideInInspector]
	public
	Vector3 meshScale = Vector3.one;

	public bool showOnStartup = true;


	public Transform ElementTransform { get; private set; }

	public Material IconMaterial { get; private set; }

	public Material IconOutBoundsMaterial { get; private set; }

	/// <summary>
	/// Minimap assigns this on the first add and reuses it afterwards.
	/// </summary>
	public Mesh ElementMesh { get; set; }

	public Vector2[] ElementOriginalUVs { get; set; }

	public bool IconEnabled {
		get { return iconEnabled; }
		// The scale is recomputed before announcing. Setting true twice sends two adds, and
		// Minimap ignores the second with a warning.
		set { 
			iconEnabled = value;

			if (iconEnabled) {
				if (IconMaterial != null && IconMaterial.mainTexture != null) {
					meshScale.x = Convert.ToSingle (IconMaterial.mainTexture.width) / 6000;
					meshScale.z = Convert.ToSingle (IconMaterial.mainTexture.height) / 6000;
				}

				Notifications<MinimapIcon>.Invoke ("AddMinimapIcon", this);
			} else {
				Notifications<MinimapIcon>.Invoke ("RemoveMinimapIcon", this);
			}
		}
	}






    /*
	 * Called once at instantiation of the object.
	 */
	protected override void Setup ()
	{
		IconMaterial = new Material (Shader.Find ("Freedom/Minimap/Minimap"));

		if (icon != null) {
			IconMaterial.mainTexture = icon;
			meshScale.x = Convert.ToSingle (icon.width) / 6000;
			meshScale.z = Convert.ToSingle (icon.height) / 6000;
		}
		
		IconOutBoundsMaterial = new Material (Shader.Find ("Freedom/Minimap/Minimap"));

		if (outBoundsIcon != null) {
			IconOutBoundsMaterial.mainTexture = outBoundsIcon;
		}
		
		ElementTransform = transform;

		Notifications.AddListener ("MinimapInitialized", MinimapInitialized);
	}

    /*
	 * Called once before the first run of Update.
	 */
	protected override void Start ()
	{
		base.Start ();

		if (showOnStartup) {
			// Sets the field rather than the property, so the scale from Setup is kept.
			iconEnabled = true;
			Notifications<MinimapIcon>.Invoke ("AddMinimapIcon", this);
		} else {
			iconEnabled = false;
		}
	}

	void OnDestroy ()
	{
		Destroy (IconMaterial);
		Destroy (IconOutBoundsMaterial);

		Notifications.RemoveListener ("MinimapInitialized", MinimapInitialized);
	}

	private void MinimapInitialized ()
	{
		// Re-announces when the minimap becomes ready. This follows showOnStartup, not the current
		// iconEnabled.
		if (showOnStartup) {
			iconEnabled = true;
			Notifications<MinimapIcon>.Invoke ("AddMinimapIcon", this);
		} else {
			iconEnabled = false;
		}
	}
}
