using System.Collections.Generic;

using UnityEngine;

public class GameCamera : MonoBehaviour
{
	// cameraWidth and cameraHeight represent the full width and height of the camera's view.
	// cameraHalfWidth and cameraHalfHeight represent half of the width and height of the
	//  camera's view. They are shortcuts that are used for getting the amount of room on
	//  either side of the player.
	// This camera assumes that the focus is on the player all the time so appropriate
	//  constraints must be put into place to prevent the player from going off the screen.
	//  In a platformer, the player can't go off the side of the screen but they have more
	//  vertical control.
	// The most feasible way of accomplishing this is discovering the width of the camera so
	//  that we can know when the player is up against the border of the screen.
	
	float cameraWidth;
	float cameraHeight;
	
	float cameraHalfWidth;
	float cameraHalfHeight;
	
	public Vector2 camPosition;
	float zPosition;
	
	CameraAreaRestriction areaRestriction;

	public bool freezeXMovement;
	public bool freezeYMovement;

	Vector2 alignOffset = new Vector2(0, 2);

	[Header ("Camera Movement")]
	public float followSpeed = 3;

	[Header ("Camera Shake")]
	public float maximumShake;
	
	private List<ScreenShake> screenShakes = new List<ScreenShake>();

	// Event for when the camera is screen shaken
	public delegate void ScreenShakeEvent(float intensity);
	public event ScreenShakeEvent OnScreenShake;

	// Event for when the camera moves
	public delegate void MoveEvent(Vector2 changeInPosition);
	public event MoveEvent OnMove;

	public static GameCamera Instance { get; private set; }
	
	PlayerActor playerInternal;

	PlayerActor Player {
		get {
			if (playerInternal == null) {
				// Fetched again while null, which in Unity also covers a destroyed player.
				playerInternal = PlayerActor.Instance;
			}

			return playerInternal;
		}
	}

	CameraBoundary boundaryInternal;

	private CameraBoundary Boundary {
		get {
			if (boundaryInternal == null) {
				boundaryInternal = gameObject.GetComponent <CameraBoundary> ();
			}

			return boundaryInternal;
		}
	}

	void Awake ()
	{
		// Whichever camera wakes last becomes Instance; OnDestroy clears it.
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		zPosition = transform.position.z;
		camPosition = transform.position;
		
		// These sizes are computed only once, so later changes to orthographic size or aspect are
		// not picked up. Example: size 5 and aspect 1.6 give height 10, width 16, and halves of 5
		// and 8.
		cameraHeight = Camera.main.orthographicSize * 2;
		cameraHalfHeight = cameraHeight / 2;
		cameraWidth = cameraHeight * Camera.main.aspect;
		cameraHalfWidth = cameraWidth / 2;
	}
	
	void OnDestroy ()
	{
		Instance = null;
	}

	// LateUpdate is the last Update to be called, so moving the camera here helps remove the jitter
	// that would otherwise cause the camera and player position to be out of sync.
	void LateUpdate ()
	{
		// Don't move the camera if the game is paused.
		if (Time.timeScale == 0f) {
			return;
		}

		if (Player == null) {
			return;
		}
		
		Vector2 position = (Vector2)Player.transform.position + alignOffset;
		
		// Freeze movement as specified by the inspector fields
		if (freezeXMovement) {
			position.x = transform.position.x;
		}
		
		if (freezeYMovement) {
			position.y = transform.position.y;
		}
		
		// The area restriction limits only the target, so the camera eases into it. The boundaries
		// are applied after the Lerp and act as hard limits.
		position = RestrictPosition(position);
		
		// Vector2.Lerp clamps t to 1, so a long frame lands on the target instead of overshooting.
		camPosition = Vector2.Lerp(camPosition, position, followSpeed * Time.deltaTime);
		camPosition = SnapPositionToBoundaries(camPosition);
		
		float screenShakeAmount = 0;
		// The index only advances when no shake was removed. Each shake is updated before its
		// intensity is read.
		for(int i = 0; i < screenShakes.Count;)
		{
			ScreenShake shake = screenShakes[i];
			shake.Update();
			
			if(shake.IsDone)
			{
				screenShakes.RemoveAt(i);
			}				
			else
			{
				screenShakeAmount += shake.Intensity;
				++i;
			}
		}

		// Intensities of overlapping shakes add up, and the offset length is capped at
		// maximumShake. When maximumShake is 0, no shake is visible.
		Vector2 displacement = Vector2.ClampMagnitude(Random.insideUnitCircle * screenShakeAmount, maximumShake);
		Vector3 cameraPosition = camPosition + displacement;
		cameraPosition.z = zPosition;
		
		// change in camera position, passed on to the OnMove event
		Vector2 changeInPosition = cameraPosition - transform.position;
		
		transform.position = cameraPosition;
		
		// Runs after the move but measures against camPosition, so the shake offset never pushes
		// the player.
		RestrictPlayerToView();
		
		// Trigger the OnMove event
		if (OnMove != null) {
			OnMove(changeInPosition);
		}
	}
	
