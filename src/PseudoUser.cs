/*
 * Plain data holder for a name, score and leaderboard position.
 */
using UnityEngine;

public class PseudoUser
{
    public string name;
    public int score;
    public int position;
}
