/*
 * Plays the ending cutscene: Start sets positions, music and idle animations, then runs a fade-in
 * and the scripted sequence side by side. The sequence pans the camera and the worm, then waits on
 * a shared wait flag that DragonBones loop-complete callbacks clear, which chains worm and duck
 * animations by index. Both the end of the sequence and Skip lead to FadeToBlack, which the
 * blacking flag lets run only once and which ends by loading FirstScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Outro : MonoBehaviour
{
    public Camera cam;

    public DragonBones.UnityArmatureComponent worm;
    public DragonBones.UnityArmatureComponent duck;
    public DragonBones.UnityArmatureComponent leftMole;

    public Image black;
    public Text lblTheEnd;
    public GameObject btnSkip;

    public Transform camPos0;
    public Transform camPos1;
    public Transform camPos2;

    public Transform wormPos0;
    public Transform wormPos1;

    public AudioClip music;

    public float time1 = 5;
    public float time2 = 2;

    bool wait;

    private void Start()
    {
        MonoSingleton<MusicPlayer>.Instance().StopAll();
        MonoSingleton<MusicPlayer>.Instance().Play(music, false, false, 1f);

        worm.transform.position = wormPos0.position;
        cam.transform.position = camPos0.position;
        worm.animation.Play(worm.animation.animationNames[3]);
        duck.animation.Play(duck.animation.animationNames[0]);
        leftMole.animation.Play(leftMole.animation.animationNames[0]);

        StartCoroutine(Unfade());
        StartCoroutine(Job());
    }

    private void Update()
    {

    }

    /// <summary>
    /// Lowers the overlay alpha from 1 to 0 over about one second, clamping at 0 so the last frame
    /// is fully clear.
    /// </summary>
    IEnumerator Unfade()
    {
        Color c = black.color;
        c.a = 1;
        float timer = 1;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = 0;
            }
            c.a = timer;
            black.color = c;
            yield return null;
        }
    }

    bool blacking;

    public void Skip()
    {
        if (!blacking)
        {
            StartCoroutine(FadeToBlack());
        }
    }

    IEnumerator Job()
    {
        float time = time1;
        // Constant speeds that cover each path in time1: a 10 unit worm path over 5 s gives 2
        // units/s. Positions are snapped afterwards to remove drift from frame times.
        float wormVel = (wormPos1.position - wormPos0.position).x / time1;
        float camVel = (camPos1.position - camPos0.position).x / time1;
        while (time > 0)
        {
            time -= Time.deltaTime;
            cam.transform.Translate(camVel * Vector3.right * Time.deltaTime);
            worm.transform.Translate(wormVel * Vector3.right * Time.deltaTime);
            yield return null;
        }
        cam.transform.position = camPos1.position;
        worm.transform.position = wormPos1.position;

        // OnWormAnimationComplete clears wait when animation 0 finishes a loop, which releases the
        // loop below.
        worm.AddEventListener(DragonBones.EventObject.LOOP_COMPLETE, OnWormAnimationComplete);
        worm.animation.Play(worm.animation.animationNames[0]);
        wait = true;
        while (wait)
        {
            yield return null;
        }

        time = time2;
        Vector3 dir = camPos2.position - camPos1.position;
        camVel = dir.magnitude / time2;
        dir.Normalize();
        while (time > 0)
        {
            time -= Time.deltaTime;
            cam.transform.Translate(camVel * dir * Time.deltaTime);
            // Orthographic size is half the view height, so setting it to the camera's y keeps the
            // bottom edge of the view at y = 0 while the camera moves.
            cam.orthographicSize = cam.transform.position.y;
            yield return null;
        }
        cam.transform.position = camPos2.position;
        cam.orthographicSize = cam.transform.position.y;

        // When 4 completes, the callback starts 2 and the duck. When 2 completes, it removes the
        // listener and clears wait.
        worm.animation.Play(worm.animation.animationNames[4]);
        wait = true;
        while (wait)
        {
            yield return null;
        }
        leftMole.animation.Play(leftMole.animation.animationNames[1]);

        btnSkip.SetActive(false);
        yield return new WaitForSeconds(2);

        if (!blacking)
        {
            yield return FadeToBlack();
        }
    }

    /// <summary>
    /// Fades in the overlay and the label over two seconds (0.5 per second), holds for two seconds,
    /// then loads FirstScene. blacking is set first, so neither Skip nor the end of Job can start
    /// it a second time.
    /// </summary>
    IEnumerator FadeToBlack()
    {
        blacking = true;
        btnSkip.SetActive(false);
        float timer = 0;
        while (timer < 1)
        {
            timer += 0.5f * Time.deltaTime;
            if (timer > 1)
            {
                timer = 1;
            }
            Color c = black.color;
            c.a = timer;
            black.color = c;

            c = lblTheEnd.color;
            c.a = timer;
            lblTheEnd.color = c;
            yield return null;
        }
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("FirstScene");
    }

    /// <summary>
    /// Each branch is chosen by the name of the animation that finished. Worm index 1 is the
    /// animation left playing after 0 and after 2.
    /// </summary>
    private void OnWormAnimationComplete(string str, DragonBones.EventObject obj)
    {
        if (obj.animationState.name.Equals(worm.animation.animationNames[0]))
        {
            wait = false;
            worm.animation.Play(worm.animation.animationNames[1]);
        }
        else if (obj.animationState.name.Equals(worm.animation.animationNames[4]))
        {
            worm.animation.Play(worm.animation.animationNames[2]);
            duck.AddEventListener(DragonBones.EventObject.LOOP_COMPLETE, OnDuckAnimationComplete);
            duck.animation.Play(duck.animation.animationNames[1]);
        }
        else if (obj.animationState.name.Equals(worm.animation.animationNames[2]))
        {
            worm.RemoveEventListener(DragonBones.EventObject.LOOP_COMPLETE, OnWormAnimationComplete);
            worm.animation.Play(worm.animation.animationNames[1]);
            wait = false;
        }
    }

    private void OnDuckAnimationComplete(string str, DragonBones.EventObject obj)
    {
        if (obj.animationState.name.Equals(duck.animation.animationNames[1]))
        {
            duck.RemoveEventListener(DragonBones.EventObject.LOOP_COMPLETE, OnDuckAnimationComplete);
            duck.animation.Play(duck.animation.animationNames[2]);
        }
    }
}