	// Shakes the screen.
	//  shake : The screen shake to start; it is returned.
	public ScreenShake ShakeScreen(ScreenShake shake)
	{
		// Start resets progress only the first time, so re-adding a shake that is already running
		// does not restart it.
		screenShakes.Add(shake);
		
		shake.Start();
		
		if (OnScreenShake != null) {
			OnScreenShake(shake.Intensity);
		}
		
		return shake;
	}
	
	public void ClearScreenShake()
	{
		foreach(ScreenShake shake in screenShakes)
		{
			shake.Stop();
		}
		
		screenShakes.Clear();
	}

	public bool IsScreenShaking()
	{
		return screenShakes.Count > 0;
	}
	
	// Restricts the player's position to within the bounds of the camera view.
	private void RestrictPlayerToView()
	{
		VisualBounds bounds = Player.visualBounds;
		Vector2 position = Player.transform.position;

		// Bounds are applied as offsets from the player's position, so the sprite edges, not the
		// pivot, stay inside the view.
		position.x = Mathf.Max(position.x, camPosition.x - cameraHalfWidth  - bounds.xMin);
		position.x = Mathf.Min(position.x, camPosition.x + cameraHalfWidth  - bounds.xMax);
		position.y = Mathf.Min(position.y, camPosition.y + cameraHalfHeight - bounds.yMax);
		position.y = Mathf.Max(position.y, camPosition.y - cameraHalfHeight - bounds.yMin);

		Player.transform.position = position;
	}
	
	private Vector2 SnapPositionToBoundaries(Vector2 position)
	{
		if(Boundary == null)
		{
			return position;
		}

		// This reduces to max(x, leftBoundary + halfWidth). Example: halfWidth 8 and leftBoundary
		// 0 keep the centre at 8 or more. The vertical limits use the boundary height at the
		// camera's current x.
		position.x = Mathf.Max(position.x, Mathf.Max(position.x - cameraHalfWidth, Boundary.leftBoundary) + cameraHalfWidth);
		position.x = Mathf.Min(position.x, Mathf.Min(position.x + cameraHalfWidth, Boundary.rightBoundary) - cameraHalfWidth);
		position.y = Mathf.Max(position.y, Mathf.Max(position.y - cameraHalfHeight, Boundary.GetBottomBoundary(position.x)) + cameraHalfHeight);
		position.y = Mathf.Min(position.y, Mathf.Min(position.y + cameraHalfHeight, Boundary.GetTopBoundary(position.x)) - cameraHalfHeight);
			
		return position;
	}
	
	private Vector2 RestrictPosition(Vector2 position)
	{
		if (areaRestriction == null) {
			return position;
		}
		
		// Same form as the boundary snap, using the restriction's Min and Max with origin
		// included.
		position.x = Mathf.Max(position.x, Mathf.Max(position.x - cameraHalfWidth, areaRestriction.Min) + cameraHalfWidth);
		position.x = Mathf.Min(position.x, Mathf.Min(position.x + cameraHalfWidth, areaRestriction.Max) - cameraHalfWidth);
		
		return position;
	}

	/// <summary>
	///     Overrides and applies a new camera range restriction.
	/// </summary>
	/// <param name="rangeRestriction">
	///     A <see cref="CameraAreaRestriction"/>
	/// </param>
	public void ApplyRangeRestriction(CameraAreaRestriction rangeRestriction)
	{
		areaRestriction = rangeRestriction;
	}

	/// <summary>
	///     Clears current range restriction. Subsequent RestrictPosition calls will always 
	///     return the position unchanged.
	/// </summary>
	public void ReleaseRangeRestriction()
	{
		areaRestriction = null;
	}

	public Bounds2D GetViewBounds() {
		// Unlike the cached sizes, this reads the live camera. Size 5 and aspect 1.6 give 16 by 10
		// around the current position.
		return new Bounds2D (transform.position, new Vector2(Camera.main.orthographicSize * Camera.main.aspect * 2, Camera.main.orthographicSize * 2));
	}

	void OnDrawGizmos ()
	{
		if (areaRestriction != null) {
			if (areaRestriction.Min < areaRestriction.Max) 
			{
				Gizmos.color = Color.red;
				Gizmos.DrawLine(new Vector2(areaRestriction.Min, -100), new Vector2(areaRestriction.Min, 100));
				Gizmos.DrawLine(new Vector2(areaRestriction.Max, -100), new Vector2(areaRestriction.Max, 100));
			}
		}


	}
}
