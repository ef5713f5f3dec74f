using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Races its worm while active and enabled: taps toward targetDist at a pace set by speed, and
/// dodges obstacles. A bend never moves the head, so it is always allowed; only an unbend, which
/// pushes the head forward, waits for a danger. An obstacle with canStayUnbended is dodged by
/// staying out of its zone while it acts; any other is dodged by staying bent while it passes (a
/// bullet goes under the arch). stupidity is the chance, rolled once per danger, to ignore it.
/// </summary>
public class WormBot : MonoBehaviour {

	public Worm worm;
	public bool active;
	public float targetDist;
	/// <summary>
	/// 1 taps every Settings.coolDown, 0.5 half as often.
	/// </summary>
	public float speed = 1f;
	[Range(0, 1)]
	public float stupidity;

	float lastTap = -1000f;
	/// <summary>
	/// Extra room, in units and in seconds, kept around a danger.
	/// </summary>
	float margin = 0.5f;
	float safeTime = 0.15f;

	// Obstacles whose current danger has had its stupidity roll, and those the roll ignores.
	List<Obstacle> judged = new List<Obstacle>();
	List<Obstacle> ignored = new List<Obstacle>();

	void Start () {
		worm.ai = true;
	}

	void Update () {
		if (!active || worm.transform.position.x >= targetDist) {
			return;
		}
		// Never faster than the worm moves, so each tap runs at once and the next decision sees it.
		if (Time.time - lastTap < Settings.coolDown) {
			return;
		}
		float belt = BeltSpeed();
		// On a running belt the bot taps at full pace to make headway.
		float interval = belt > 0 ? Settings.coolDown : Settings.coolDown / speed;

		Vector2 myPos = worm.GetPos();
		bool wait = false;
		bool bendNow = false;
		Obstacle[] obstacles = FindObjectsOfType<Obstacle>();
		for (int i = 0; i < obstacles.Length; i++) {
			if (Blocks(obstacles[i], myPos, interval, belt)) {
				wait = true;
				if (!obstacles[i].canStayUnbended) {
					bendNow = true;
				}
			}
		}

		if (worm.IsBended()) {
			if (wait || Time.time - lastTap < interval) {
				return;
			}
		}
		else if (!bendNow && Time.time - lastTap < interval) {
			return;
		}
		lastTap = Time.time;
		worm.Tap();
	}

	/// <summary>
	/// True when the obstacle forbids an unbend now (after the stupidity roll).
	/// </summary>
	bool Blocks(Obstacle o, Vector2 myPos, float interval, float belt) {
		bool danger = IsDanger(o, myPos, interval, belt);
		if (!danger) {
			judged.Remove(o);
			ignored.Remove(o);
			return false;
		}
		if (!judged.Contains(o)) {
			judged.Add(o);
			if (Random.Range(0f, 1f) < stupidity) {
				ignored.Add(o);
			}
		}
		return !ignored.Contains(o);
	}

	bool IsDanger(Obstacle o, Vector2 myPos, float interval, float belt) {
		float toActivate = o.TimeToActivate(myPos);
		// -1 means the obstacle has no timing to read.
		if (toActivate < 0) {
			return false;
		}
		Vector2 zone = o.GetDangerZone(myPos);
		// -1,-1 means nothing dangerous right now (a mole with no bullet out).
		if (zone == -Vector2.one) {
			return false;
		}
		float step = Settings.stepSize;
		// Only a zone reaching the worm, or the ground just ahead of its head, matters.
		if (zone.y < myPos.x || zone.x > myPos.y + step + margin) {
			return false;
		}
		float toDeactivate = o.TimeToDeactivate(myPos);
		if (!o.canStayUnbended) {
			// Stay bent from one move before it arrives until it has passed.
			return toDeactivate > 0 || toActivate < interval + safeTime;
		}
		// The unbend stays short of the zone, or the worm is already in it and must crawl out.
		if (myPos.y + step <= zone.x || myPos.y > zone.x) {
			return false;
		}
		if (toDeactivate > 0) {
			return true;
		}
		// Entering is safe only if the tail clears the zone before it acts. The tail moves one
		// step every two moves, less the belt's pull.
		float advance = step / (2 * interval) - belt;
		if (advance <= 0) {
			return true;
		}
		return toActivate < (zone.y - myPos.x) / advance + safeTime;
	}

	/// <summary>
	/// Speed of the fastest running belt under the worm, 0 if none.
	/// </summary>
	float BeltSpeed() {
		float v = 0;
		List<Conveyor> belts = Conveyor.GetAll();
		for (int i = 0; i < belts.Count; i++) {
			if (belts[i].IsWormHere(worm) && belts[i].TimeToTurnOff() > 0) {
				v = Mathf.Max(v, belts[i].speed);
			}
		}
		return v;
	}
}
