/*
 * Moves a tank that carries the worm to the right and then drops it off. Apply hides the worm and
 * shows the tank, and Run starts the movement and a looping sound. Every frame, Update pins the
 * worm to the tank. After Stop, once the tank passes stopPos in x, the tank hides and the worm is
 * shown again, blinking.
 */
using UnityEngine;

public class Tank : MonoBehaviour
{
    public float speed = 2;
    public Worm worm;
    private bool run;
    private Vector3 stopPos;
    private bool stop;

    private Vector3 shift = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        // Only the vertical offset is kept, so the worm rides level with the tank's x.
        shift = worm.transform.position - transform.position;
        shift.x = 0;
        shift.z = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (run)
        {
            transform.Translate(speed * Vector3.right * Time.deltaTime);
        }

        worm.transform.position = transform.position + shift;

        if (stop)
        {
            // Only x is compared. The tank moves only to the right, so the stop point has to lie
            // to its right or at its position.
            if (transform.position.x >= stopPos.x)
            {
                gameObject.SetActive(false);
                worm.transform.position = transform.position + shift;
                worm.gameObject.SetActive(true);
                worm.Blink(2);
            }
        }
    }

    public void Stop(Vector3 stopPos)
    {
        this.stopPos = stopPos;
        stop = true;
        MonoSingleton<SFXPlayer>.Instance().Stop(SFXLibrary.instance.tankSFX);
    }

    public void Run()
    {
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tankSFX, true);
        run = true;
    }

    public void Apply()
    {
        worm.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
