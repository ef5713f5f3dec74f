/*
 * Raises a flag when a worm touches its trigger: plays the raise animation and then the raised
 * loop, plays a sound, and fires both finish events, the second one with the worm.
 */
using UnityEngine;
using DragonBones;

public class Flag : MonoBehaviour {

	UnityArmatureComponent anim;

	[System.Serializable]
	public class OnFinish : UnityEngine.Events.UnityEvent<Worm> {
		
	}

	public UnityEngine.Events.UnityEvent onFinish;
	public OnFinish onFinish2;

	public bool multifinish;
	bool finished;

	void Start () {
		anim = GetComponent<UnityArmatureComponent>();
		anim.AddEventListener(EventObject.LOOP_COMPLETE, OnComplete);

		anim.animation.Play(anim.animation.animationNames[0]);
	}
	void OnComplete(string str, EventObject obj) {
		if (obj.animationState.name.Equals(anim.animation.animationNames[1])) {
			anim.animation.Play(anim.animation.animationNames[2]);
		}
	}
	void OnTriggerEnter2D(Collider2D other) {
		// Without multifinish only the first worm entry counts.
		if (multifinish==false && finished) {
			return;
		}
		// Searches parents, so a worm's child collider also counts.
		Worm worm = other.GetComponentInParent<Worm>();
		if (worm==null) {
			return;
		}
		finished = true;
		anim.animation.Play(anim.animation.animationNames[1]);
		Debug.Log("Flag up");
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.flagUp);
		if (onFinish!=null) {
			onFinish.Invoke();
		}
		if (onFinish2!=null) {
			onFinish2.Invoke(worm);
		}
	}
}
