/*
 * Fires onTrigger when the collider of expectedObj enters this trigger. Unless multiple is set, it
 * fires only the first time.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialTrigger : MonoBehaviour
{
    public UnityEvent onTrigger;

    public bool multiple;

    private bool triggered;

    public GameObject expectedObj;

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (triggered)
        {
            return;
        }

        // The colliding GameObject itself must be expectedObj, so a collider on one of its
        // children does not match.
        if (other.gameObject == expectedObj)
        {
            if (onTrigger != null)
            {
                onTrigger.Invoke();
            }

            if (!multiple)
            {
                triggered = true;
            }
        }
    }
}
