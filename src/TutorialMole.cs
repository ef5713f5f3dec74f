/*
 * Runs a standalone mole that pops up, shoots and hides for good once the worm touches it. Start
 * registers the animation listeners and loops idle animation 0. When an idle loop ends, Play is
 * scheduled 2.5 s later. When the shooting animation 1 starts, Shoot is scheduled for 0.4 s, and
 * when it ends the mole returns to idle. After Hide, the next loop completion plays animation 2
 * and shows the stones, and the end of animation 2 removes the listener and destroys the mole.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class TutorialMole : MonoBehaviour
{
    private UnityArmatureComponent anim;
    public GameObject bulletPrefab;
    public GameObject stones;

    private bool hide;

    private float delay = 0.4f;
    // Use this for initialization
    void Start()
    {
        anim = GetComponent<UnityArmatureComponent>();
        anim.AddEventListener(EventObject.LOOP_COMPLETE, OnComplete);
        anim.AddEventListener(EventObject.START, OnStart);

        anim.animation.Play(anim.animation.animationNames[0], -1);
    }

    public void Play()
    {
        anim.animation.Play(anim.animation.animationNames[1], -1);
    }

    public void Shoot()
    {
        // The clone is fired from the template's position, and the template itself stays in place
        // for the next shot.
        var bullet = GameObject.Instantiate(bulletPrefab);
        bullet.SetActive(true);
        bullet.transform.SetParent(null);
        bullet.transform.position = bulletPrefab.transform.position;
    }

    private void OnComplete(string str, EventObject obj)
    {
        if (obj.animationState.name.Equals(anim.animation.animationNames[2]))
        {
            anim.RemoveEventListener(EventObject.LOOP_COMPLETE, OnComplete);
            Destroy(this.gameObject);
        }
        else
        {
            if (hide)
            {
                anim.animation.Play(anim.animation.animationNames[2], -1);
                stones.SetActive(true);
            }
            else
            {
                if (obj.animationState.name.Equals(anim.animation.animationNames[1]))
                {
                    anim.animation.Play(anim.animation.animationNames[0], -1);
                }
                else if (!IsInvoking("Play"))
                {
                    Invoke("Play", 0.5f + 2);
                }
            }
        }
    }

    private void OnStart(string str, EventObject obj)
    {
        if (obj.animationState.name.Equals(anim.animation.animationNames[1]))
        {
            Invoke("Shoot", delay);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Hide()
    {
        CancelInvoke("Play");
        hide = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The worm can trigger Hide only once. Later contacts are ignored.
        if (hide)
        {
            return;
        }

        var worm = other.GetComponentInParent<Worm>();
        if (worm == null)
        {
            return;
        }

        Hide();
    }
}
