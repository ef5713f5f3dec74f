/*
 * Spins the loading image about z at 120 degrees per second.
 */
using UnityEngine;
using LorriDex.Common;

public class LoadingMenu : IMenu
{
    public GameObject image;

    void Update()
    {
        image.transform.Rotate(0, 0, -120 * Time.deltaTime);
    }
}
