/*
 * Shows one level's button on the map: Start reads saved progress for this level index to pick a
 * sprite, show a best time and decide whether it can be played, and Play checks that flag and the
 * shared lives count before storing the level and loading the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIcon : MonoBehaviour
{
    public Image img;
    public Text levelNum;
    public Image imgTime;
    public Text lblTime;
    public Sprite unstarted, started, passed, withStar;
    public int level;

    bool canPlay;
    LevelSelect levelSelect;

    void Start()
    {
        levelSelect = GetComponentInParent<LevelSelect>();

        // The current level's icon hides its number.
        if(level == MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.CurrentLevel))
        {
            levelNum.gameObject.SetActive(false);
        }

        // Best time is stored per level, keyed with the index; the -1 default and 0 both leave it
        // unshown here.
        int t = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.BestTime, -1, "" + level);
        if (t > 0)
        {
            lblTime.text = SecondsToTime.Convert(t);
            imgTime.gameObject.SetActive(true);
        }

        if (Settings.isDebugBuild)
        {
            MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsLevelOpened, true, "" + level);
        }

        // Written on every Start, so level 0 is never locked.
        if (level == 0) { MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsLevelOpened, true, "" + level); }

        // Shown first and hidden again for locked or unpassed levels, so passed levels show the
        // time image even with no saved time.
        imgTime.gameObject.SetActive(true);
        canPlay = true;
        if (!MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsLevelOpened, false, "" + level))
        {
            img.sprite = unstarted;
            imgTime.gameObject.SetActive(false);
            canPlay = false;
        }
        else if (!MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsLevelPassed, false, "" + level))
        {
             img.sprite = started;
            imgTime.gameObject.SetActive(false);
        }

        else if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsLevelWStar, false, "" + level))
        {
            img.sprite = withStar;
        }

        else
        {
            img.sprite = passed;
        }
    }

    public void Play()
    {
        if (!canPlay)
        {
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
            return;
        }

        // Zero or fewer lives blocks play unless infinite lives are on.
        if (LivesRecoverer.Instance().lives <= 0 && !LivesRecoverer.Instance().infinitLives)
        {
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
            levelSelect.ShowNoLivesPanel();
            return;
        }

        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[UnityEngine.Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);

        MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.CurrentLevel, level, "");
        SceneLoader.Load("Game", true);
    }
}
