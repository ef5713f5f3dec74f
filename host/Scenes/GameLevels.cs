// The Game scene's assets: the obstacle prefabs with their editors' parameters, and the level data.
// The ground's top is at y 2; the worm's colliders reach up to y 2.5 (see GameWorm).
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

/// <summary>
/// Stands in for an armature bone that carries a hitbox (the axe's blade, the spikes' points): the
/// collider is on only while the armature plays one of the states within that state's time window.
/// </summary>
public class ArmatureHitbox : MonoBehaviour {
	public UnityArmatureComponent anim;
	public Collider2D hitbox;
	public string[] states;
	public Vector2[] windows;

	void Update() {
		DragonBones.AnimationState s = anim.animation.lastAnimationState;
		bool on = false;
		for (int i = 0; i < states.Length; i++)
			on |= s != null && s.name == states[i] && s.currentTime >= windows[i].x && s.currentTime < windows[i].y;
		hitbox.enabled = on;
	}
}

public static partial class Scenes {

	static BoxCollider2D Box(GameObject go, float w, float h, float x, float y, bool trigger) {
		BoxCollider2D b = go.AddComponent<BoxCollider2D>();
		b.size = new Vector2(w, h);
		b.offset = new Vector2(x, y);
		b.isTrigger = trigger;
		return b;
	}

	static CircleCollider2D Circle(GameObject go, float r, bool trigger) {
		CircleCollider2D c = go.AddComponent<CircleCollider2D>();
		c.radius = r;
		c.isTrigger = trigger;
		return c;
	}

	static Rigidbody2D Body(GameObject go, bool kinematic) {
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.isKinematic = kinematic;
		return rb;
	}

	static List<Sprite> Sprites(int n, int w, int h) {
		List<Sprite> l = new List<Sprite>();
		for (int i = 0; i < n; i++)
			l.Add(Build.Sprite(w, h));
		return l;
	}

	static void Hitbox(UnityArmatureComponent anim, float w, float h, params (string state, float from, float to)[] windows) {
		GameObject go = Build.Go("Hitbox", anim.transform);
		ArmatureHitbox hb = go.AddComponent<ArmatureHitbox>();
		hb.anim = anim;
		hb.hitbox = Box(go, w, h, 0, h / 2, true);
		hb.hitbox.enabled = false;
		hb.states = new string[windows.Length];
		hb.windows = new Vector2[windows.Length];
		for (int i = 0; i < windows.Length; i++) {
			hb.states[i] = windows[i].state;
			hb.windows[i] = new Vector2(windows[i].from, windows[i].to);
		}
		// A body on the obstacle, so the child's trigger messages reach the obstacle's script.
		Body(anim.gameObject, true);
	}

	static Parameter P(string name, float v) {
		Parameter p = new Parameter { name = name, type = Parameter.Type.Float };
		p.value = v;
		return p;
	}

	/// <summary>
	/// An obstacle editor of the scene: its parameter list and each prefab's values, applied to the
	/// prefabs as the designer's Apply did.
	/// </summary>
	static ObstacleEditor Editor(string name, Transform parent, Obstacle[] prefabs, params Parameter[][] values) {
		ObstacleEditor e = Build.Add<ObstacleEditor>(name + "Editor", parent);
		e.Name = name;
		e.parameters = new List<Parameter>();
		foreach (Parameter p in values[0])
			e.parameters.Add(P(p.name, (float)p.value));
		e.prefabs = new List<Obstacle>(prefabs);
		e.numPrefabs = prefabs.Length;
		e.prefabsParameters = new List<ParametersList>();
		foreach (Parameter[] v in values)
			e.prefabsParameters.Add(new ParametersList { list = new List<Parameter>(v) });
		e.Apply();
		return e;
	}

	static Mole0 MolePrefab(string name, string shot) {
		UnityArmatureComponent a = Build.Armature(name, null, 0, 2, ("idle", 0.5f), ("attack", 1), ("hide", 0.6f));
		Mole0 mole = a.gameObject.AddComponent<Mole0>();
		Box(a.gameObject, 0.8f, 0.8f, 0, 0.4f, true);
		GameObject b;
		if (shot == "Bone") {
			b = Build.Sprite("Bone", a.transform, -0.5f, 0.6f, 30, 30).gameObject;
			b.AddComponent<Bone>();
			Body(b, false);
			Circle(b, 0.15f, false);
		}
		else {
			// A low shot: under the bent worm's arch (y 2.28), above its feet (y 2.05).
			b = Build.Sprite(shot, a.transform, -0.7f, 0.16f, 30, 16).gameObject;
			Box(b, 0.3f, 0.16f, 0, 0, true);
			if (shot == "Plasma") {
				Plasma p = b.AddComponent<Plasma>();
				p.ray = Build.Sprite("Ray", b.transform, 0, 0.5f, 10, 100);
				p.ray.gameObject.SetActive(false);
				p.sprites = Sprites(3, 10, 100);
			}
			else
				b.AddComponent<Bullet>();
		}
		b.SetActive(false);
		mole.bulletPrefab = b;
		mole.stones = Build.Go("Stones", a.transform);
		for (int i = 0; i < 3; i++) {
			GameObject s = Build.Sprite("Stone", mole.stones.transform, -0.3f + 0.3f * i, 0.4f, 20, 20).gameObject;
			OneShotForce f = s.AddComponent<OneShotForce>();
			f.rb = Body(s, false);
			Circle(s, 0.1f, false);
			f.force = new Vector2(-100 + 100 * i, 250);
			f.torque = 5;
		}
		mole.stones.SetActive(false);
		return mole;
	}

