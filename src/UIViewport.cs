using UnityEngine;

/// <summary>
/// Attaching this script to a camera will allow you to specify another camera to sync up to. The idea is that this script -- when attached to a UI camera -- will sync up its viewport rectangle to a region of interest on the screen. You can then specify your main camera as the "Source Camera", while the region of interest should be represented by the 3D world object to which "topLeft" and "bottomRight" transforms are attached. Note that the UI Camera in this case is responsible for the non-scaled UI, and is NOT NECESSARILY the same camera as the one that's rendering your 3D scene.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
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
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points are divided by the screen size to get a 0..1 viewport rect. The origin
			// is bottom-left, so the rect starts at br.y and its height is tl.y - br.y. For
			// example, on 800x600 with tl (100,500) and br (300,200) the rect is (0.125, 0.333,
			// 0.25, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Orthographic size scales with the height fraction, so a full-height region gives
			// fullSize.
			float size = fullSize * rect.height;

			// Values are assigned only when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
