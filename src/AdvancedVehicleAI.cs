/*
 * Steers a wheel-collider vehicle around a looping chain of waypoints. Update reads speed, heading
 * error and how sharply the next leg turns, then picks a state. FixedUpdate turns that state into
 * motor torque, brake torque, body drag and steer angle, and LateUpdate copies steering and speed
 * onto the wheel meshes. Trigger contacts with Vehicle- or Player-tagged colliders raise stop, and
 * together with the public trafficStop flag this drives braking and holding. Blinkers flash while
 * a sharp turn is close.
 */
using UnityEngine;

public class AdvancedVehicleAI : MonoBehaviour {
	private enum VehicleStates {
		Speeding,
		SpeedClamper,
		NotSpeeding,
		Braking,
		empty
	}

	/// <summary>
	/// Starts as Speeding, the enum's zero value, until StateController first assigns it.
	/// </summary>
	VehicleStates CurrentState;

	public WheelCollider WheelFR;
	public WheelCollider WheelFL;
	public WheelCollider WheelRR;
	public WheelCollider WheelRL;

	public Transform WheelFRTransform;
	public Transform WheelFLTransform;
	public Transform WheelFRTransformS;
	public Transform WheelFLTransformS;
	public Transform WheelRRTransform;
	public Transform WheelRLTransform;

	public GameObject HeadLights;
	public GameObject BrakeLights;
	public GameObject BlinkerLeft;
	public GameObject BlinkerRight;

	public Transform[] wayPoints;

	/// <summary>
	/// Radius within which a waypoint counts as reached; plus 5 it is also the inner edge of the
	/// pre-turn braking window.
	/// </summary>
	public float PointRemainingDistance;
	public float maxTorque;
	public float steerValue;
	public float brakeValue;
	public float topSpeed;

    private float currentSpeed;
	private float steerUsedValue;
	private float steeringFactor;
	private int wayPointNumber;
	/// <summary>
	/// Number of tagged colliders currently inside the trigger; stop stays true while it is above
	/// zero.
	/// </summary>
	private int noOfVehiclesDetected;
	[HideInInspector]
	public bool stop;
	[HideInInspector]
	public bool trafficStop;
	private bool blinkerOnce;

	public bool UseHeadLights;

    void Start() {
		noOfVehiclesDetected = 0;
		steeringFactor = 1;
		wayPointNumber = 0;
		if (UseHeadLights) {
			HeadLights.SetActive (true);
		}
	}

	void Update() {
		StateController ();
	}

	void LateUpdate() {
		WheelVisualMovements ();
	}

	void FixedUpdate() {
		VehicleMovements ();
	}

