/*
 * Scrolls a group of cloud sprites left and wraps it to the right side of the camera view once it
 * has fully left on the left. Start measures half the view width and the widest sprite extents on
 * each side of the pivot.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    public float speed = 1.0f;
    public Camera cam;

    float width;
    float right;
    float left;

    // Start is called before the first frame update
    void Start()
    {
        // orthographicSize is half the view height, so this is half the view width: size 5 on a
        // 16:9 screen gives about 8.9.
        width = cam.orthographicSize * Screen.width / Screen.height;

        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        right = 0;
        for(int i=0; i<srs.Length; i++)
        {
            // A 200-pixel sprite with pivot at 50 and 100 pixels per unit reaches 1.5 units right
            // and 0.5 left of its position.
            float relativePivot = srs[i].sprite.pivot.x / srs[i].sprite.rect.width;
            float pixelR = (1.0f - relativePivot) * srs[i].sprite.rect.width / srs[i].sprite.pixelsPerUnit;
            float pixelL = relativePivot * srs[i].sprite.rect.width / srs[i].sprite.pixelsPerUnit;

            right = Mathf.Max(right, pixelR);
            left = Mathf.Max(left, pixelL);
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.left * speed * Time.deltaTime);
        float maxx = transform.position.x + right;

        float camx = cam.transform.position.x - width;
        // Once the right edge is over a unit left of the view, the group jumps a unit past the
        // right edge, shifted by its left extent.
        if (maxx + 1 < camx)
        {
            Vector3 p = transform.position;
            p.x = cam.transform.position.x + width + left + 1.0f;
            transform.position = p;
        }
    }
}