	/// <summary>
	/// The obstacle prefabs by name, parameters set through their editors.
	/// </summary>
	static Dictionary<string, GameObject> ObstaclePrefabs() {
		Transform editors = Build.Go("ObstacleEditors").transform;

		UnityArmatureComponent a = Build.Armature("Axe", null, 0, 2, ("swing", 4.2f), ("idle", 1));
		Axe axe = a.gameObject.AddComponent<Axe>();
		axe.canStayUnbended = true;
		// The blade sweeps the ground twice a swing.
		Hitbox(a, 0.8f, 1.2f, ("swing", 1.65f, 2.1f), ("swing", 3.75f, 4.15f));
		Editor("Axe", editors, new Obstacle[] { axe }, new[] { P("PreDelay", 0.5f) });

		a = Build.Armature("Spikes", null, 0, 2, ("hide", 0.3f), ("show", 0.2f), ("shown", 1), ("idle", 1));
		Spikes spikes = a.gameObject.AddComponent<Spikes>();
		spikes.canStayUnbended = true;
		Hitbox(a, 0.9f, 0.6f, ("show", 0, 1000), ("hide", 0, 0.2f));
		Editor("Spikes", editors, new Obstacle[] { spikes }, new[] { P("PreDelay", 1), P("OffTime", 2), P("OnTime", 1.5f) });

		// The boulder's hub rolls on a rail above the worm; its rim, open at the bottom as placed,
		// crushes the worm anywhere but at the placed spot, where the gap passes over it.
		GameObject rockSet = Build.Go("Rock");
		Rock rock = Build.Sprite("Boulder", rockSet.transform, 0, 4.82f, 560, 560).gameObject.AddComponent<Rock>();
		Body(rock.gameObject, false);
		Circle(rock.gameObject, 2.17f, false);
		for (int k = 2; k < 15; k++) {
			float ang = (-90 + 22.5f * k) * Mathf.Deg2Rad;
			Circle(Build.Go("Rim", rock.transform, 2.02f * (float)System.Math.Cos(ang), 2.02f * (float)System.Math.Sin(ang)), 0.8f, true);
		}
		// The rail runs from where the boulder starts to a little past the placed spot; off it the
		// boulder drops to the ground and rolls on.
		Box(Build.Go("Rail", rockSet.transform, 5.5f, 2.6f), 23, 0.1f, 0, 0, false);
		Editor("Rock", editors, new Obstacle[] { rock }, new[] { P("Activation Dist", 20), P("Speed", 4) });

		Mole0 mole = MolePrefab("Mole", "Bullet"), plasma = MolePrefab("MolePlasma", "Plasma"), bone = MolePrefab("MoleBone", "Bone");
		Editor("Mole", editors, new Obstacle[] { mole, plasma, bone },
			new[] { P("Activation Dist", 8), P("PreDelay", 0), P("Frequency", 2.5f), P("BulletSpeed", 2) },
			new[] { P("Activation Dist", 8), P("PreDelay", 0), P("Frequency", 2.5f), P("BulletSpeed", 1.5f), P("LightingFreq", 1.2f) },
			new[] { P("Activation Dist", 8), P("PreDelay", 0), P("Frequency", 3), P("GrenadeSpeed", 2) });

		// The idle loop outlasts the drop frequency, as each idle loop restarts the drop cycle.
		a = Build.Armature("Crane", null, 0, 2, ("idle", 3.5f), ("drop", 1));
		Crane crane = a.gameObject.AddComponent<Crane>();
		crane.canStayUnbended = true;
		crane.mountPoint = Build.Go("MountPoint", a.transform, 0, 4).transform;
		crane.cargos = new List<Cargo>();
		foreach (string n in new[] { "Crate", "Barrel" }) {
			GameObject c = Build.Sprite(n, a.transform, 0, 4, 80, 80).gameObject;
			Body(c, true);
			Box(c, 0.8f, 0.8f, 0, 0, false);
			crane.cargos.Add(c.AddComponent<Cargo>());
			c.SetActive(false);
		}
		Editor("Crane", editors, new Obstacle[] { crane }, new[] { P("PreDelay", 0), P("Speed", 1), P("Frequency", 2.5f) });

		Conveyor belt = Build.Sprite("Conveyor", null, 0, 2.05f, 300, 10).gameObject.AddComponent<Conveyor>();
		Box(belt.gameObject, 3, 0.1f, 0, 0, true);
		belt.sprites = Sprites(3, 300, 10);
		Editor("Conveyor", editors, new Obstacle[] { belt }, new[] { P("PreDelay", 0), P("OffTime", 1), P("OnTime", 2), P("Speed", 1) });

		Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		foreach (Component c in new Component[] { axe, spikes, rockSet.transform, mole, plasma, bone, crane, belt }) {
			EngineRunner.Prefab(c.gameObject);
			prefabs[c.name] = c.gameObject;
		}
		return prefabs;
	}