    /// <summary>
    /// Set Rules For Different States
    /// </summary>
    void StateController() {
		
		// Rounded to whole units, so a speed of 4.6 becomes 5 and fails both the < 5 and > 5 tests
		// below, falling to the later branches.
		currentSpeed = Mathf.Round (GetComponent<Rigidbody> ().velocity.magnitude);
		float remainingDistance = Vector3.Distance (transform.position, wayPoints [wayPointNumber].position);
		// Advancing wraps modulo the count, so with 4 waypoints index 3 goes to 0; the return
		// skips steering and state updates for that frame.
		if (remainingDistance < PointRemainingDistance) {
			wayPointNumber++;
			wayPointNumber = wayPointNumber % wayPoints.Length;
			return;
		}
		int nextWayPoint = wayPointNumber % wayPoints.Length;
		// Wraps the same way, so at the last waypoint the following leg is measured toward the
		// first.
		int nextnextWayPoint = (wayPointNumber + 1) % wayPoints.Length;
		Quaternion targetRotation = Quaternion.LookRotation ((wayPoints [nextWayPoint].position) - transform.position, Vector3.up);
		Quaternion nextLegRotation = Quaternion.LookRotation ((wayPoints [nextnextWayPoint].position) - wayPoints [nextWayPoint].position, Vector3.up);
		float vectorAngle = Quaternion.Angle (targetRotation, transform.rotation);
		// Angle between the leg being driven and the next leg, i.e. how sharp the turn at the
		// target waypoint is.
		float turnAngle = Quaternion.Angle (nextLegRotation, targetRotation);
		float nextLocalAngle = transform.InverseTransformPoint (wayPoints [nextWayPoint].position).x;
		// Lateral offset clamped to -1..1 gives the steering side and fades steering near centre:
		// an offset of 0.3 scales it to 30%.
		nextLocalAngle = Mathf.Clamp (nextLocalAngle, -1f, 1f);
		Transform targetPoint = wayPoints [nextWayPoint];
		// Rotates the waypoint object itself so the following point's offset is measured relative
		// to the vehicle's heading.
		targetPoint.forward = transform.forward;
		float nextNextLocalAngle = targetPoint.InverseTransformPoint (wayPoints [nextnextWayPoint].position).x;
		nextNextLocalAngle = Mathf.Clamp (nextNextLocalAngle, -1f, 1f);
		// Target is heading error capped at steerValue times the side factor; with error 50,
		// steerValue 30 and offset -1 it is -30, approached smoothly by Lerp.
		steerUsedValue = Mathf.Lerp (steerUsedValue, Mathf.Clamp(vectorAngle, 0, steerValue)*nextLocalAngle, 10 * Time.deltaTime);
		if (currentSpeed < 5f && !stop && !trafficStop) {
			// Leaving Braking goes through one frame of SpeedClamper; the next frame falls through
			// to Speeding.
			if (CurrentState == VehicleStates.Braking) {
				CurrentState = VehicleStates.SpeedClamper;
			} else {
				if (turnAngle > 60f) {
					CurrentState = VehicleStates.Speeding;
				} else {
					CurrentState = VehicleStates.Speeding;
				}
			}
		} else if (currentSpeed > 5f && (turnAngle > 60f && remainingDistance < 20 && remainingDistance > (PointRemainingDistance + 5f) && !trafficStop && !stop || vectorAngle > 60f)) {
			CurrentState = VehicleStates.Braking;
		} else if (currentSpeed > 0f && currentSpeed <= topSpeed && !stop && !trafficStop && CurrentState != VehicleStates.Braking) {
			CurrentState = VehicleStates.Speeding;
		} else if (currentSpeed > 0f && currentSpeed > topSpeed && !stop && !trafficStop) {
			CurrentState = VehicleStates.SpeedClamper;
			// Applied at once to zero motor torque, because NotSpeeding, which FixedUpdate applies
			// next, sets only brake torque.
			VehicleMovements ();
			CurrentState = VehicleStates.NotSpeeding;
		} else if (currentSpeed == 0f && trafficStop) {
			CurrentState = VehicleStates.NotSpeeding;
		} else if (currentSpeed > 0f && trafficStop) {
			CurrentState = VehicleStates.Braking;
		} else if (currentSpeed == 0f && stop) {
			CurrentState = VehicleStates.NotSpeeding;
		} else if (currentSpeed > 0f && stop) {
			CurrentState = VehicleStates.Braking;
		} 
		// Blinkers fire only within 40 units of a waypoint whose turn exceeds 60 degrees; the side
		// follows the sign of the following point's offset.
		if (nextNextLocalAngle < 0f && remainingDistance < 40f && turnAngle > 60f) {
			RightBlinker ();
		} else if (nextNextLocalAngle > 0f && remainingDistance < 40f && turnAngle > 60f) {
			LeftBlinker ();
		}
	}

