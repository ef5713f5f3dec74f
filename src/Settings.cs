/*
 * Global tuning values, all mutable static fields: step size, cooldown, life cap, shop prices and
 * multiplayer reward.
 */
using UnityEngine;

public static class Settings
{
    public static bool isDebugBuild;

    public static float stepSize = 0.25f;
    public static float coolDown = 0.1f;

    public static int maxLives = 30;

    public static int shieldPrice = 50;
    public static int tankPrice = 100;

    public static int multiplayerReward = 20;
}
