// Stand-in for the Unity engine (UnityEngine): Camera, Renderer, SpriteRenderer, MeshRenderer, Sprite,
// Texture2D, CanvasRenderer. They hold values only; bounds come from sprite sizes and transforms. No rendering.
namespace UnityEngine {
	public sealed class Texture2D : Object {
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object {
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; } // in pixels from the rect's corner
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

		Sprite() { }
		// pivot is normalized (0..1) in the rect, as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
		Bounds m_LocalBounds;
		// Settable as in Unity 2021.2+; the host gives a MeshRenderer its size this way.
		public Bounds localBounds { get => LocalBounds(); set => m_LocalBounds = value; }
		internal virtual Bounds LocalBounds() => m_LocalBounds;
		public Bounds bounds { get { Bounds b = localBounds; return Physics2D.WorldBox(transform, b.center, b.size); } }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		internal override Bounds LocalBounds() => sprite == null ? new Bounds() : sprite.bounds;
	}

	public class MeshRenderer : Renderer { }

	public class CanvasRenderer : Component {
		public void SetColor(Color color) { } // only drawing would use it
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;

		// The first enabled live camera tagged MainCamera, else the first enabled live camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>()) {
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
	}
}
