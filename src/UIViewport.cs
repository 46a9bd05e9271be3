/*
 * Each frame after other updates, fits this camera's viewport to the screen rectangle between two
 * world transforms as seen by a source camera.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
        
        if (sourceCamera == null)
        {
            sourceCamera = UnityEngine.Camera.main;
        }
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl	= sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br	= sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen positions are divided by screen size to get normalized viewport values. The
			// rectangle starts at bottomRight's y because screen y grows upward.
			Rect rect	= new Rect( tl.x / Screen.width,  br.y / Screen.height,
									(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height );

			// Orthographic size follows the rectangle's height, so with fullSize 1, half the
			// screen height gives 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}

			if (mCam.orthographicSize != size)
			{
				mCam.orthographicSize = size;
			}
		}
	}
}
