/*
 * Axe is an obstacle driven by a DragonBones armature. Start aims it at a worm and loops an idle
 * animation; Update starts the swing animation preDelay seconds after activation, plays two swing
 * sounds per cycle with volume falling by distance, and reads the animation time. TimeToActivate
 * and TimeToDeactivate turn that time into seconds until the blade becomes deadly or clears. Any
 * worm entering its trigger dies.
 */
using UnityEngine;
using DragonBones;

public class Axe : Obstacle
{
    UnityArmatureComponent anim;
    float currAnimTime;
    bool waitingSFX1 = true;
    bool waitingSFX2 = true;

    void Start()
    {
        // A negative distance makes the check in Update pass at once, so the axe starts as soon as
        // it is ready and has a target.
        activationDistance = -1.0f;

        anim = GetComponent<UnityArmatureComponent>();
        // Until activated the armature loops animation index 1; DoActivate switches to index 0.
        anim.animation.Play(anim.animation.animationNames[1], -1);
        anim.AddEventListener("loopComplete", OnComplete);

        // The first worm found becomes the target, then any later worm without a WormBot replaces
        // it, so a non-bot worm is preferred.
        var objs = FindObjectsOfType<Worm>();
        for (int i = 0; i < objs.Length; i++)
        {
            if (target == null)
            {
                target = objs[i].transform;
            }
            else if (objs[i].GetComponent<WormBot>() == null)
            {
                target = objs[i].transform;
            }
        }
    }

    void DoActivate()
    {
        anim.animation.Play(anim.animation.animationNames[0], -1);
    }

    void OnComplete(string str, EventObject obj)
    {
        if (obj.animationState.name.Equals(anim.animation.animationNames[0]))
        {
            waitingSFX2 = true;
        }
    }

    void Update()
    {
        currAnimTime = anim.animation.lastAnimationState.currentTime;

        if (!activated && target != null && readyToGo)
        {
            if (activationDistance < 0.0f || (transform.position - target.position).x <= activationDistance)
            {
                activated = true;
                Invoke("DoActivate", preDelay);
            }
        }

        // Volume is 1/(1+d): at 4 units it is 0.2, and beyond 9 units it falls under 0.1 and is
        // muted.
        float vol = target == null ? 0.0f : 1.0f / (1.0f + 1.0f * ((target.position - transform.position).magnitude));
        if (vol < 0.1f)
        {
            vol = 0.0f;
        }

        // The first sound plays once while the animation time is between 1.3 and 2.0, and is
        // rearmed after time passes 2.1.
        if (waitingSFX1)
        {
            if (currAnimTime > 1.3f
                && currAnimTime < 2.0f)
            {
                // Random.Range with ints excludes the upper bound, so one of the first four clips
                // is picked.
                MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.axeSFX[UnityEngine.Random.Range(0,4)], false, false, vol);
                waitingSFX1 = false;
            }
        }
        else
        {
            if (currAnimTime > 2.1f)
            {
                waitingSFX1 = true;
            }
        }

        // The second sound plays once after 3.5 and is rearmed only by OnComplete when a loop of
        // animation 0 ends.
        if (waitingSFX2)
        {
            if (currAnimTime > 3.5f)
            {
                MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.axeSFX[UnityEngine.Random.Range(0,4)], false, false, vol);
                waitingSFX2 = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Worm worm = other.GetComponentInParent<Worm>();
        if (worm != null)
        {
            worm.Die();
        }
    }

    /// <summary>
    /// At 1.0 s this returns 0.65; at 3.0 s it returns 0.7; results stay within 0 to 1.65.
    /// </summary>
    public override float TimeToActivate(Vector2? myPos = null)
    {
        if (currAnimTime < 2.2f)
        {
            return Mathf.Clamp(1.65f - currAnimTime, 0.0f, 1.65f);
        }

        return Mathf.Clamp(3.7f - currAnimTime, 0.0f, 1.65f);
    }

    /// <summary>
    /// At 1.9 s this returns 0.2 and at 3.9 s 0.25; from 2.1 to 3.75 and up to 1.65 it returns 0.
    /// </summary>
    public override float TimeToDeactivate(Vector2? myPos = null)
    {
        if (currAnimTime > 3.75f)
        {
            return Mathf.Clamp(4.15f - currAnimTime, 0.0f, 4.0f);
        }
        else if (currAnimTime > 2.1f)
        {
            return 0.0f;
        }
        else if (currAnimTime > 1.65f)
        {
            return Mathf.Clamp(2.1f - currAnimTime, 0.0f, 4.0f);
        }

        return 0.0f;
    }

    public override void ApplyParameter(Parameter parameter)
    {
        if (parameter == null)
        {
            return;
        }

        // Only a float PreDelay parameter is used; anything else is ignored.
        if (parameter.name == "PreDelay" && parameter.type == Parameter.Type.Float)
        {
            preDelay = (float)parameter.value;
        }
    }
}
