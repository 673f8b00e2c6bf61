/*
 * Tracks both mouse buttons each frame. Update first casts a one-unit ray from the UI camera and
 * skips the frame on a hit. Otherwise it casts from the world camera, keeps the hit with the
 * smallest z, and advances a per-button state machine (NONE, BEGIN, STAY, DRAG, END, DRAG_END)
 * while recording begin, end and delta points in world space. Properties divide these by the UI
 * root's x scale to give UI-root units. EditorCameraControl is separate from Update and pans or
 * zooms the camera.
 */
using UnityEngine;

public class InputController : SceneSingleton<InputController>
{
	public UIRoot uiRoot;
	public Camera  camera;
	public UICamera uiCamera;
	public Camera uiCameraCameraComponent;

	/// <summary>
	/// Stays at its old value on frames skipped over UI, because Update returns before the world
	/// cast.
	/// </summary>
	public int rayHitCount;

	//-----InputState Area
	public EInputState postLeftState;

	/// <summary>
	/// The post field above holds the state before the last ChangeState call, which is not always
	/// last frame's state: one Update can call ChangeState twice, as NONE then BEGIN on a press.
	/// </summary>
	public EInputState leftState;

	/// <summary>
	/// Same pair for the right button (mouse button 1).
	/// </summary>
	public EInputState postRightState;

	public EInputState rightState;


	//----Position Area
	public Vector3 currentHitPoint;

	/// <summary>
	/// World point under the cursor on the press frame; it also seeds leftPostPoint.
	/// </summary>
	public Vector3 leftBeginPoint;

	public Vector3 leftEndPoint;

	/// <summary>
	/// Reference point for deltas: the begin point until a drag starts, then the previous frame's
	/// point.
	/// </summary>
	public Vector3 leftPostPoint;

	/// <summary>
	/// Not updated on the press frame, so it keeps its last value until the button is held.
	/// </summary>
	private Vector3 leftDeltaPoint;

	/// <summary>
	/// Example: a world delta of 0.01 with a root x scale of 0.0025 gives 4 root-local units.
	/// </summary>
	public Vector3 LeftDeltaPoint { get { return leftDeltaPoint / uiRoot.transform.localScale.x; } }

	public Vector3 LeftDeltaPointInUIRoot { get { return leftDeltaPoint * uiRoot.activeHeight / 20f; } }

	/// <summary>
	/// Uses the release point, not the current cursor point.
	/// </summary>
	public Vector3 LocalLeftHitPoint { get { return leftEndPoint / uiRoot.transform.localScale.x; } }

	public Vector3 rightBeginPoint;

	public Vector3 rightEndPoint;
	
	public Vector3 rightPostPoint;
	
	private Vector3 rightDeltaPoint;
	
	private GameObject leftHitGameObject;

	public GameObject LeftHitObject { 
		get
		{
			return leftHitGameObject;
		}
	}
	
	/// <summary>
	/// Cleared only when the world ray hits nothing; an idle right button over a hit keeps the
	/// previous object.
	/// </summary>
	private GameObject rightHitGameObject;
	
	public GameObject RightHitObject
	{ 
		get
		{
			return rightHitGameObject;
		}
	}
	
	/// <summary>
	/// Reset to null on every frame that is not skipped, so it is null when the world ray hits
	/// nothing.
	/// </summary>
	private GameObject currentHitGameObject;
	
	public GameObject CurrentHitObject 
	{ 
		get
		{
			return currentHitGameObject;
		}
	}
	
	//----Cached Area
	private RaycastHit currentHit = new RaycastHit();
	/// <summary>
	/// Raw RaycastAll result of the last frame that was not skipped; Unity gives no order, hence
	/// GetCloseRaycastHit.
	/// </summary>
	public RaycastHit[] hits;

	public Vector3 CurrentHitPoint
	{
		get
		{
			return currentHitPoint / uiRoot.transform.localScale.x;
		}
	}

	/// <summary>
	/// Update needs this cached Camera, so uiCamera must be assigned before Awake.
	/// </summary>
	void Awake()
	{
		uiCameraCameraComponent = uiCamera.GetComponent<Camera>();
	}

