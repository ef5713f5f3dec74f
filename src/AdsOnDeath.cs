/*
 * Counts worm deaths on one persistent object and, on every tenth WormDead call, asks
 * AdsController to try a large banner, then resets the count. Instance() builds the object on
 * first use, and Awake removes this component from any later copy.
 */
using UnityEngine;

public class AdsOnDeath : MonoBehaviour
{
    private static AdsOnDeath instance;
    private int counter = 0;
    int numDeath = 10;

    public static AdsOnDeath Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AdsOnDeath");
            instance = go.AddComponent<AdsOnDeath>();
        }

        return instance;
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            DontDestroyOnLoad(this);

            instance = this;
        }
    }

    public void WormDead()
    {
        counter++;
        if (counter >= numDeath)
        {
            AdsController.Instance().TryToShowLargeBanner(true);
            counter = 0;
        }
    }
}
