/*
 * Shows the level-complete panel. Show activates the panel and plays animation 0 when a star was
 * earned, or 1 when it was not. It formats both times with SecondsToTime.Convert and fills in the
 * death count and the optional reward. LastLevel replaces the restart, menu and next buttons with
 * btnLastNext.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using LorriDex.Common;

public class WinMenu : IMenu
{
    public UnityArmatureComponent anim;

    public Text lblYourTime;
    public Text lblStarTime;
    public Text lblDeath;
    public Text lblReward;

    public GameObject btnRestart;
    public GameObject btnMenu;
    public GameObject btnNext;
    public GameObject btnLastNext;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(int yourTime, int starTime, int numDeath, int reward, bool star)
    {
        gameObject.SetActive(true);

        if (star)
        {
            anim.animation.Play(anim.animation.animationNames[0], -1);
        }
        else
        {
            anim.animation.Play(anim.animation.animationNames[1], -1);
        }

        lblYourTime.text = SecondsToTime.Convert(yourTime);
        lblStarTime.text = SecondsToTime.Convert(starTime);
        lblDeath.text = string.Empty + numDeath;

        // lblReward may be left unassigned, in which case the reward is not shown.
        if (lblReward != null)
        {
            lblReward.text = string.Empty + reward;
        }
    }

    public void LastLevel()
    {
        btnRestart.SetActive(false);
        btnMenu.SetActive(false);
        btnNext.SetActive(false);

        btnLastNext.SetActive(true);
    }
}
