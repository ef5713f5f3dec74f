using UnityEngine;

/// <summary>
/// The background, a child of the camera: stretches its sprite to fill the camera's view.
/// </summary>
public class BGFitter : MonoBehaviour {

	Camera cam;
	SpriteRenderer sr;

	void Start () {
		cam = GetComponentInParent<Camera>();
		sr = GetComponent<SpriteRenderer>();
	}

	// Fits every frame, since the level may change the sprite after this starts.
	void LateUpdate () {
		Sprite sprite = sr.sprite;
		if (sprite == null) {
			return;
		}
		float height = 2 * cam.orthographicSize;
		float width = height * cam.aspect;
		transform.localScale = new Vector3(width * sprite.pixelsPerUnit / sprite.rect.width, height * sprite.pixelsPerUnit / sprite.rect.height, 1);
	}
}
