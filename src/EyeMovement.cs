/*
 * Steers the eye's look-at point toward a target chosen by the current camera-control mode. Bug
 * scripts report positions through CheckDistance or ForceMinimalDistance, and Update turns the
 * closest bug, the touch origin, or joystick or accelerometer input into a CircleInput, which is
 * applied every eyeUpdateTime seconds while in a level. The joystick and accelerometer modes need
 * StartGame to have run first, since it looks those components up.
 */
using UnityEngine;

public class EyeMovement : MonoBehaviour {
	public static EyeMovement instance;
	private CircleJoystick _joystick;
	private AccJoystick _accelerometer;
	private Vector2 closestBugPosition;
	private float closestBugDistance;
	private float timer;
	private CircleInput ci;
	public float eyeUpdateTime = 0.5f;

	private void Awake() {
		if (instance == null)
			instance = this;

		closestBugDistance = 100f;
	}
	// Use this for initialization
	void Start () {
        Messenger.AddListener("StartGame", StartGame);
		DevSettings.instance.cameraControl = CameraControl.ClosestBug;
		ci = new CircleInput();
	}

	void StartGame() {
		_joystick = FindObjectOfType<CircleJoystick>();
		_accelerometer = FindObjectOfType<AccJoystick>();
		DevSettings.instance.cameraControl = CameraControl.ClosestPlusAcc;
	}

	internal void ResetClosestBugDistance() {
		// Restores the start value of 100, so the next reported bug within 100 units becomes the
		// closest, and turns the eye back to the origin.
		closestBugDistance = 100f;
		closestBugPosition = Vector2.zero;
		EyeLookAtPoint.instance.AnimateToPosition(closestBugPosition, true);
		if (_accelerometer != null)
			_accelerometer.ResetAccJoystick();
	}

	internal void CheckDistance(Vector3 bugPosition) {
		float dist = Vector2.Distance(bugPosition, transform.position);
		// Positions are compared as Vector2, so z is ignored, and only a strictly closer bug
		// replaces the stored one.
		if (dist < closestBugDistance) {
			closestBugDistance = dist;
			closestBugPosition = bugPosition;
		}
	}
	internal void ForceMinimalDistance(Vector3 bugPosition) {
		float dist = Vector2.Distance(bugPosition, transform.position);

		// Overrides the stored bug even if it is farther away, and aims the eye at the position
		// scaled by 10, so (1.5, -0.5) goes to (15, -5).
		closestBugDistance = dist;
		closestBugPosition = bugPosition;

		Vector2 newPos = new Vector2();
		newPos.x = bugPosition.x * 10;
		newPos.y = bugPosition.y * 10;

		EyeLookAtPoint.instance.AnimateToPosition(newPos, true);
	}
	// Update is called once per frame
	void Update () {

		if(DevSettings.instance.cameraControl == CameraControl.Joystick) {
			ci = _joystick.GetCircleInput();
		} else if(DevSettings.instance.cameraControl == CameraControl.Accelerometer) {
			ci = _accelerometer.GetCircleInput();
		} else if (DevSettings.instance.cameraControl == CameraControl.ClosestBug) {
			// Subtracting from zero and then negating leaves half the bug position, so a bug at
			// (4, -2) gives the direction (2, -1).
			var bug2D = Vector2.zero - closestBugPosition;

			ci.Direction = new Vector2(bug2D.x, bug2D.y) / 2;

			ci.Direction = -ci.Direction;

			ci.Input = MathHelper.Remap(Vector3.Distance(Vector3.zero, closestBugPosition), 0, 14, 0, 1);
		} else if (DevSettings.instance.cameraControl == CameraControl.ClosestPlusAcc) {
			var ciAcc = _accelerometer.GetCircleInput();
			EyeLookAtPoint.instance.externalOffset = new Vector3(ciAcc.Direction.x, ciAcc.Direction.y, 0);
			var bug2D = Vector2.zero - closestBugPosition;

			ci.Direction = new Vector2(bug2D.x, bug2D.y) / 2;

			ci.Direction = -ci.Direction;

			ci.Input = MathHelper.Remap(Vector3.Distance(Vector3.zero, closestBugPosition), 0, 14, 0, 1);
		} else if (DevSettings.instance.cameraControl == CameraControl.StrongesBug) {
			ci = _accelerometer.GetCircleInput();
		} else if (DevSettings.instance.cameraControl == CameraControl.FingerFollow) {
			Vector2 bug = TouchInput.instance.originPoint;

			var bug2D = Vector2.zero - bug;
			
			ci.Direction = new Vector2(bug2D.x, bug2D.y)/2;

			ci.Direction = -ci.Direction;

			ci.Input = MathHelper.Remap(Vector3.Distance(Vector3.zero, bug), 0, 14, 0, 1);
		}

		if (GameplayController.instance.gameState == GameState.InLevel) {
			timer += Time.deltaTime;
			// Retargets at most once per eyeUpdateTime, which is twice a second at 0.5. The timer
			// only advances in a level and restarts at zero.
			if (timer >= eyeUpdateTime) {
				EyeRotationUpdate(ci);
				timer = 0f;
			}
		}
	}


	private void EyeRotationUpdate(CircleInput input) {
		// The target is relative to the current look-at position, so a direction of (2, -1) moves
		// it by (100, -50).
		Vector3 target = EyeLookAtPoint.instance.transform.position + new Vector3(input.Direction.x, input.Direction.y, 0) * 50;
		EyeLookAtPoint.instance.AnimateToPosition(target, true);
	}
}
