/*
 * Runs the tutorial scene: the camera pans to a mole that shoots, hint labels appear, a pause is
 * lifted by a tap, and the scene ends in a finish step. firstStepPassed is static, so it survives
 * the scene reload done by Restart. On a replay, Start moves the worm to x 5.5, and StartTutorial
 * hides the start hints and triggers and starts the mole directly. The mole cycle is driven by the
 * DragonBones events. The start of animation 1 schedules Shoot, the end of 1 returns to idle
 * animation 0, the end of 0 schedules Play, and Hide leads to animation 2, whose end destroys the
 * mole.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using DragonBones;

public class Tutorial : MonoBehaviour
{
    public WormCamera cam;
    public Worm worm;
    public Obstacle axe;
    public UnityArmatureComponent mole;
    public GameObject bulletPrefab;
    public GameObject stones;

    private bool hide;

    public Transform cameraTargetPoint;

    private Vector3 cameraStoredPos;

    public GameObject lblTapToGo;
    public GameObject lblBend;
    public GameObject lblCrawl;

    public List<GameObject> triggers;
    public GameObject congrats;
    public AudioClip congratsSFX;
    public AudioClip music;

    // Use this for initialization
    void Start()
    {
        mole.animation.Play(mole.animation.animationNames[0], -1);

        // The music track is restarted only when it is not already playing, so a reload keeps it
        // running.
        if (!MonoSingleton<MusicPlayer>.Instance().IsPlaying(music))
        {
            MonoSingleton<MusicPlayer>.Instance().StopAll();
            MonoSingleton<MusicPlayer>.Instance().Play(music, true, true, 1f);
        }

        if (firstStepPassed)
        {
            var pos = worm.transform.position;
            pos.x = 5.5f;
            worm.transform.position = pos;
        }
    }

    public void StartTutorial()
    {
        axe.Activate();
        worm.disableControl = false;
        if (firstStepPassed)
        {
            lblTapToGo.SetActive(false);
            for (int i = 0; i < triggers.Count; ++i)
            {
                triggers[i].SetActive(false);
            }

            mole.AddEventListener(EventObject.LOOP_COMPLETE, OnComplete);
            mole.AddEventListener(EventObject.START, OnStart);
            mole.animation.Play(mole.animation.animationNames[1], -1);
        }
    }

    private float delay = 0.4f;

    private void OnStart(string str, EventObject obj)
    {
        if (obj.animationState.name.Equals(mole.animation.animationNames[1]))
        {
            Invoke("Shoot", delay);
        }
    }

    private void OnComplete(string str, EventObject obj)
    {
        if (obj.animationState.name.Equals(mole.animation.animationNames[2]))
        {
            mole.RemoveEventListener(EventObject.LOOP_COMPLETE, OnComplete);
            Destroy(mole.gameObject);
        }
        else
        {
            if (hide)
            {
                mole.animation.Play(mole.animation.animationNames[2], -1);
                stones.SetActive(true);
            }
            else
            {
                if (obj.animationState.name.Equals(mole.animation.animationNames[1]))
                {
                    mole.animation.Play(mole.animation.animationNames[0], -1);
                }
                else if (!IsInvoking("Play"))
                {
                    Invoke("Play", 0.5f + 2);
                }
            }
        }
    }

    public void Begin()
    {
        Debug.Log("Begin");
        firstStepPassed = true;
        StartCoroutine(ShowMole());
    }

    private static bool firstStepPassed = false;

    private IEnumerator ShowMole()
    {
        cameraStoredPos = cam.transform.position;
        var timer = 2f;
        var dir = cameraTargetPoint.position - cam.transform.position;
        // normalized * magnitude equals dir, so vel covers the full distance in the 2 s of timer.
        // Unscaled time keeps the pan going at any Time.timeScale.
        var vel = dir.normalized * dir.magnitude / timer;
        worm.disableControl = true;
        cam.enabled = false;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            cam.transform.Translate(vel * Time.unscaledDeltaTime);
            yield return null;
        }

        mole.AddEventListener(EventObject.LOOP_COMPLETE, OnComplete);
        mole.AddEventListener(EventObject.START, OnStart);
        Invoke("Play", 0f);
        yield return new WaitForSeconds(0.5f);

        timer = 2f;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            cam.transform.Translate(-vel * Time.unscaledDeltaTime);
            yield return null;
        }

        // The stored position is snapped back, because frame-by-frame translation does not land
        // exactly on the start.
        cam.transform.position = cameraStoredPos;
        cam.enabled = true;
    }

    public void Play()
    {
        Debug.Log("Shoot");
        mole.animation.Play(mole.animation.animationNames[1], -1);
    }

    public void Shoot()
    {
        Debug.Log("Shoot " + Time.realtimeSinceStartup);
        var bullet = GameObject.Instantiate(bulletPrefab);
        // The clone takes the template's parent and position and becomes the new template. The old
        // object is activated and unparented as the fired bullet, and its world position stays at
        // the spawn point.
        bullet.transform.SetParent(bulletPrefab.transform.parent);
        bullet.transform.position = bulletPrefab.transform.position;
        var tmpBullet = bulletPrefab;
        bulletPrefab = bullet;
        bullet = tmpBullet;
        bullet.SetActive(true);
        bullet.transform.SetParent(null);
        bullet.transform.position = bulletPrefab.transform.position;
    }

    public void Hide()
    {
        // Cancelling the pending Play stops the mole from reappearing once hiding is requested.
        CancelInvoke("Play");

        // An idle mole starts hiding at once. Otherwise only the flag is set, and the next loop
        // completion in OnComplete starts animation 2 and shows the stones.
        if (mole.animation.lastAnimationName.Equals(mole.animation.animationNames[0]))
        {
            mole.animation.Play(mole.animation.animationNames[2], -1);
            stones.SetActive(true);
            hide = true;
        }
        else
        {
            hide = true;
        }
    }

    public void Pause()
    {
        lblBend.SetActive(true);
        Time.timeScale = 0;
        paused = true;
    }

    private bool paused;

    void Update()
    {
        // While paused, time is frozen. The first tap resumes time, passes the press to the worm,
        // and after 1 s of game time shows the crawl hint and gives back control.
        if (paused && Input.GetMouseButtonDown(0))
        {
            lblBend.SetActive(false);
            worm.OnPointerDown();
            paused = false;
            Time.timeScale = 1;
            Invoke("AllowWormToCrawl", 1f);
        }

        if (lblCrawl.activeSelf && Input.GetMouseButtonDown(0))
        {
            lblCrawl.SetActive(false);
        }
    }

    private void AllowWormToCrawl()
    {
        lblCrawl.SetActive(true);
        worm.disableControl = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var worm = other.GetComponentInParent<Worm>();
        var bullet = other.GetComponentInParent<Bullet>();

        // Only colliders belonging to a worm or a bullet are logged. Everything else is ignored.
        if (worm == null && bullet == null)
        {
            return;
        }

        Debug.Log(string.Empty + other);
    }

    public void Finish()
    {
        congrats.SetActive(true);
        MonoSingleton<MusicPlayer>.Instance().StopAll();
        MonoSingleton<SFXPlayer>.Instance().Play(congratsSFX);
        worm.disableControl = true;
        MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.IsTutorialPassed, true);
    }

    public void OnWormDeath()
    {
        // The scene reloads 3 s after the worm dies. firstStepPassed keeps the replay on the later
        // section.
        Invoke("Restart", 3);
    }

    public void Restart()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void LetsWorm()
    {
        SceneLoader.Load("LevelSelect", false);
    }
}
