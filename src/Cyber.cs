/*
 * Scrubs the armature's first animation to a frame set by camera x, repeating every 2.5 units: x
 * 6.25 gives progress 0.5.
 */
using UnityEngine;
using DragonBones;

public class Cyber : MonoBehaviour {
	UnityArmatureComponent anim;

	public Transform cam;
	public float progress;

	void Start () {
		anim = GetComponent<UnityArmatureComponent>();
	}
	
	void Update () {
		progress = cam.transform.position.x/2.5f;
		progress = progress - (int)progress;
		anim.animation.GotoAndStopByProgress(anim.animation.animationNames[0], progress);
	}
}
