using System.Collections.Generic;
using UnityEngine;

public class BrokenWorm : MonoBehaviour
{
    public SpriteRenderer blood;
    public List<Sprite> sprites;

    private int currSprite;
    float interval = 0.2f;
    /// <summary>
    /// The first sprite swap comes after 0.1 s, and each later swap after interval.
    /// </summary>
    float timer = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                ChangeSprite();
            }
        }
    }

    public void ChangeSprite()
    {
        // Wraps to the first sprite. sprites must not be empty, because % 0 throws.
        currSprite = (currSprite + 1) % sprites.Count;
        blood.sprite = sprites[currSprite];
        timer = interval;
    }
}
