// Stand-in for the Unity engine (UnityEngine): Camera, Renderer, SpriteRenderer, MeshRenderer, Sprite,
// Texture2D, CanvasRenderer. They hold values only; bounds come from sprite sizes and transforms. No rendering.
namespace UnityEngine {
	public sealed class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; } // in pixels from the rect's corner
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

		Sprite() { }
		// pivot is normalized (0..1) in the rect, as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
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
		Color m_Color = Color.white;
		public void SetColor(Color color) => m_Color = color;
		public Color GetColor() => m_Color;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public bool orthographic = true;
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

		// Plain orthographic mapping: the view is 2*orthographicSize high around the camera's x, y.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
	}
}