	/// <summary>
	/// Called In FixedUpdate Method to Control Vehicle
	/// </summary>
	void VehicleMovements() {
		switch (CurrentState) {
		case VehicleStates.Speeding:
			GetComponent<Rigidbody> ().drag = 0;
			WheelRL.motorTorque = maxTorque;
			WheelRR.motorTorque = maxTorque;
			WheelRL.brakeTorque = 0;
			WheelRR.brakeTorque = 0;
			WheelFL.steerAngle = (steerUsedValue * steeringFactor);
			WheelFR.steerAngle = (steerUsedValue * steeringFactor);
			BrakeLights.SetActive (false);
			break;

		case VehicleStates.SpeedClamper:
			WheelRL.motorTorque = 0;
			WheelRR.motorTorque = 0;
			WheelRL.brakeTorque = 0;
			WheelRR.brakeTorque = 0;
			WheelFL.steerAngle = (steerUsedValue * steeringFactor);
			WheelFR.steerAngle = (steerUsedValue * steeringFactor);
			GetComponent<Rigidbody> ().drag = 0;
			BrakeLights.SetActive (false);
			break;

		case VehicleStates.Braking:
			WheelRL.motorTorque = 0;
			WheelRR.motorTorque = 0;
			WheelFL.steerAngle = (steerUsedValue * steeringFactor);
			WheelFR.steerAngle = (steerUsedValue * steeringFactor);
			// Drag grows with speed: with topSpeed 20 it is 2 at rest, 4 at speed 10 and 6 at
			// speed 20.
			GetComponent<Rigidbody> ().drag = 4f*(2f *currentSpeed + topSpeed)/(2f * topSpeed);
			BrakeLights.SetActive (true);
			break;

		case VehicleStates.NotSpeeding:
			// Speeding and SpeedClamper reset brake torque to 0; Braking leaves it as last set.
			WheelRL.brakeTorque = brakeValue;
			WheelRR.brakeTorque = brakeValue;
			WheelFL.steerAngle = (steerUsedValue * steeringFactor);
			WheelFR.steerAngle = (steerUsedValue * steeringFactor);
			GetComponent<Rigidbody> ().drag = 0;
			BrakeLights.SetActive (false);
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Visual Movement of Vehicle
	/// </summary>
	void WheelVisualMovements() {
		// Steer meshes get an absolute yaw each frame, while the spin meshes below accumulate
		// rotation through Rotate.
		WheelFLTransformS.localEulerAngles = new Vector3 (0f, WheelFL.steerAngle, 0f);
		WheelFRTransformS.localEulerAngles = new Vector3 (0f, WheelFR.steerAngle, 0f);
		// Spins 100 degrees per second for each whole unit of speed.
		WheelFLTransform.Rotate (Mathf.Round (GetComponent<Rigidbody> ().velocity.magnitude) * 100f * Time.deltaTime, 0f, 0f);
		WheelFRTransform.Rotate (Mathf.Round (GetComponent<Rigidbody> ().velocity.magnitude) * 100f * Time.deltaTime, 0f, 0f);
		WheelRLTransform.Rotate (Mathf.Round (GetComponent<Rigidbody> ().velocity.magnitude) * 100f * Time.deltaTime, 0f, 0f);
		WheelRRTransform.Rotate (Mathf.Round (GetComponent<Rigidbody> ().velocity.magnitude) * 100f * Time.deltaTime, 0f, 0f);
	}

	/// <summary>
	/// Called When Something Enters In Detection Area
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Vehicle" || other.tag == "Player") {
			noOfVehiclesDetected++;
			if (noOfVehiclesDetected > 0) {
				stop = true;
			}
		}
	}

	/// <summary>
	/// Called When Something Exits From Detection Area
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerExit(Collider other) {
		if (other.tag == "Vehicle" || other.tag == "Player") {
			noOfVehiclesDetected--;
			if (noOfVehiclesDetected == 0) {
				// stop clears only once every counted collider has left.
				stop = false;
			}
		}
	}

	/// <summary>
	/// Simple Left Blinker
	/// </summary>
	void LeftBlinker () {
		// Each flash lasts 0.5 s, then OffBlinker waits another 0.5 s before re-arming, giving one
		// flash per second while the turn conditions hold.
		if (!blinkerOnce) {
			BlinkerLeft.SetActive (true);
			blinkerOnce = true;
			Invoke ("OffBlinker", 0.5f);
		}
	}

	/// <summary>
	/// Simple Right Blinker
	/// </summary>
	void RightBlinker () {
		if (!blinkerOnce) {
			BlinkerRight.SetActive (true);
			blinkerOnce = true;
			Invoke ("OffBlinker", 0.5f);
		}
	}

	void OffBlinker () {
		BlinkerLeft.SetActive (false);
		BlinkerRight.SetActive (false);
		Invoke ("OnBlinker", 0.5f);
	}

	void OnBlinker () {
		blinkerOnce = false;
	}
}
