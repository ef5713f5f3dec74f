/*
 * Swings the object left and right around its starting local position while move is set, and holds
 * it there otherwise.
 */
using UnityEngine;

public class IAPArrow : MonoBehaviour {

	public bool move;
	Vector3 pos;
	float amplitude = 5f;
	int direction = 1;
	float speed = 20f;

	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (!move) {
			transform.localPosition = pos;
			return;
		}
		if (direction == 1) {
			Vector3 pos2 = pos + amplitude * Vector3.right;
			// Lerp eases toward the edge 5 units out; the direction flips once within 1% of
			// amplitude, 0.05 units.
			transform.localPosition = Vector3.Lerp(transform.localPosition, pos2, speed * Time.deltaTime);
				if((pos2 - transform.localPosition).magnitude < 0.01f * amplitude) {
				direction = -1;
				
			}
		}
		else {
			Vector3 pos2 = pos + amplitude * Vector3.left;
			transform.localPosition = Vector3.Lerp(transform.localPosition, pos2, speed * Time.deltaTime);
			if((pos2 - transform.localPosition).magnitude <  0.01f * amplitude) {
				direction = 1;
				
			}
		}
	}
}
