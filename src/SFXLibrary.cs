/*
 * Holds the game's sound clips and exposes the first loaded instance through the static instance
 * field. Any later copy destroys its whole GameObject in Awake, so the first one stays in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFXLibrary : MonoBehaviour
{
    public static SFXLibrary instance;

    public List<AudioClip> axeSFX;
    public List<AudioClip> craneSFX;
    public List<AudioClip> spikesSFX;
    public List<AudioClip> cargoSFX;
    public AudioClip noSFX;
    public AudioClip yesSFX;
    public AudioClip questionSFX;
    public AudioClip buySFX;
    public List<AudioClip> tapSFX;

    public AudioClip wormDeath;

    public AudioClip flagUp;

    public AudioClip win;

    public AudioClip movingStone;

    public AudioClip openJar;

    public AudioClip tankSFX;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
}
