/*
 * Runs the level map screen: Start credits pending prize money, sizes the map to its image, puts
 * the worm marker on the current level, scrolls to it, starts the music, and either plays a
 * one-time sweep over the map or offers the no-lives panel. Update keeps the heart fill and lives
 * label in step with LivesRecoverer. PlaceIcons and ResizeMap build and lay out the LevelIcon
 * children of map from points.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelSelect : MonoBehaviour
{
    public Scrollbar scroller;
    public AudioClip music;
    public List<RectTransform> points;
    public RectTransform levelIconPrefab;
    public RectTransform dancingWorm;
    public RectTransform map;
    public GameObject block;
    public Text lblLives;
    public Text lblBalance;
    public Image imgInfinity;
    public Image redHeart;
    public Text plusOne;

    public RectTransform livesPanel;
    public RectTransform iapPanel;

    public GameObject pnlNoLives;

    void Start()
    {
        int prizeMoney = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.ReturnMoney);
        int balance = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance, 0);

        // ReturnMoney is added once and then zeroed, so reopening the map does not credit it
        // again.
        balance += prizeMoney;
        MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.Balance, balance);
        MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.ReturnMoney, 0);

        if (Settings.isDebugBuild)
        {
            MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Lives, 10000);
            MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance, 10000);
        }

        ResizeMap();

        lblBalance.text = ""+MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance, 0);

        LevelIcon[] icons = map.GetComponentsInChildren<LevelIcon>();
        int cl = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.CurrentLevel, 0);

        // Icons match levels by child order; an out-of-range level leaves the worm where it is.
        if (cl >= 0 && cl < icons.Length)
        {
            dancingWorm.transform.position = icons[cl].transform.position;
        }

        bool init = MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsMapShowed, false);
        // Restarts only when this clip is not already playing, so returning to the map does not
        // cut it off.
        if (!MonoSingleton<MusicPlayer>.Instance().IsPlaying(music))
        {
            MonoSingleton<MusicPlayer>.Instance().StopAll();

            MonoSingleton<MusicPlayer>.Instance().Play(music, true, true, 1f);
        }

        // The first five levels show value 1, levels above icons.Length - 5 show 0, and between
        // them the worm's height along the first-to-last icon span is inverted: a third of the way
        // up gives 0.667.
        if (cl < 5) 
        {
            scroller.value = 1;
        }
        else if (cl > icons.Length - 5)
        {
            scroller.value = 0;
        }
        else
        {
            float mapH = (icons[icons.Length - 1].transform.position - icons[0].transform.position).y;
            float personaH = dancingWorm.transform.position.y - icons[0].transform.position.y;

            scroller.value = 1 - personaH / mapH;
        }

        dancingWorm.transform.SetAsLastSibling();

        block.SetActive(false);
        if (!init)
        {
            StartCoroutine(ShowAllMap());
        }
        else
        {
            // Lives default to Settings.maxLives when never saved, so a new player is not shown
            // the panel.
            if(MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Lives, Settings.maxLives) <= 0)
            {
                ShowNoLivesPanel();
            }
        }

        if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives))
        {
            InfinityLives();
        }
    }



    public void InfinityLives()
    {
        LivesRecoverer.Instance().InfinitLives();

        MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, true);

        lblLives.gameObject.SetActive(false);
        imgInfinity.gameObject.SetActive(true);

        if (livesPanel.gameObject.activeSelf)
        {
            // topY is the panel's top edge: anchored y -100, pivot 0.5, height 200 gives 0; the
            // IAP panel's top edge is moved there and the parent shrinks by the removed height,
            // only while the panel is still active.
            float topY = livesPanel.anchoredPosition.y + (1 - livesPanel.pivot.y) * livesPanel.rect.height;

            livesPanel.gameObject.SetActive(false);

            iapPanel.anchoredPosition = new Vector2(0, topY - (1 - iapPanel.pivot.y) * iapPanel.rect.height);

            RectTransform rt1 = livesPanel.parent as RectTransform;
            rt1.sizeDelta = rt1.sizeDelta - new Vector2(0, livesPanel.rect.height);
        }
    }

    /// <summary>
    /// Waits half a second, then sweeps from 0 to 1 at 0.2 per second, about five seconds;
    /// IsMapShowed is saved only at the end, so leaving midway replays it.
    /// </summary>
    IEnumerator ShowAllMap()
    {
        block.SetActive(true);
        scroller.value = 0;

        yield return new WaitForSeconds(0.5f);

        float t = 0;
        while (t < 1)
        {
            t += 0.2f * Time.deltaTime;
            if (t > 1)
            {
                t = 1;
            }
            scroller.value = t;
            yield return null;
        }

        block.SetActive(false);

        MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsMapShowed, true);
    }

    [EditorButton]
    public void PlaceIcons()
    {
        // Names and labels count from 1; LevelIcon.level counts from 0, like CurrentLevel.
        for (int i = 0; i < points.Count; i++)
        {
            RectTransform rt = Instantiate(levelIconPrefab);
            rt.gameObject.SetActive(true);

            rt.gameObject.name = "Level" + (i + 1) + "Icon";
            rt.transform.SetParent(levelIconPrefab.transform.parent);
            rt.transform.localScale = Vector3.one;
            rt.sizeDelta = levelIconPrefab.sizeDelta;
            rt.transform.position = points[i].transform.position;

            rt.GetComponent<LevelIcon>().level = i;
            rt.GetComponent<LevelIcon>().levelNum.text = (i + 1).ToString();
        }

        dancingWorm.SetAsLastSibling();
    }

    [EditorButton]
    public void ResizeMap()
    {
        Image im = map.GetComponent<Image>();

        // Keeps the image's aspect: a 1000 × 4000 sprite on a 500-wide map gives height 2000.
        float rap = im.sprite.textureRect.height / im.sprite.textureRect.width;

        float h = map.rect.width * rap;
        map.sizeDelta = new Vector2(0, h);

        LevelIcon[] icons = map.GetComponentsInChildren<LevelIcon>();
        // Icons and points pair by index up to the shorter list.
        for (int i = 0; i < icons.Length && i < points.Count; i++)
        {
            icons[i].transform.position = points[i].transform.position;
        }
    }

    void Update()
    {
        if (LivesRecoverer.Instance().infinitLives || LivesRecoverer.Instance().timeToNextLive < 0)
        {
            redHeart.fillAmount = 1;
            plusOne.gameObject.SetActive(false);
        }
        else
        {
            // Fills as the next life nears: 30 s left of 120 gives 0.75.
            redHeart.fillAmount = 1 - (LivesRecoverer.Instance().timeToNextLive / LivesRecoverer.Instance().nextLiveTime);
            plusOne.gameObject.SetActive(true);
        }

        lblLives.text = "x" + Mathf.Min(999, LivesRecoverer.Instance().lives);
    }

    public void ShowNoLivesPanel()
    {
        pnlNoLives.SetActive(true);
    }

    public void FirstScene()
    {
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[UnityEngine.Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
        SceneManager.LoadScene("FirstScene");
    }

    public void Multiplayer()
    {
        if (LivesRecoverer.Instance().lives <= 0 && !LivesRecoverer.Instance().infinitLives)
        {
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
            ShowNoLivesPanel();
            return;
        }

        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[UnityEngine.Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
        SceneManager.LoadScene("MultiplayerMenu");
    }

}
