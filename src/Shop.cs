/*
 * Shows a scrolling window of skins in a fixed row of UI slots, and lets the player select, buy or
 * unlock them with ads. Unlock flags, the selected skin, ad counts and the coin balance are all
 * stored through MyPlayerPrefs, keyed by the skin's index in the list. Start marks skin 0 as
 * opened and applies the stored selection to gameController. It then scrolls the window so the
 * selection is visible and draws it. Prev and Next shift the window by one skin and redraw.
 * SelectSkin changes the persisted state and redraws through ApplyCurrentPage, which hands off to
 * ApplyCurrentPage2 in ad mode.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{

    public List<Skin> skins;
    public List<Slot> slots;
    public int currentPage;

    public Image btnPrev;
    public Image btnNext;

    public Color enabledColor;
    public Color disabledColor;

    public int currentSkinId;

    public Text lblBalance;

    public GameController gameController;
    // Use this for initialization
    void Start()
    {
        // The skin at index 0 is flagged as opened on every start, so there is always one skin
        // that can be selected without paying. The flag key suffix is the skin index as a string.
        MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.IsSkinOpened, true, "0");
        // With no stored selection this falls back to skin 0. A stored value must be below
        // skins.Count or the lookup below throws.
        currentSkinId = MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.SelectedSkin, 0);
        Skin skin = skins[currentSkinId];
        gameController.ApplySkin(skin);

        currentPage = 0;
        // currentPage is an offset into skins, not a page number. The loop finds the smallest
        // offset that puts the selected skin in the last slot. Example with 3 slots and selection
        // 5: offsets 0, 1 and 2 fail the test, and 3 + 3 = 6 > 5 stops, giving the window 3..5. A
        // selection below slots.Count leaves the offset at 0.
        while (currentPage + slots.Count <= currentSkinId)
        {
            ++currentPage;
        }

        // Each skin's id is set to its position in the list.
        for (int i = 0; i < skins.Count; ++i)
        {
            skins[i].id = i;
        }

        ApplyCurrentPage();
    }

    // Update is called once per frame
    void Update()
    {

    }

    [System.Serializable]
    public class Skin
    {
        public string name;
        public Sprite unbent;
        public Sprite bent;
        public Sprite half;
        public Sprite gray;
        public int price;
        public int xNum;

        [HideInInspector]
        public int id;
    }

    [System.Serializable]
    public class Slot
    {
        public string name;
        public Image icon;
        public Image coin;
        public Text price;
        public Image selected;

        public Image adIcon;
        public Text xNum;
    }

    /// <summary>
    /// A value of 2 routes drawing to ApplyCurrentPage2 and locked-skin taps to the ad path in
    /// SelectSkin. Any other value uses coin prices.
    /// </summary>
    private int mode = 1;
    //1. price
    //2. adIcon

    public void Prev()
    {
        // At offset 0 the offset is pinned and the refusal sound plays. Otherwise the window moves
        // back by a single skin, not by a whole row.
        if (currentPage < 1)
        {
            currentPage = 0;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
        }
        else
        {
            --currentPage;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
        }

        ApplyCurrentPage();
    }
    public void Next()
    {
        // The largest offset is skins.Count - slots.Count, which puts the last skin in the last
        // slot. For example, 8 skins and 3 slots give 5. This assumes there are at least as many
        // skins as slots.
        if (currentPage >= skins.Count - slots.Count)
        {
            currentPage = skins.Count - slots.Count;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
        }
        else
        {
            ++currentPage;
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
        }

        ApplyCurrentPage();
    }

    public void ApplyCurrentPage()
    {
        // Ad mode is drawn entirely by ApplyCurrentPage2.
        if (mode == 2)
        {
            ApplyCurrentPage2();
            return;
        }

        // Only the button tint changes here. Prev and Next still run at the ends and clamp
        // themselves.
        if (currentPage == 0)
        {
            btnPrev.color = disabledColor;
        }
        else
        {
            btnPrev.color = enabledColor;
        }

        if (currentPage == skins.Count - slots.Count)
        {
            btnNext.color = disabledColor;
        }
        else
        {
            btnNext.color = enabledColor;
        }

        for (int i = 0; i < slots.Count; ++i)
        {
            // Ad widgets are hidden in price mode, whatever state the slot was left in.
            slots[i].xNum.gameObject.SetActive(false);
            slots[i].adIcon.gameObject.SetActive(false);
            if (i+currentPage == currentSkinId)
            {
                slots[i].icon.sprite = skins[i + currentPage].bent;
                slots[i].selected.gameObject.SetActive(true);
                slots[i].coin.gameObject.SetActive(false);
                slots[i].price.gameObject.SetActive(false);
            }
            else
            {
                slots[i].selected.gameObject.SetActive(false);

                // The flag is looked up by absolute skin index. For example, slot 1 at offset 4
                // reads key "5".
                if (MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.IsSkinOpened, false, (i + currentPage) + string.Empty))
                {
                    slots[i].icon.sprite = skins[i + currentPage].bent;
                    slots[i].coin.gameObject.SetActive(false);
                    slots[i].price.gameObject.SetActive(false);
                }
                else
                {
                    // A locked skin shows its gray sprite together with the coin and its price.
                    slots[i].icon.sprite = skins[i + currentPage].gray;
                    slots[i].coin.gameObject.SetActive(true);
                    slots[i].price.gameObject.SetActive(true);
                    slots[i].price.text = skins[i + currentPage].price + string.Empty;
                }
            }
        }
    }

    public void ApplyCurrentPage2()
    {
        if (currentPage == 0)
        {
            btnPrev.color = disabledColor;
        }
        else
        {
            btnPrev.color = enabledColor;
        }

        if (currentPage == skins.Count - slots.Count)
        {
            btnNext.color = disabledColor;
        }
        else
        {
            btnNext.color = enabledColor;
        }

        for (int i = 0; i < slots.Count; ++i)
        {
            // In ad mode the coin and price are always hidden. Only a locked skin turns the ad
            // icon and counter back on.
            slots[i].coin.gameObject.SetActive(false);
            slots[i].price.gameObject.SetActive(false);

            slots[i].xNum.gameObject.SetActive(false);
            slots[i].adIcon.gameObject.SetActive(false);

            if (i + currentPage == currentSkinId)
            {
                slots[i].icon.sprite = skins[i + currentPage].bent;
                slots[i].selected.gameObject.SetActive(true);
            }
            else
            {
                slots[i].selected.gameObject.SetActive(false);

                if (MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.IsSkinOpened, false, (i + currentPage) + string.Empty))
                {
                    slots[i].icon.sprite = skins[i + currentPage].bent;
                }
                else
                {
                    slots[i].icon.sprite = skins[i + currentPage].gray;

                    slots[i].xNum.gameObject.SetActive(true);
                    slots[i].adIcon.gameObject.SetActive(true);
                    // The counter shows how many ads are still needed: the skin's xNum minus the
                    // ads already watched for that skin. For example, an xNum of 3 with 1 watched
                    // shows "2".
                    int num = skins[i + currentPage].xNum - MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.SkinNumAdsWatched, 0, (i + currentPage) + string.Empty);
                    slots[i].xNum.text = string.Empty + num;
                }
            }
        }
    }

    public void SelectSkin(int slotId)
    {
        //get id of skin
        int skinId = slotId + currentPage;
        // An index outside the list returns at once, without a sound or a redraw.
        if (skinId < 0 || skinId >= skins.Count) return;

        // An opened skin is selected, persisted, applied and confirmed with a sound. It costs
        // nothing.
        if (MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.IsSkinOpened, false, skinId + string.Empty))
        {
            currentSkinId = skinId;
            MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.SelectedSkin, currentSkinId);
            Skin skin = skins[currentSkinId];
            gameController.ApplySkin(skin);
            MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.yesSFX);
        }
        else if (mode != 2)
        {
            int balance = MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.Balance, 0);
            int price = skins[skinId].price;
            // The price may equal the balance. For example, a balance of 100 and a price of 100
            // leave 0.
            if (price <= balance)
            {
                balance -= price;
                MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.Balance, balance);
                MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.IsSkinOpened, true, skinId + string.Empty);
                currentSkinId = skinId;
                MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.SelectedSkin, currentSkinId);
                Skin skin = skins[currentSkinId];
                gameController.ApplySkin(skin);
                MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.buySFX);
            }
            else
            {
                MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.noSFX);
            }
        }
        else
        {
            // num and xnum are read now and captured by the callback. Each rewarded ad adds one to
            // the stored count for this skin.
            int num = MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.SkinNumAdsWatched, 0, skinId + string.Empty);
            int xnum = skins[skinId].xNum - num;

            // Only a true result from the ad updates the count and redraws the page. Any other
            // result leaves everything unchanged.
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, (b) =>
            {
                if (b)
                {
                    --xnum;
                    ++num;
                    MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.SkinNumAdsWatched, num, skinId + string.Empty);

                    // The skin unlocks and is selected when the remaining count reaches zero. For
                    // example, an xNum of 3 with 2 already watched gives 1 - 1 = 0.
                    if (xnum <= 0)
                    {
                        MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.IsSkinOpened, true, skinId + string.Empty);
                        currentSkinId = skinId;
                        MyPlayerPrefs.SetValue(MyPlayerPrefs.Variables.SelectedSkin, currentSkinId);
                        Skin skin = skins[currentSkinId];
                        gameController.ApplySkin(skin);
                    }

                    ApplyCurrentPage();
                }
            });
        }

        // Every in-range tap refreshes the balance label and redraws, refusals included. In ad
        // mode this redraw runs before the ad result, and the callback redraws again.
        lblBalance.text = MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.Balance, 0) + string.Empty;
        ApplyCurrentPage();
    }
}
