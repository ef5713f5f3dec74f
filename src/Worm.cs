using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The worm. Each move toggles bent and unbent: bending pulls the tail (the transform) one step
/// forward while the head stays, unbending pushes the head one step forward, so a bend and an
/// unbend advance the whole worm one step. The unbent colliders are off while bent, so a low
/// bullet passes under the arch.
/// </summary>
public class Worm : MonoBehaviour {

	[System.Serializable]
	public class OnDeath : UnityEvent<Worm> {

	}

	public UnityEvent onDeath;
	public OnDeath onDeath2;

	public bool disableControl;
	/// <summary>
	/// A bot worm: screen presses don't move it.
	/// </summary>
	public bool ai;
	public bool immortal;
	public bool withShield;
	public bool isBent;

	/// <summary>
	/// Unbent length from the tail (the transform) to the head; bent, the head is one step nearer.
	/// </summary>
	public float length = 1f;

	public SpriteRenderer sr;
	public Sprite unbent;
	public Sprite half;
	public Sprite bent;
	public Collider2D[] unbentColliders;
	public Collider2D[] bentColliders;
	public GameObject shield;
	/// <summary>
	/// Template of the remains; a copy is left where the worm dies.
	/// </summary>
	public BrokenWorm brokenWorm;

	int taps;
	float nextMove;
	float halfTimer;
	float blinkTimer;
	float blinkPeriod = 0.1f;

	void Start () {
		ApplyState();
	}

	void Update () {
		if (!disableControl && !ai && Input.GetMouseButtonDown(0)) {
			OnPointerDown();
		}
		if (taps > 0 && Time.time >= nextMove) {
			taps--;
			Move();
		}
		// The half sprite shows for the first half of the cooldown after a move.
		if (halfTimer > 0) {
			halfTimer -= Time.deltaTime;
			if (halfTimer <= 0) {
				sr.sprite = isBent ? bent : unbent;
			}
		}
		if (blinkTimer > 0) {
			blinkTimer -= Time.deltaTime;
			// Shown and hidden in turns every blinkPeriod, and shown again at the end.
			bool visible = blinkTimer <= 0 || (int)(blinkTimer / blinkPeriod) % 2 == 0;
			SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < srs.Length; i++) {
				srs[i].enabled = visible;
			}
		}
	}

	/// <summary>
	/// Queues a move; it runs at once if the cooldown is over, else as soon as it is. Refused while
	/// control is disabled.
	/// </summary>
	public void Tap() {
		if (disableControl) {
			return;
		}
		if (Time.time >= nextMove) {
			Move();
		} else {
			taps++;
		}
	}

	public void DropTaps() {
		taps = 0;
	}

	/// <summary>
	/// The player's press: one move at once, whatever disableControl and the cooldown say.
	/// </summary>
	public void OnPointerDown() {
		Move();
	}

	void Move() {
		nextMove = Time.time + Settings.coolDown;
		isBent = !isBent;
		if (isBent) {
			transform.position += Settings.stepSize * Vector3.right;
		}
		ApplyState();
		sr.sprite = half;
		halfTimer = Settings.coolDown / 2;
	}

	void ApplyState() {
		sr.sprite = isBent ? bent : unbent;
		for (int i = 0; i < unbentColliders.Length; i++) {
			unbentColliders[i].enabled = !isBent;
		}
		for (int i = 0; i < bentColliders.Length; i++) {
			bentColliders[i].enabled = isBent;
		}
	}

	public bool IsBended() {
		return isBent;
	}

	/// <summary>
	/// Tail x in x and head x in y, the myPos the obstacles' timing methods take.
	/// </summary>
	public Vector2 GetPos() {
		float tail = transform.position.x;
		return new Vector2(tail, tail + length - (isBent ? Settings.stepSize : 0));
	}

	public void Applyskin(Shop.Skin skin) {
		unbent = skin.unbent;
		half = skin.half;
		bent = skin.bent;
		sr.sprite = isBent ? bent : unbent;
	}

	public void Shield(bool on) {
		withShield = on;
		shield.SetActive(on);
	}

	/// <summary>
	/// Safe from Die for the given seconds while the sprites flicker.
	/// </summary>
	public void Blink(float time) {
		blinkTimer = time;
	}

	/// <summary>
	/// Ignored while immortal or blinking; a shield is used up instead of the life.
	/// Otherwise the worm leaves its remains, deactivates, then raises both death events, so a
	/// listener may revive it at once.
	/// </summary>
	public void Die() {
		if (immortal || blinkTimer > 0) {
			return;
		}
		if (withShield) {
			Shield(false);
			return;
		}
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.wormDeath);
		BrokenWorm remains = Instantiate(brokenWorm);
		remains.transform.position = transform.position;
		remains.gameObject.SetActive(true);
		gameObject.SetActive(false);
		if (onDeath != null) {
			onDeath.Invoke();
		}
		if (onDeath2 != null) {
			onDeath2.Invoke(this);
		}
	}
}
