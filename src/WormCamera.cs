using UnityEngine;

/// <summary>
/// Follows the worm along x, keeping its own y and z and the lead over the worm it has in the
/// scene, but never past maxPos. Disabled, it stays where it is.
/// </summary>
public class WormCamera : MonoBehaviour {

	public Worm worm;
	public Camera cam;
	public float maxPos;

	float offset;

	void Awake () {
		offset = transform.position.x - worm.transform.position.x;
	}

	void LateUpdate () {
		Vector3 pos = transform.position;
		pos.x = Mathf.Min(worm.transform.position.x + offset, maxPos);
		transform.position = pos;
	}
}