	static ObstacleParams Cell(TileEditor.TileType type, float x, GameObject prefab = null) {
		return new ObstacleParams { type = type, coord = new Vector2(x, 2), prefab = prefab };
	}

	static LevelData.ParalaxObject Layer(int w, int h, float height, float minGap, float maxGap) {
		return new LevelData.ParalaxObject { sprite = Build.Sprite(w, h), height = height, minGap = minGap, maxGap = maxGap, autoDepth = true };
	}

	static LevelData Level(int zone, int starTime, int reward, int seed, int length, params ObstacleParams[] cells) {
		LevelData d = ScriptableObject.CreateInstance<LevelData>();
		d.name = "Level" + seed;
		d.zone = zone;
		d.starTime = starTime;
		d.reward = reward;
		d.seed = seed;
		d.fieldSize = new Vector2(length, 10);
		d.clouds = zone == 0;
		d.background = Build.Sprite(1280, 720);
		d.ground = Build.Sprite(100, 100);
		d.grass = Sprites(3, 100, 30);
		if (zone == 0)
			d.trash = Sprites(2, 50, 50);
		d.parallaxObjects.Add(Layer(400, 150, 1.5f, 0, 1));
		d.parallaxObjects.Add(Layer(200, 300, 1, 0.5f, 2));
		d.parallaxObjects.Add(new LevelData.ParalaxObject { sprite = Build.Sprite(300, 100), height = 0.5f, upToDown = true, maxGap = 3, minGap = 1, depth = 0.8f, sortingOrder = -1 });
		if (zone == 1)
			d.parallaxObjects.Add(new LevelData.ParalaxObject { sprite = Build.Sprite(500, 400), adjustHeight = true, depth = 0.9f, sortingOrder = -6 });
		d.cells.AddRange(cells);
		return d;
	}

	/// <summary>
	/// Twelve levels over two zones, one for each icon of the map: the first three place every
	/// obstacle, a stop for the tank and the finish; the later ones reuse their courses.
	/// </summary>
	static List<LevelData> GameLevels(Dictionary<string, GameObject> p) {
		TileEditor.TileType o = TileEditor.TileType.Obstacle, stop = TileEditor.TileType.StopTank, fin = TileEditor.TileType.Finish;
		ObstacleParams[] a = { Cell(o, 6, p["Spikes"]), Cell(o, 10, p["Conveyor"]), Cell(o, 15, p["Axe"]), Cell(stop, 18), Cell(fin, 22) };
		ObstacleParams[] b = { Cell(o, 12, p["Mole"]), Cell(o, 20, p["Rock"]), Cell(stop, 24), Cell(fin, 28) };
		ObstacleParams[] c = { Cell(o, 8, p["Crane"]), Cell(o, 16, p["MolePlasma"]), Cell(o, 24, p["MoleBone"]), Cell(stop, 28), Cell(fin, 32) };
		return new List<LevelData> {
			Level(0, 20, 50, 11, 24, a),
			Level(0, 30, 100, 22, 30, b),
			Level(1, 40, 150, 33, 34, c),
			Level(1, 20, 60, 44, 24, a),
			Level(1, 30, 110, 55, 30, b),
			Level(0, 40, 160, 66, 34, c),
			Level(0, 18, 70, 77, 24, a),
			Level(1, 28, 120, 88, 30, b),
			Level(1, 38, 170, 99, 34, c),
			Level(0, 18, 80, 110, 24, a),
			Level(0, 28, 130, 121, 30, b),
			Level(1, 38, 200, 132, 34, c),
		};
	}
}
