/*
 * An obstacle that rolls as a wheel of radius 2.17 and kills any Worm it touches. Activate arms
 * it, and Update starts it after preDelay once the target is within activationDistance.
 * FixedUpdate then drives its spin, while a looping stone sound plays until the rock is disabled.
 */
using UnityEngine;

public class Rock : Obstacle
{
    public float speed = 4;
    public float rotSpeed;
    float radius = 2.17f;
    public bool setup = true;

    Rigidbody2D rb;
    bool run;

    Vector3 safePos;

    MyAudioSource myPlayer;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Revolutions per second needed to roll at speed without slipping: 4 / (2π·2.17) ≈ 0.29.
        // It is set only here, so a Speed parameter changes the roll only if applied before Start.
        rotSpeed = speed / (2 * Mathf.PI * radius);

        safePos = transform.position;
        Debug.Log("SafePos " + safePos, this);
        if (setup)
        {
            // Shifted right by one circumference. The gizmo draws a cube one circumference back
            // and just below the rock's bottom.
            transform.position += new Vector3(2 * Mathf.PI * radius, 0, 0);
        }

        target = FindObjectOfType<Worm>().transform;
    }

    public override void Activate()
    {
        Tank tank = FindObjectOfType<Tank>();
        float tankPos = FindObjectOfType<EndTank>().transform.position.x;
        Debug.Log("Activate " + tankPos + " " + safePos.x, this);
        // The rock is removed when an active Tank exists and the EndTank lies more than one unit
        // beyond the safe position.
        if (tank != null && tank.gameObject.activeSelf && tankPos - safePos.x > 1)
        {
            Destroy(gameObject);
        }

        readyToGo = true;
    }

    void DoActivate()
    {
        myPlayer = MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.movingStone, true, false, 0.5f);
        run = true;
    }

    private void Update()
    {
        if (!activated && target != null && readyToGo)
        {
            // A negative activationDistance starts the rock at once. Otherwise it starts when it
            // is no more than that far ahead of the target in x.
            if (activationDistance < 0 || (transform.position - target.position).x <= activationDistance)
            {
                activated = true;
                Invoke("DoActivate", preDelay);
            }
        }

        if (transform.position.x < -10)
        {
            Destroy(gameObject);
        }
    }

    void FixedUpdate()
    {
        if (!run)
            return;
        // Degrees per second. Positive is counterclockwise in Unity 2D, which on the ground rolls
        // the rock toward −x, where it is destroyed past −10.
        rb.angularVelocity = 360 * rotSpeed;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Worm w = other.GetComponentInParent<Worm>();
        if (w != null)
        {
            w.Die();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(transform.position + new Vector3(-2 * Mathf.PI * radius, -radius - 0.5f, 0), Vector3.one);
    }

    private void OnDisable()
    {
        if (myPlayer != null)
        {
            myPlayer.Stop();
        }
    }

    public override void ApplyParameter(Parameter parameter)
    {
        if (parameter == null)
        {
            return;
        }
        if (parameter.name == "Activation Dist" && parameter.type == Parameter.Type.Float)
        {
            activationDistance = (float)parameter.value;
        }
        if (parameter.name == "Speed" && parameter.type == Parameter.Type.Float)
        {
            speed = (float)parameter.value;
        }
    }
}
