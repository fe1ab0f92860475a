/*
 * Keeps the camera trailing a target. Initialize puts the anchor cameraPosBase on the target and
 * moves the camera to the anchor's first child. On each physics step while active, FixedUpdate
 * moves the anchor back onto the target, copies the camera's pitch onto it and eases the camera
 * toward that child's world position. Update sets the active flag from Global.currentMode, so the
 * camera stops moving in unit select, pause, win and lose modes. Awake registers the static
 * instance.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{	
	private Transform cameraTransform, newCameraPosition;
	private Transform target;							//Target the camera follows

	public Transform cameraPosBase;
	public float smoothing = 5.0f;

	private bool CameraActive = true;

	public bool HasDragged {
		get;
		set;
	}
	public Transform Target {
		set{target = value;}
	}

	public static CameraFollow instance;
	
	void Awake()
	{
		instance = this;
		
		cameraTransform = new GameObject("CameraT").transform;
		newCameraPosition = new GameObject("Target Position").transform;

		cameraTransform.transform.parent = transform;
		newCameraPosition.transform.parent = cameraTransform.transform;

		// Forces a 1280x720 fullscreen resolution as soon as the camera object loads.
		Screen.SetResolution(1280, 720, true);
	}

	public void Initialize(Transform target)
	{

		if(target == null)
			return;

		//Initialize the target.
		this.target = target;
		
		//Position camera behind player
		cameraPosBase.position = target.position;
		// cameraPosBase needs at least one child, since child 0 is the point the camera sits at.
		transform.position = cameraPosBase.GetChild(0).position;
	}

	public void ResetOffset()
	{
		// Needs a target already set through Initialize or the Target setter.
		cameraPosBase.position = target.position;
	}

	void Update()
	{
		if(Global.currentMode == GameMode.UnitSelect ||
		   Global.currentMode == GameMode.Pause ||
		   Global.currentMode == GameMode.Win ||
		   Global.currentMode == GameMode.Lose) {
			CameraActive = false;
		} else {
			CameraActive = true;
		}
	}

	void FixedUpdate()
	{
		if(!CameraActive)
			return;

		//Make sure there is a target.
		if(target != null)
		{
			UIManager.instance.updateUI();
			//Set position behind player.
			cameraPosBase.position = target.position;
			float temp_localEulerAngles_x = transform.localEulerAngles.x ;
			// Only the camera's pitch is copied, and the anchor's local yaw and roll are zeroed,
			// so the offset child tilts with the camera.
			cameraPosBase.localEulerAngles = new Vector3(temp_localEulerAngles_x, 0.0f, 0.0f) ;
		
			Transform offsetChild = cameraPosBase.transform.GetChild(0) ;
			Vector3 old = offsetChild.localPosition;
		
			offsetChild.localPosition = old ;

			//Set position to new a position
			Vector3 targetPosition = offsetChild.position;

			// Lerp clamps t to 1. With smoothing 5 and a 0.02 step, t is 0.1, so the camera covers
			// 10% of the remaining gap each step.
			transform.position = Vector3.Lerp(transform.position, targetPosition, smoothing * Time.deltaTime);
		
			Vector3 temp_localPos = this.transform.localPosition ;
			this.transform.localPosition = temp_localPos ;


		}
	}
	
	void LateUpdate()
	{
		if(!CameraActive)
			return;
	}
}
