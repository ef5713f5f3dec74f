/*
 * An obstacle that, once started, runs a cycle of an idle animation (index 0), an attack (index 1)
 * and a hide (index 2) on a DragonBones armature. Update waits for Activate and for the Worm to
 * come within activationDistance, then calls DoActivate after preDelay. DoActivate hooks the
 * animation events: each start of the attack schedules Shoot, and each completed loop moves the
 * cycle on through OnComplete. Hide, called when a worm or tank enters the trigger, plays the hide
 * animation, which ends in the object's own destruction. The timing and danger-zone queries read
 * the positions of the shot bullets, which are kept in a shared list.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class Mole0 : Obstacle
{
	private UnityArmatureComponent anim;
	public GameObject bulletPrefab;
	public GameObject stones;
	private bool hide;
	private float delay = 0.4f;

	/// <summary>
	/// Holds every spawned bullet. Destroyed bullets compare equal to null and are removed by the
	/// query methods as they scan.
	/// </summary>
	private List<Bullet> bullets = new List<Bullet> ();
	public float frequency = 2.5f;
	/// <summary>
	/// The bullet width assumed by the timing and danger-zone maths, in world units.
	/// </summary>
	private float bulletWidth = 1f;

	// Use this for initialization
	private void Start ()
	{
		anim = GetComponent<UnityArmatureComponent> ();
		anim.animation.Play (anim.animation.animationNames [0], -1);
		// Takes the first Worm in the scene as the target that Update measures its activation
		// distance against.
		target = FindObjectOfType<Worm> ().transform;
	}

	private void DoActivate ()
	{
		// The listeners are attached only here, so no animation events are handled before
		// activation.
		anim.AddEventListener ("loopComplete", OnComplete);
		anim.AddEventListener ("start", OnStart);
		anim.animation.Play (anim.animation.animationNames [1], -1);
	}

	public void Play ()
	{
		anim.animation.Play (anim.animation.animationNames [1], -1);
	}

	public void Shoot ()
	{
		// The copy is unparented, so it moves on its own, and it starts at the position where
		// bulletPrefab sits.
		GameObject go = Object.Instantiate (bulletPrefab);
		go.SetActive (true);
		go.transform.SetParent (null);
		go.transform.position = bulletPrefab.transform.position;
		Bullet mb = go.GetComponent<Bullet> ();
		bullets.Add (mb);
	}

	private void OnComplete (string str, EventObject obj)
	{ 
		// On the end of a hide loop the object is destroyed. Otherwise a pending hide takes over.
		// An attack loop falls back to idle, and an idle loop schedules the next attack after
		// frequency seconds, unless one is already queued.
		if (obj.animationState.name.Equals (anim.animation.animationNames [2])) {
			anim.RemoveEventListener ("loopComplete", OnComplete);
			Destroy (gameObject);
		} else if (hide) {
			anim.animation.Play (anim.animation.animationNames [2], -1);
			stones.SetActive (true);
		} else if (obj.animationState.name.Equals (anim.animation.animationNames [1])) {
			anim.animation.Play (anim.animation.animationNames [0], -1);
		} else if (!IsInvoking ("Play")) {
			Invoke ("Play", frequency);
		}
	}

	private void OnStart (string str, EventObject obj)
	{
		if (obj.animationState.name.Equals (anim.animation.animationNames [1])) {
			// Fires once per start of the attack animation, so each attack shoots one bullet,
			// delay seconds after it begins.
			Invoke ("Shoot", delay);
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		// The activated flag makes this run once. A negative activationDistance activates at once;
		// otherwise activation waits until the mole is at most activationDistance ahead of the
		// target in x.
		if (!activated && target != null && readyToGo) {
			if (activationDistance < 0) {
				activated = true;
				Invoke ("DoActivate", preDelay);
			}
			else if (transform.position.x - target.position.x <= activationDistance) {
				activated = true;
				Invoke ("DoActivate", preDelay);
			}
		}
	}

	public void Hide ()
	{
		// Stops a queued return to the attack, so the hide is not overridden.
		CancelInvoke ("Play");
		// Hiding from idle starts at once, with the stones; from attack it is deferred until the
		// attack loop ends. Either way the hide flag is set.
		if (anim.animation.lastAnimationName.Equals (anim.animation.animationNames [0])) {
			anim.animation.Play (anim.animation.animationNames [2], -1);
			stones.SetActive (true);
			hide = true;
		} else {
			hide = true;
		}
	}

	private void OnTriggerEnter2D (Collider2D other)
	{
		if (hide)
			return;
		// The worm is looked up from the parent, while the tank must be on the collider's own
		// object.
		Worm worm = other.GetComponentInParent<Worm> ();
		Tank tank = other.GetComponent<Tank> ();
		if (worm == null && tank == null)
			return;
		Hide ();
	}

	#region IActivatable implementation

	public override float TimeToActivate (Vector2? myPos = null)
	{
		if (!myPos.HasValue) {
			return 1f;
		}
		// myPos spans the worm, with y its front edge, so y minus x is the worm's length.
		float wormLength = myPos.Value.y - myPos.Value.x;
		Bullet mb = null;
		float min = float.MaxValue;
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets [i] == null) {
				bullets.RemoveAt (i);
				i--;
				continue;
			}
			// This is the gap from the worm's front edge to the bullet's near edge. Example: with
			// bulletWidth 1, myPos (2,5) and a bullet at x 9, the gap is 9-0.5-5=3.5.
			float left = bullets [i].transform.position.x - bulletWidth / 2f - myPos.Value.y;
			if (left > 0) {
				if (left < min) {
					min = left;
					mb = bullets [i];
				}
			} else if (-left <= bulletWidth + wormLength) {
				return 0;
			}
		}
		if (mb == null)
			return 1;
		// This is the time for the nearest bullet ahead to close its gap. With a gap of 3.5 and
		// speed 2, the result is 1.75.
		return min / mb.speed;
	}

	public override float TimeToDeactivate (Vector2? myPos = null)
	{
		if (!myPos.HasValue) {
			return 0f;
		}
		float wormLength = myPos.Value.y - myPos.Value.x;
		Bullet mb = null;
		float min = float.MaxValue;
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets [i] == null) {
				bullets.RemoveAt (i);
				i--;
				continue;
			}
			float left = bullets [i].transform.position.x - bulletWidth / 2f - myPos.Value.y;
			// Only bullets overlapping the worm count here, and the one least far past the front
			// edge is chosen.
			if (left <= 0 && -left <= bulletWidth + wormLength) {
				if (-left < min) {
					mb = bullets [i];
					min = -left;
				}
			} else {
				continue;
			}
		}
		if (mb == null)
			return 0f;
		// This is the time for that bullet to clear the worm plus its own width. With the overlap
		// 1.5 from a bullet at x 4, worm length 3 and speed 2, the result is (1+3-1.5)/2=1.25.
		return (bulletWidth + wormLength - min) / mb.speed;
	}

	#endregion

	public override Vector2 GetDangerZone (Vector2? myPos)
	{
		if (!myPos.HasValue) {
			return -Vector2.one;
		}
		float wormLength = myPos.Value.y - myPos.Value.x;
		Bullet mb = null;
		float min = float.MaxValue;
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets [i] == null) {
				bullets.RemoveAt (i);
				i--;
				continue;
			}
			// For bulletWidth 1 this simplifies to x+1.5-y+wormLength. With myPos (2,5), a bullet
			// at x 9 scores 8.5, and one at x 0.2 scores -0.3 and is skipped.
			float left = bullets [i].transform.position.x - 3 * bulletWidth / 2 - myPos.Value.y + 3 * bulletWidth + wormLength;
			if (left > 0) {
				if (left < min) {
					min = left;
					mb = bullets [i];
				}
			} else {
				continue;
			}
		}
		if (mb == null)
			return -Vector2.one;
		// The zone is three bullet widths, centred on the chosen bullet. If no bullet qualifies,
		// (-1,-1) is returned.
		return new Vector2 (mb.transform.position.x - 3 * bulletWidth / 2, mb.transform.position.x + 3 * bulletWidth / 2);
	}

	public override void ApplyParameter (Parameter parameter)
	{
		if (parameter == null)
			return;
		// Each name is applied only when the parameter is a Float.
		if (parameter.name == "Activation Dist" && parameter.type == Parameter.Type.Float) {
			activationDistance = (float)parameter.value;
		}
		if (parameter.name == "PreDelay" && parameter.type == Parameter.Type.Float) {
			preDelay = (float)parameter.value;
		}
		if (parameter.name == "Frequency" && parameter.type == Parameter.Type.Float) {
			frequency = (float)parameter.value;
		}
		if (parameter.name == "BulletSpeed" && parameter.type == Parameter.Type.Float) {
			// These edits change the bulletPrefab object itself, so they shape every later Shoot
			// copy. Each name expects the matching component on it.
			Bullet bullet = bulletPrefab.GetComponent<Bullet> ();
			bullet.speed = (float)parameter.value;
		}
		if (parameter.name == "LightingFreq" && parameter.type == Parameter.Type.Float) {
			Plasma plasma = bulletPrefab.GetComponent<Plasma> ();
			// Sets the off time so that on plus off equals the given period. For example, 3 with
			// rayOnTime 1 gives rayOffTime 2.
			plasma.rayOffTime = (float)parameter.value - plasma.rayOnTime;
		}
		if (parameter.name == "GrenadeSpeed" && parameter.type == Parameter.Type.Float) {
			Bone bone = bulletPrefab.GetComponent<Bone> ();
			bone.flighttime = (float)parameter.value;
		}
	}
}
