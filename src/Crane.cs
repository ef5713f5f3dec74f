/*
 * Runs a cargo-dropping obstacle: once the chosen worm is in range the crane starts its idle
 * animation, and each finished idle loop restarts a coroutine that waits, spawns a random cargo
 * held at the mount point, plays the drop animation and a distance-scaled sound, then releases the
 * cargo. The coroutine keeps timeToActivate and timeToDeactivate current for the Obstacle timing
 * queries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DragonBones;

public class Crane : Obstacle {
	UnityArmatureComponent anim;

	public Transform mountPoint;
	public List<Cargo> cargos;
	Cargo currCargo;

	Coroutine coroutine;
	bool playing;
	float timer;

	float unmountDelay = 1f;

	public float frequency = 3f;
	public float speed = 1f;

	public float timeToActivate;
	float timeToDeactivate;

	public float currAnimTime;

	void Start () {
		anim = GetComponent<UnityArmatureComponent>();

		Worm[] worms = FindObjectsOfType<Worm>();

		// If target starts unset, this leaves the last worm without a WormBot, or the first worm
		// when every worm has one.
		for(int i = 0; i < worms.Length; i++) {
			if (target == null) {
				target = worms[i].transform;
			}
			else if (worms[i].GetComponent<WormBot>() == null) {
				target = worms[i].transform;
			}
		}
	}
	
	void DoActivate() {
		anim.AddEventListener(EventObject.LOOP_COMPLETE, OnComplete);
		anim.animation.Play(anim.animation.animationNames[0]);
	}

	/// <summary>
	/// With frequency 3 and unmountDelay 1, timeToActivate falls from 4 to 1 before the cargo
	/// spawns, reaches 0 at release, then stays 0 for 0.6 s before resetting to 4.
	/// </summary>
	IEnumerator Play(){
		playing = true;
		timeToDeactivate = 0;
		timer = frequency;
		while (timer>0) {
			timeToActivate = timer + unmountDelay;
			timer-=Time.deltaTime;
			yield return null;
		}

		currCargo = Instantiate(cargos[Random.Range(0,cargos.Count)]);
		currCargo.gameObject.SetActive(true);
		currCargo.transform.position = mountPoint.position;

		anim.animation.Play(anim.animation.animationNames[1]);


		Invoke("PlaySFX",0.5f);

		timer = unmountDelay;
		while (timer>0) {
			timeToActivate = timer;
			timer-=Time.deltaTime;
			yield return null;
		}
		timeToActivate = 0f;
		timeToDeactivate = 0.6f;
		UnmountCargo();
		timer = timeToDeactivate;
		while (timer>0) {
			timeToActivate = 0;
			timer-=Time.deltaTime;
			yield return null;
		}
		timeToActivate = frequency + unmountDelay;
		timeToDeactivate = 0f;
		playing = false;
	}

	void PlaySFX(){
		// Volume is 1/(1+distance): 4 units gives 0.2, and beyond 9 units it drops below 0.1 and
		// is muted.
		float vol = 1f/(1f+1f* ((target.position-transform.position).magnitude));
		if (vol<0.1f) {
			vol = 0;
		}
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.craneSFX[0], false, false, vol);
	}

	void UnmountCargo() {
		currCargo.speed = speed;
		currCargo.Unmount();
		currCargo = null;
	}

	void OnComplete(string str, EventObject obj) {
		if (obj.animationState.name.Equals(anim.animation.animationNames[1])) {
			anim.animation.Play(anim.animation.animationNames[0]);
		}
		else {
			// Each finished idle loop restarts the drop cycle from the beginning, cancelling any
			// run still in progress.
			if (coroutine != null) {
				StopCoroutine(coroutine);
			}
			coroutine = StartCoroutine(Play());
		}
	}
	
	// Update is called once per frame
	void Update () {
		currAnimTime = anim.animation.lastAnimationState.currentTime;

		if (activated==false && target!=null && readyToGo) {
			if (activationDistance < 0 || (transform.position-target.position).x<=activationDistance) {
				activated = true;
				Invoke("DoActivate", preDelay);
			}
		}

		// Keeps the spawned cargo on the mount point until UnmountCargo clears the reference.
		if (currCargo!=null) {
			currCargo.transform.position = mountPoint.position;
		}
	}
	
	public override float TimeToActivate(Vector2? myPos = null) {
		return timeToActivate;
	}
	
	public override float TimeToDeactivate(Vector2? myPos = null) {
		return timeToDeactivate;
	}
	
	public override void ApplyParameter(Parameter parameter) {
		if (parameter == null)
			return;

		if (parameter.name == "PreDelay" && parameter.type == Parameter.Type.Float)
			preDelay = (float)parameter.value;
		if (parameter.name == "Speed" && parameter.type == Parameter.Type.Float)
			speed = (float)parameter.value;
		if (parameter.name == "Frequency" && parameter.type == Parameter.Type.Float)
			frequency = (float)parameter.value;

	}


}
