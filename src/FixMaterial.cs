using UnityEngine;

/// <summary>
/// Has no behaviour; the empty callbacks do nothing.
/// </summary>
public class FixMaterial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
