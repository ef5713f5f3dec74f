/*
 * Plays a random tap sound for yes or the single no sound for no, at full volume through the
 * shared SFX player; Play(bool) lets a UI event choose either.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    public static void PlayYes()
    {
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0, SFXLibrary.instance.tapSFX.Count)], false, false, 1.0f);
    }

    public static void PlayNo()
    {
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX, false, false, 1.0f);
    }

    public void Play(bool yes)
    {
        if (yes)
        {
            PlayYes();
        }
        else
        {
            PlayNo();
        }
    }    
}
