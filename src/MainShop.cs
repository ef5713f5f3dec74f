/*
 * Runs the in-app purchase shop: Start collects each IAP's price label in list order and restores
 * bought state for progressive items, a coroutine fills the labels from IAPController once it is
 * ready, and purchases go through IAPController with PurchaseComplete as the callback, which sends
 * analytics and marks matching IAPs bought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainShop : MonoBehaviour {

    public JarController jarController;

    public Sprite goldCoin, grayCoin;
    public Sprite goldArrow, redArrow, whiteArrow;
    public Sprite greenDollar, grayDollar;

    public List<IAP> iaps;

    public Text lblBalance;
    public List<Text> prices;
    bool pricesInited = false;

    public ScrollRect scroll;

	// Use this for initialization
	void Start ()
    {
        prices.Clear();
        for (int i = 0; i < iaps.Count; i++)
        {
            bool buyed = MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsIAPBuyed, false, "" + iaps[i].iapid);

            if (iaps[i] is ProgressiveIAP)
            {
                (iaps[i] as ProgressiveIAP).Init(buyed);
            }

            // prices keeps iaps order, and InitPrices asks for price i, so the lists must line up
            // by index.
            prices.Add(iaps[i].lblPrice);
        }

        StartCoroutine(InitPricesCoroutine());
    }
	
    void Update()
    {
        
    }

    public void Open()
    {
        MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX[UnityEngine.Random.Range(0, SFXLibrary.instance.tapSFX.Count)]);
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void BuyIAP(IAP iap)
    {
        Debug.Log("Buy iap " + iap.iapid);
        if (!iap.avaliable)
        {
            ButtonSound.PlayNo();
            //out of stock
            return;
        }

        MakePurchase(iap.iapid);
    }

    void InitPrices()
    {
        if (!IAPController.Instance().Ready())
            return;


        for(int i=0; i < prices.Count; i++)
        {
            prices[i].text = IAPController.Instance().GetPrice(i);
        }

        pricesInited = true;
    }

    IEnumerator InitPricesCoroutine()
    {
        // Polls every half second until the controller has been ready once.
        while (!pricesInited)
        {
            InitPrices();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void MakePurchase(int id)
    {
        Debug.Log("Make purchase " + id);
        // Set before each purchase, replacing any callback set earlier.
        IAPController.Instance().onPurchaseComplete = PurchaseComplete;
        IAPController.Instance().InitiatePurchase(id);
    }

    void PurchaseComplete(int iapid)
    {
        Debug.Log("Purchase complete " + iapid);

        int openedLevel = 0;
        // With a default of true, unsaved levels count as opened; openedLevel ends as the highest
        // index below 30 that reads true.
        for (int i = 0; i < 30; i++)
        {
            if (MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsLevelOpened, true, "" + i))
            {
                openedLevel = i;
            }
        }
        int level = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.CurrentLevel);

        int numPurch = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.NumPurchases);
        numPurch++;

        MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.NumPurchases, numPurch);

        int numDea = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.TotalDeath);
        int levelDeath = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.NumDeath, 0, ""+level);

        Analytics.SendEvent("Purchase", "PurchaseNum", numPurch, "TotalDeath", numDea, "MaxOpenedLevel", openedLevel, "CurrentLevel", level, "LevelDeath", levelDeath);

        for (int i=0; i<iaps.Count; i++)
        {
            if(iaps[i].iapid == iapid)
            {
                // Every IAP with this id is marked, so duplicates are all updated.
                iaps[i].Buyed();
            }
        }
    }

    public void OpenBuyCoinsMenu()
    {
        Open();
        // Open toggles, so this closes the shop if it was open; 0.3 is the vertical scroll
        // position.
        scroll.normalizedPosition = new Vector2(0, 0.3f);
    }

    public void GetMoney(int am)
    {
        // Adds am to the saved balance; a negative am lowers it.
        int balance = MyPlayerPrefs.GetValue<int>(MyPlayerPrefs.Variables.Balance);
        balance += am;
        MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Balance, balance);
        lblBalance.text = "" + balance;
    }
}
