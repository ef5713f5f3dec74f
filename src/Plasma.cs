/*
 * A Bullet whose ray sprite blinks in a loop: it is hidden for rayOffTime, then shown and stepped
 * through sprites every rayFrameTime until rayOnTime has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plasma : Bullet
{
    public SpriteRenderer ray;
    public List<Sprite> sprites;
    
    public float rayOffTime = 2.0f;
    float _rayOnTime = 0.2f;
    public float rayOnTime { get { return _rayOnTime; } private set { } }

    float rayFrameTime = 0.05f;

    private void Start()
    {
        StartCoroutine(Ray());
    }

    IEnumerator Ray()
    {
        while (true)
        {
            yield return new WaitForSeconds(rayOffTime);

            float timer = 0;
            int ind = 0;
            ray.gameObject.SetActive(true);
            // With the defaults of 0.2 and 0.05 this shows about four frames, and ind wraps around
            // the list.
            while (timer < rayOnTime)
            {
                ray.sprite = sprites[ind];
                yield return new WaitForSeconds(rayFrameTime);
                timer += rayFrameTime;
                ind = (ind + 1) % sprites.Count;
            }
            ray.gameObject.SetActive(false);
        }
    }
}
