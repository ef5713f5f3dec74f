/*
 * Loads FirstScene in the background but holds its activation, then lets it activate after five
 * seconds. Calling StartNow sets the remaining wait to half a second, so the scene switches soon
 * after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Start0Scene : MonoBehaviour
{
    AsyncOperation game;

    bool waiting = true;
    float timer = 5.0f;

    // Start is called before the first frame update
    void Start()
    {
        game = SceneManager.LoadSceneAsync("FirstScene");   
        game.allowSceneActivation = false;

        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        while (waiting && timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        game.allowSceneActivation = true;
    }

    public void StartNow()
    {
        timer = 0.5f;
        waiting = false;
    }
}