	void Update()
	{
		// A hit within one unit of the UI camera means the cursor is over UI, so the frame is
		// skipped and every state keeps last frame's value, but for the ends (SkipFrame).
		Ray uiRay = uiCameraCameraComponent.ScreenPointToRay(Input.mousePosition);
		RaycastHit uiHit = new RaycastHit();
		if(Physics.Raycast(uiRay, out uiHit, 1))
		{
			SkipFrame();
			return;
		}

		Ray mRay = camera.ScreenPointToRay(Input.mousePosition);
		// 256 is the maximum ray distance, not a layer mask.
		hits = Physics.RaycastAll(mRay, 256);
		rayHitCount = hits.Length;
		currentHitGameObject = null;
		if(hits.Length > 0)
		{
			RaycastHit mRaycastHit = GetCloseRaycastHit (hits);
			// A UI-layer hit in front also skips the frame, leaving states unchanged but for the ends.
			if(mRaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
			{
				SkipFrame();
				return;
			}
			currentHitPoint = mRaycastHit.point;
			currentHit = mRaycastHit;
			if(currentHit.collider != null)
				currentHitGameObject = currentHit.collider.gameObject;


			// END and DRAG_END last one frame: the next frame that is not skipped turns them into
			// NONE before reading the button.
			if(leftState == EInputState.END || leftState == EInputState.DRAG_END || leftState == EInputState.NONE)
				ChangeState(ref postLeftState, ref leftState, EInputState.NONE);
			// Down is checked first, so a frame reporting both Down and Up is treated as a press.
			if(Input.GetMouseButtonDown(0))
			{
				ChangeState(ref postLeftState, ref leftState, EInputState.BEGIN);
				leftBeginPoint = mRaycastHit.point;
				leftPostPoint = leftBeginPoint;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				// A release from BEGIN or STAY is a click (END), and from DRAG it is DRAG_END. A
				// press that began over UI stays NONE, but the end point is still stored.
				if(leftState == EInputState.BEGIN || leftState == EInputState.STAY)
					ChangeState(ref postLeftState, ref leftState, EInputState.END);
				else if(leftState == EInputState.DRAG)
					ChangeState(ref postLeftState, ref leftState, EInputState.DRAG_END);
				
				leftEndPoint = mRaycastHit.point;
			}
			else if(Input.GetMouseButton(0))
			{
				Vector3 _hitPoint = mRaycastHit.point;

				// Example: press at (0,0,0), cursor at (0.01,0.01,0) gives magnitude ≈0.014, so
				// STAY. At (0.03,0,0) it is 0.03 > 0.02, so DRAG. On that frame the delta is the
				// full move from the begin point.
				if(leftState == EInputState.BEGIN || leftState == EInputState.STAY)
				{
					leftDeltaPoint = _hitPoint - leftPostPoint;
					if(leftDeltaPoint.magnitude > 0.02f)
					{
						ChangeState(ref postLeftState, ref leftState, EInputState.DRAG);
						leftPostPoint = _hitPoint;
					}
					else
					{
						ChangeState(ref postLeftState, ref leftState, EInputState.STAY);
						leftDeltaPoint = Vector3.zero;
						leftPostPoint = leftBeginPoint;
					}
				}
				else if(leftState == EInputState.DRAG)
				{
					// Once dragging, the state stays DRAG until release even if the cursor stops,
					// and the delta is the per-frame move.
					leftDeltaPoint = _hitPoint - leftPostPoint;
					ChangeState(ref postLeftState, ref leftState, EInputState.DRAG);
					leftPostPoint = _hitPoint;
				}

			}

			// Mirrors the left-button logic for button 1.
			if(rightState == EInputState.END || rightState == EInputState.DRAG_END || rightState == EInputState.NONE)
				ChangeState(ref postRightState, ref rightState, EInputState.NONE);
			
			if(Input.GetMouseButtonDown(1))
			{
				ChangeState(ref postRightState, ref rightState, EInputState.BEGIN);
				rightBeginPoint = mRaycastHit.point;
				rightPostPoint = rightBeginPoint;
			}
			else if(Input.GetMouseButtonUp(1))
			{
				if(rightState == EInputState.BEGIN || rightState == EInputState.STAY)
					ChangeState(ref postRightState, ref rightState, EInputState.END);
				else if(rightState == EInputState.DRAG)
					ChangeState(ref postRightState, ref rightState, EInputState.DRAG_END);
				
				rightEndPoint = mRaycastHit.point;
			}
			else if(Input.GetMouseButton(1))
			{
				Vector3 _hitPoint = mRaycastHit.point;
				
				if(rightState == EInputState.BEGIN || rightState == EInputState.STAY)
				{
					rightDeltaPoint = _hitPoint - rightPostPoint;
					if(rightDeltaPoint.magnitude > 0.02f)
					{
						ChangeState(ref postRightState, ref rightState, EInputState.DRAG);
						rightPostPoint = _hitPoint;
					}
					else
					{
						ChangeState(ref postRightState, ref rightState, EInputState.STAY);
						rightDeltaPoint = Vector3.zero;
						rightPostPoint = rightBeginPoint;
					}
				}
				else if(rightState == EInputState.DRAG)
				{
					rightDeltaPoint = _hitPoint - rightPostPoint;
					ChangeState(ref postRightState, ref rightState, EInputState.DRAG);
					rightPostPoint = _hitPoint;
				}

			}


			// Runs after the transitions, so on a release frame END or DRAG_END survive, because
			// Up still counts here.
			if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)||Input.GetMouseButtonUp(0))
				leftHitGameObject = currentHitGameObject;
			else
			{
				leftHitGameObject = null;
				ChangeState(ref postLeftState, ref leftState, EInputState.NONE);
			}

			if(Input.GetMouseButtonDown(1) || Input.GetMouseButton(1)|| Input.GetMouseButtonUp(1))
				rightHitGameObject = currentHitGameObject;
			else
			{
				ChangeState(ref postRightState, ref rightState, EInputState.NONE);
			}
		}
		else
		{
			// With no world hit, a press in progress drops straight to NONE without END or
			// DRAG_END.
			ChangeState(ref postLeftState, ref leftState, EInputState.NONE);
			ChangeState(ref postRightState, ref rightState, EInputState.NONE);
			rightHitGameObject = null;
			leftHitGameObject = null;
		}
	}

	public void EditorCameraControl()
	{
		if(Input.GetKeyUp(KeyCode.Equals))
		{
			// Each key release zooms by 0.5, with a floor of 0.5. The minus key below has no upper
			// bound.
			camera.orthographicSize -= 0.5f;
			if(camera.orthographicSize < 0.5f)
				camera.orthographicSize = 0.5f;
		}
		
		if(Input.GetKeyUp(KeyCode.Minus))
		{
			camera.orthographicSize += 0.5f;
		}

		// Read from the button itself: leftState moves only over a hit, which is never empty space.
		if(Input.GetMouseButtonDown(0))
		{
			mPosition = Input.mousePosition;

		}
		else if(Input.GetMouseButton(0))
		{
			// Reversed screen motion times the orthographic size. Example: moving 10 px right at
			// size 2 shifts the camera by -20 in x.
			Vector3 _ds = mPosition - Input.mousePosition;
			// Pans only when nothing was hit under the left button.
			if(LeftHitObject == null)
				camera.transform.localPosition += _ds * camera.orthographicSize;
			// Reset every frame so each step moves by that frame's motion only.
			mPosition = Input.mousePosition;
		}
	}

	Vector3 mPosition;

	/// <summary>
	/// Needs a non-empty array (Update checks this). Ties keep the earlier hit.
	/// </summary>
	private RaycastHit GetCloseRaycastHit(RaycastHit[] hits)
	{
		RaycastHit hit = hits[0];
		for(int i = 1; i < hits.Length; i++)
		{
			if(hit.point.z > hits[i].point.z)
			{
				hit = hits[i];
			}
		}

		return hit;
	}

	/// <summary>
	/// On a frame skipped over UI, END and DRAG_END still last one frame, and a release still
	/// ends the press (its end point stays the last one over the world).
	/// </summary>
	private void SkipFrame()
	{
		SkipState(ref postLeftState, ref leftState, 0);
		SkipState(ref postRightState, ref rightState, 1);
	}

	/// <summary>
	/// A press over UI is ignored, so a press starting there never reaches BEGIN.
	/// </summary>
	private void SkipState(ref EInputState postState, ref EInputState state, int button)
	{
		if(state == EInputState.END || state == EInputState.DRAG_END)
			ChangeState(ref postState, ref state, EInputState.NONE);
		else if(Input.GetMouseButtonUp(button) && (state == EInputState.BEGIN || state == EInputState.STAY))
			ChangeState(ref postState, ref state, EInputState.END);
		else if(Input.GetMouseButtonUp(button) && state == EInputState.DRAG)
			ChangeState(ref postState, ref state, EInputState.DRAG_END);
	}

	/// <summary>
	/// Always shifts, even to the same state, so repeating NONE makes both fields NONE.
	/// </summary>
	private void ChangeState(ref EInputState postState, ref EInputState state, EInputState _state)
	{
		postState 	= state;
		state 		= _state;
	}

	/// <summary>
	/// Reads the left button directly, whether or not the cursor is over UI or hits anything.
	/// </summary>
	public static bool GetTouch()
	{
		return Input.GetMouseButton(0);
	}


}
