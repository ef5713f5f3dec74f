/*
 * Cargo hangs still until Unmount lets it fall, kills any worm entering its trigger, and on its
 * first solid landing plays a sound and starts Blink. Blink marks it safe, flashes its alpha while
 * fading out over about a second, then destroys it. It is also destroyed below y -10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cargo : MonoBehaviour
{
    Rigidbody2D rb;
    SpriteRenderer sr;
    bool safe = false;

    public float speed = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Kinematic and non-rotating while hanging, so nothing moves it until Unmount.
        rb.isKinematic = true;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;

        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.y < -10.0f)
        {
            Destroy(gameObject);
        }
    }

    public void Unmount()
    {
        rb.isKinematic = false;
        // Speed is used as the gravity scale, so it sets how fast the cargo falls.
        rb.gravityScale = speed;
    }

    private void OnCollisionEnter2D()
    {
        // Contacts while still hanging, or once fading, make no sound and do not start fading.
        if (rb.isKinematic || safe)
        {
            return;
        }

        // Volume uses only horizontal distance to the camera: 3 units gives 0.25; beyond 9 units
        // it is muted.
        float vol = 1.0f / (1.0f + 1.0f * Mathf.Abs((Camera.main.transform.position - transform.position).x));
        if (vol < 0.1f)
        {
            vol = 0.0f;
        }
        // Int Random.Range excludes 6, so one of the first six clips plays.
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.cargoSFX[Random.Range(0, 6)], false, false, vol);

        StartCoroutine(Blink());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (safe)
        {
            return;
        }

        Worm worm = other.GetComponentInParent<Worm>();
        if (worm != null)
        {
            worm.Die();
        }
    }

    /// <summary>
    /// Alpha a swings between 0 and 1 at 8 per second, about an eighth of a second per swing,
    /// scaled by maxa, which drops 1 per second; when maxa reaches zero the cargo is destroyed.
    /// </summary>
    IEnumerator Blink()
    {
        // Set first so triggers and later collisions are ignored for the whole fade.
        safe = true;
        float maxa = 1.0f;
        float a = 1.0f;
        Color c = sr.color;

        while (maxa > 0)
        {
            while (a > 0)
            {
                a -= 8.0f * Time.deltaTime;
                if (a < 0)
                {
                    a = 0;
                }

                c.a = a * maxa;
                sr.color = c;

                yield return null;

                maxa -= Time.deltaTime;
                if (maxa < 0)
                {
                    maxa = 0;
                }
            }

            // Ends after the fade-out half when maxa ran out there, skipping the fade-in.
            if (maxa <= 0)
            {
                break;
            }

            while (a < 1.0f)
            {
                a += 8.0f * Time.deltaTime;
                if (a > 1.0f)
                {
                    a = 1.0f;
                }

                c.a = a * maxa;
                sr.color = c;

                yield return null;

                maxa -= Time.deltaTime;
                if (maxa < 0)
                {
                    maxa = 0;
                }
            }
        }

        Destroy(gameObject);
    }
}
