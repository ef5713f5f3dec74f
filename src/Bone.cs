/*
 * Projectile that arcs toward the first Worm found, kills at most one worm it touches, and is
 * removed once below y -5. Start chooses gravity scale and launch speed so the arc peaks at
 * maxHeight halfway through flighttime, and a solid collision strips its colliders so it drops
 * away.
 */
using UnityEngine;

public class Bone : MonoBehaviour
{
    Rigidbody2D rb;
    bool used;

    public float flighttime = 4.0f;
    float rotSpeed = 2.0f;
    float maxHeight = 3.5f;

    // Start is called before the first frame update
    void Start()
    {
        // Detached from its spawner so it moves in world space.
        transform.SetParent(null);

        rb = GetComponent<Rigidbody2D>();

        Worm target = FindObjectOfType<Worm>();
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 tp = target.transform.position;

        // the x-axis
        float vx = (tp.x - transform.position.x) / flighttime;

        float halftime = flighttime/2.0f;
        // With flighttime 4 and maxHeight 3.5: halftime 2, g = 7/4 = 1.75, launch speed up 3.5,
        // peaking 3.5 units up after 2 s.
        float g = 2 * maxHeight / (halftime * halftime);
        float y0 = g * halftime;

        // Scales world gravity so the body falls with exactly g.
        rb.gravityScale = Mathf.Abs(g / Physics2D.gravity.y);
        float vy = y0 * halftime - Mathf.Abs(Physics2D.gravity.y * rb.gravityScale) * halftime * halftime / 2.0f;
        
        Debug.Log(y0 + " " + flighttime + " " + vy + " " + rb.gravityScale);

        rb.angularVelocity = 360.0f * rotSpeed;
        // Horizontal speed is 95% of what would reach the target's x in flighttime.
        rb.velocity = new Vector2(0.95f * vx, y0);
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.y < -5.0f)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D()
    {
        // Removing every collider on the first solid hit lets it fall through everything and ends
        // its trigger kills.
        Collider2D[] cols = GetComponents<Collider2D>();
        for(int i=0; i<cols.Length; i++)
        {
            Destroy(cols[i]);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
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
