/*
 * Bang plays the bang animation state and the sound; when deleteall is set it first deletes and
 * saves all PlayerPrefs.
 */
using UnityEngine;

public class Stego : MonoBehaviour
{
    public Animator anim;
    public AudioSource sound;

    public bool deleteall = false;

    public void Bang()
    {
        if (deleteall)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        anim.Play("bang");
        sound.Play();
    }
}
