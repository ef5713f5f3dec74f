/*
 * Logs a warning with this object on each enable and disable.
 */
using UnityEngine;

public class EnableTracker : MonoBehaviour {
	void OnEnable() {
		Debug.LogWarning("Enabled",this);
	}
	void OnDisable() {
		Debug.LogWarning("Disabled",this);
	}
}
