/*
 * Stops any Tank whose collider enters this trigger, passing this object's position to Tank.Stop.
 */
using UnityEngine;

public class EndTank : MonoBehaviour {
	void Start () {
	}
	void OnTriggerEnter2D(Collider2D other) {
		Tank tank = other.GetComponent<Tank>();
		if (tank==null) {
			return;
		}
		tank.Stop(transform.position);
	}
	void OnDrawGizmos_ () {
		Gizmos.color = Color.red;
		Gizmos.DrawCube(transform.position,0.25f*Vector3.one);
	}
}
