/*
 * Runs a spike trap obstacle that pops out and retracts in a timed cycle once the tracked worm
 * comes close enough. Start loops animation 3 and picks a target. Update activates the trap once,
 * which starts the Job coroutine. Job waits preDelay, then alternates the off and on phases,
 * keeping timer, started and hided current. TimeToActivate and TimeToDeactivate read that state to
 * predict the spikes' timing. Each pop-out and retract plays a sound that gets quieter with
 * horizontal distance from the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;

public class Spikes : Obstacle
{
    private UnityArmatureComponent anim;

    private float timer;
    private bool started;
    private bool hided = true;

    public float onTime = 2f;
    public float offTime = 2f;
    // Use this for initialization
    void Start()
    {
        anim = GetComponent<UnityArmatureComponent>();
        anim.animation.Play(anim.animation.animationNames[3], -1);

        // The first Worm found becomes the target. Any Worm without a WormBot component replaces
        // it, so the last such worm is the one tracked.
        Worm[] list = FindObjectsOfType<Worm>();
        for (int i = 0; i < list.Length; ++i)
        {
            if (target == null)
            {
                target = list[i].transform;
            }
            else if (list[i].GetComponent<WormBot>() == null)
            {
                target = list[i].transform;
            }
        }
    }

    private void DoActivate()
    {
        StartCoroutine(Job());
    }

    private void Show()
    {
        // The volume is 1 / (1 + |dx|), where dx is the horizontal gap to the camera. A gap of 4
        // gives 0.2, and any gap over 9 gives less than 0.1, which is muted.
        var distance = 1f * Mathf.Abs((Camera.main.transform.position - transform.position).x);
        var ratio = 1 / (1 + distance);
        if (ratio < 0.1f) ratio = 0;
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.spikesSFX[0], false, false, ratio);

        anim.animation.Play(anim.animation.animationNames[1], 1);
        // Show and Hide keep rescheduling each other through Invoke, with onTime and offTime as
        // the delays.
        Invoke("Hide", onTime);
    }

    private void Hide()
    {
        var distance = 1f * Mathf.Abs((Camera.main.transform.position - transform.position).x);
        var ratio = 1 / (1 + distance);
        if (ratio < 0.1f) ratio = 0;
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.spikesSFX[0], false, false, ratio);

        anim.animation.Play(anim.animation.animationNames[0], 1);
        Invoke("Show", offTime);
    }

    private IEnumerator Job()
    {
        // Time counts down in timer, and each phase adds its length with +=. This way the
        // overshoot from the last frame is taken off the next phase instead of being lost.
        timer = preDelay;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        // From here on, the timing methods read the live phase state instead of the pre-delay
        // countdown.
        started = true;

        while (true)
        {
            yield return null;
            // When the loop comes round, timer sits near -0.2 from the retract tail. The off wait
            // is therefore about offTime - 0.2, and the whole hidden stretch including the tail
            // adds up to offTime.
            timer += offTime;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            // The spikes count as out from the moment the pop-out starts.
            hided = false;

            var distance = 1f * Mathf.Abs((Camera.main.transform.position - transform.position).x);
            var ratio = 1 / (1 + distance);
            if (ratio < 0.1f) ratio = 0;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.spikesSFX[0], false, false, ratio);

            anim.animation.Play(anim.animation.animationNames[1], 1);
            timer += onTime;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            distance = 1f * Mathf.Abs((Camera.main.transform.position - transform.position).x);
            ratio = 1 / (1 + distance);
            if (ratio < 0.1f) ratio = 0;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.spikesSFX[0], false, false, ratio);

            anim.animation.Play(anim.animation.animationNames[0], 1);
            // The spikes stay dangerous for 0.2 s after the retract animation starts.
            // TimeToDeactivate adds the same 0.2 s.
            while (timer > -0.2f)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            hided = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!activated)
        {
            if (target != null && readyToGo)
            {
                // The test uses the signed x gap, so a trap at or behind the target's x always
                // passes. A negative activationDistance activates as soon as readyToGo is set.
                if (activationDistance < 0 || (transform.position - target.position).x <= activationDistance)
                {
                    activated = true;
                    DoActivate();
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // This runs on every trigger entry by a worm, and does not check hided.
        var worm = other.GetComponentInParent<Worm>();
        if (worm != null)
        {
            worm.Die();
        }
    }

    /// <summary>
    /// Before activation this returns the full wait: preDelay + offTime. During the pre-delay it
    /// returns what is left plus offTime. While the spikes are out it returns 0.
    /// </summary>
    public override float TimeToActivate(Vector2? myPos = null)
    {
        if (!activated)
        {
            return preDelay + offTime;
        }

        if (!started)
        {
            return timer + offTime;
        }

        if (!hided)
        {
            return 0;
        }

        // This yields max(timer, 0), because a negative timer is raised to the lower bound.
        return Mathf.Clamp(timer, 0, timer);
    }

    /// <summary>
    /// While the spikes are out, the result is the on time left plus the 0.2 s tail. For example,
    /// 0.5 s left gives 0.7, and a timer of -0.1 in the tail gives 0.1.
    /// </summary>
    public override float TimeToDeactivate(Vector2? myPos = null)
    {
        if (!activated) return 0;

        if (!started)
        {
            return 0;
        }

        if (hided)
        {
            return 0;
        }

        return timer + 0.2f;
    }

    public override void ApplyParameter(Parameter parameter)
    {
        // Names are matched exactly. The type check guarantees that the unboxing cast to float
        // matches the stored value.
        if (parameter == null) return;

        if (parameter.name == "PreDelay" && parameter.type == Parameter.Type.Float)
        {
            preDelay = (float)parameter.value;
        }

        if (parameter.name == "OffTime" && parameter.type == Parameter.Type.Float)
        {
            offTime = (float)parameter.value;
        }

        if (parameter.name == "OnTime" && parameter.type == Parameter.Type.Float)
        {
            onTime = (float)parameter.value;
        }
    }
}
