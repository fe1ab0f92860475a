/*
 * Spins its object about its own up axis at Speed degrees per second, in Play mode or always.
 */
using UnityEngine;

public class Unit_Spin : MonoBehaviour {
    public float Speed = 10.0f;
    public bool Clockwise = true;
	public bool PlayModeOnly = true;

	float angle;

	void Start() {

		if (Clockwise) {
			angle = Speed;
		} else {
			angle = -Speed;
		}
	}

	void Update() {
		if (Global.currentMode == GameMode.Play || PlayModeOnly == false) {
			transform.Rotate (Vector3.up, angle * Time.deltaTime);
		}
	}
}
