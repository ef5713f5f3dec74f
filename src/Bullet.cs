using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 2.0f;
    bool used;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Translate uses local space, so a rotated bullet travels along its own left axis.
        transform.Translate(Vector3.left * speed * Time.deltaTime);

        // Removed once it passes world x -10.
        if (transform.position.x < -10.0f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Several worm colliders may overlap the bullet, but it kills only once.
        if (used) return;

        Worm worm = other.GetComponentInParent<Worm>();
        if (worm == null)
        {
            return;
        }

        used = true;
        worm.Die();
    }
}
