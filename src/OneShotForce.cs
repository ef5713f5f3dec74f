/*
 * Pushes rb with force and torque on the first physics step, then destroys this component.
 */
using UnityEngine;

public class OneShotForce : MonoBehaviour
{
    public Vector2 force;
    public float torque;
    public Rigidbody2D rb;

    void Start()
    {
		
    }

    void FixedUpdate()
    {
        rb.AddForce(force);
        rb.AddTorque(torque);
        Destroy(this);
    }
}
