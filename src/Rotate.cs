/*
 * Spins the object every frame about rotateAxis, scaling degreesPerSecond by frame time so speed
 * ignores frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Vector3 rotateAxis = Vector3.up;
	public float degreesPerSecond = 45.0f;
	public bool worldSpace = false;

	Transform xform;

	void Awake () {
		xform = transform;
	}

	void Update () {
		xform.Rotate (
			rotateAxis,
			degreesPerSecond * Time.deltaTime,
			worldSpace ? Space.World : Space.Self);
	}
}
