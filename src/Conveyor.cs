/*
 * Moves worms left while they stand on a running belt and reports when belts switch on or off.
 * Each conveyor records worm colliders inside its trigger and sits in the shared static list while
 * any remain. Only the main conveyor, the first to start with no main set, moves worms, once per
 * frame across all listed belts, so a worm on several belts moves once. After activation the Job
 * coroutine cycles the belt on and off, animating its sprites while on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Conveyor : Obstacle
{
    public float speed = 0.5f;
    public float offTime = 0;
    public float onTime = 0;
    public float delayTime = 0;
    public List<Sprite> sprites;

    /// <summary>
    /// Shared by all instances: conveyors currently touched by a worm collider; every conveyor's
    /// Start clears it.
    /// </summary>
    static List<Conveyor> conveyors = new List<Conveyor>();

    /// <summary>
    /// Maps each entered collider to its worm, so a worm with several colliders stays listed until
    /// its last one leaves.
    /// </summary>
    Dictionary<Collider2D, Worm> colliders = new Dictionary<Collider2D, Worm>();
    List<Worm> worms = new List<Worm>();
    SpriteRenderer sr;
    bool isOn = false;
    float timer;
    float frameTime = 0.1f;

    /// <summary>
    /// Static, so it outlives scene loads; a destroyed main compares equal to null in Unity,
    /// letting a newly started conveyor take the role.
    /// </summary>
    static Conveyor mainConveyor;

    public bool isMain = false;

    // Start is called before the first frame update
    void Start()
    {
        conveyors.Clear();

        if (mainConveyor == null)
        {
            isMain = true;
            mainConveyor = this;
        }
        sr = GetComponent<SpriteRenderer>();

        target = FindObjectOfType<Worm>().transform;
    }

    public static Conveyor GetMain()
    {
        return mainConveyor;
    }

    public static List<Conveyor> GetAll()
    {
        return conveyors;
    }

    void DoActivate()
    {
        StartCoroutine(Job());
    }

    [EditorButton]
    public void Print()
    {
        // Debug output: whether any listed conveyor is on, this one's state, whether it holds
        // worms, and the list size.
        bool wOn = false;
        for (int i = 0; i < conveyors.Count && !wOn; i++)
        {
            wOn = wOn || conveyors[i].isOn;
        }
        Debug.Log(wOn + " (" + isOn + ") " + (worms.Count > 0) + " " + conveyors.Count);
    }

    private void Update()
    {
        if (!activated && target != null && readyToGo)
        {
            // A negative activationDistance activates at once; otherwise it waits until the
            // conveyor is at most that far right of the worm.
            if (activationDistance < 0.0f || (transform.position - target.position).x <= activationDistance)
            {
                activated = true;
                Invoke("DoActivate", preDelay);
            }
        }

        // Other conveyors only run their own activation; moving worms is done once for all by the
        // main one.
        if (!isMain)
        {
            return;
        }

        // Collects each worm once with the highest speed among running belts it touches: a worm on
        // running belts of 0.5 and 0.8 moves 0.8 units per second.
        List<Worm> transWorms = new List<Worm>();
        List<float> speeds = new List<float>();

        for (int i = 0; i < conveyors.Count; i++)
        {
            if (conveyors[i].isOn && conveyors[i].worms.Count > 0)
            {
                for (int j=0; j<conveyors[i].worms.Count; j++)
                {
                    // Deactivated worms are dropped from the belt's list; j steps back so the
                    // shifted next item is not skipped.
                    if (!conveyors[i].worms[j].gameObject.activeSelf)
                    {
                        conveyors[i].worms.RemoveAt(j);
                        j--;
                        continue;
                    }

                    if (!transWorms.Contains(conveyors[i].worms[j]))
                    {
                        transWorms.Add(conveyors[i].worms[j]);
                        speeds.Add(conveyors[i].speed);
                    }
                    
                    int ind = transWorms.IndexOf(conveyors[i].worms[j]);
                    if (conveyors[i].speed > speeds[ind])
                    {
                        speeds[ind] = conveyors[i].speed;
                    }
                }
            }
        }

        for (int i = 0; i < transWorms.Count; i++)
        {
            if (transWorms[i].gameObject.activeSelf)
            {
                transWorms[i].transform.Translate(speeds[i] * Vector3.left * Time.deltaTime);
            }
        }

    }

    /// <summary>
    /// After delayTime, loops forever: on for onTime with a new sprite every frameTime, so timer
    /// grows in 0.1 s steps, then off for offTime counted in frame time.
    /// </summary>
    IEnumerator Job()
    {
        yield return new WaitForSeconds(delayTime);

        while (true)
        {
            timer = 0;
            int ind = 0;

            isOn = true;
            while (timer < onTime)
            {
                sr.sprite = sprites[ind];
                yield return new WaitForSeconds(frameTime);

                timer += frameTime;
                ind = (ind + 1) % sprites.Count;
            }
            isOn = false;

            timer = 0;
            while (timer < offTime)
            {
                timer += Time.deltaTime;
                yield return null;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Worm worm = other.GetComponentInParent<Worm>();
        if (worm == null)
        {
            return;
        }

        // Repeated enters of one collider are not counted twice.
        if (!colliders.ContainsKey(other))
        {
            colliders.Add(other, worm);
        }

        if (!conveyors.Contains(this))
        {
            conveyors.Add(this);
        }

        if (!worms.Contains(worm))
        {
            worms.Add(worm);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (colliders.ContainsKey(other))
        {
            Worm worm = colliders[other];
            colliders.Remove(other);
            // The worm stays on this belt while any other of its colliders is still inside.
            if (!colliders.ContainsValue(worm))
            {
                if (worms.Contains(worm))
                {
                    worms.Remove(worm);
                }
            }

            // With no colliders left the belt leaves the shared list, so the main conveyor stops
            // checking it.
            if (colliders.Count <= 0)
            {
                if (worms.Count > 0)
                {
                    Debug.LogError("WTF???");
                }

                if (conveyors.Contains(this))
                {
                    conveyors.Remove(this);
                }
            }
        }
    }

    public bool IsWormHere(Worm worm)
    {
        return worms.Contains(worm);
    }

    /// <summary>
    /// Seconds left in the off phase, from timer; 0 while running.
    /// </summary>
    public float TimeToTurnOn()
    {
        if (isOn)
        {
            return 0;
        }

        return offTime - timer;
    }

    /// <summary>
    /// Seconds left in the on phase; timer moves in 0.1 s steps then, so this changes in those
    /// steps.
    /// </summary>
    public float TimeToTurnOff()
    {
        if (!isOn)
        {
            return 0;
        }

        return onTime - timer;
    }

    /// <summary>
    /// Only float parameters named PreDelay, OffTime, OnTime or Speed are applied; other names are
    /// ignored and delayTime is not set here.
    /// </summary>
    public override void ApplyParameter(Parameter parameter)
    {
        if (parameter == null)
        {
            return;
        }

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

        if (parameter.name == "Speed" && parameter.type == Parameter.Type.Float)
        {
            speed = (float)parameter.value;
        }
    }
}
