/*
 * Shows one offer in a chain of purchases linked through prev and next, where each offer opens
 * only after the one before it is bought. Init sets visibility, coin and arrow sprites and
 * availability from the bought flags. Buyed stores the purchase and gives the next offer a 60
 * minute deadline, which Update counts down. A missed deadline, a stored time that can't be read,
 * or buying the last offer drops every offer in the chain and re-inits them from the head, so
 * progress starts over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressiveIAP : IAP
{
    public MainShop controller;

    public Image img;
    public Image imgOK;
    public Text lblReward;
    public Image iconPrice;
    public Image imgTimer;
    public Text lblTimer;
    public ProgressiveIAP prev;
    public ProgressiveIAP next;
    public Image arrowNext;

    [SerializeField]
    bool first;
    [SerializeField]
    bool buyed;

    DateTime expireTime;
    bool trackTime;

    public void Init(bool buyed)
    {
        // An offer is open if it is the first one, is already bought, or its predecessor is
        // bought.
        bool init = first;
        this.buyed = buyed;

        if (buyed)
        {
            init = true;
        }
        if (prev != null && prev.buyed)
        {
            init = true;
        }

        if (buyed || init)
        {
            img.sprite = controller.goldCoin;
        }
        else
        {
            img.sprite = controller.grayCoin;
        }

        if (buyed)
        {
            imgOK.gameObject.SetActive(true);
            lblReward.gameObject.SetActive(false);
        }
        else
        {
            imgOK.gameObject.SetActive(false);
            lblReward.gameObject.SetActive(true);
        }

        if (!init)
        {
            imgTimer.gameObject.SetActive(false);
        }
        else
        {
            // Only later offers show a countdown, since only they get a deadline from Buyed.
            if (!first)
            {
                imgTimer.gameObject.SetActive(true);
            }
            else
            {
                imgTimer.gameObject.SetActive(false);
            }
        }

        if (buyed)
        {
            imgTimer.gameObject.SetActive(false);
        }

        // Each offer sets the arrow on its predecessor: red and moving when this offer is open but
        // unbought, white when it is locked, gold when it is bought.
        if (!buyed && init && prev != null)
        {
            prev.arrowNext.sprite = controller.redArrow;
            prev.arrowNext.GetComponent<IAPArrow>().move = true;
            lblPrice.gameObject.SetActive(true);
            iconPrice.gameObject.SetActive(true);
        }
        if (!buyed && !init && prev != null)
        {
            prev.arrowNext.sprite = controller.whiteArrow;
            prev.arrowNext.GetComponent<IAPArrow>().move = false;
            lblPrice.gameObject.SetActive(false);
            iconPrice.gameObject.SetActive(false);
        }
        if (buyed && prev != null)
        {
            prev.arrowNext.sprite = controller.goldArrow;
            prev.arrowNext.GetComponent<IAPArrow>().move = false;
        }

        avaliable = init;

        if (buyed)
        {
            avaliable = false;
        }

        CheckForExpire();
    }

    public override void Buyed()
    {
        if (onPurchased != null)
        {
            onPurchased.Invoke();
        }

        if (next == null)
        {
            //drop all!!!
            ProgressiveIAP tmp = this;
            // Walks back to the head dropping each offer, then re-inits forward from the head.
            while (tmp.prev != null)
            {
                tmp.Drop();
                tmp = tmp.prev;
            }
            tmp.Drop();

            while (tmp != null)
            {
                tmp.Init(false);
                tmp = tmp.next;
            }

            return;
        }

        MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsIAPBuyed, true, "" + iapid);
        MyPlayerPrefs.DeleteKey(MyPlayerPrefs.Variables.PIAPExpiretime, "" + iapid);
        buyed = true;
        Init(true);

        if (next != null)
        {
            // Deadline for the next offer, stored as text and read back by its CheckForExpire
            // through DateTime.TryParse.
            string str = DateTime.Now.AddMinutes(60).ToString();
            MyPlayerPrefs.SetValue<string>(MyPlayerPrefs.Variables.PIAPExpiretime, str, "" + next.iapid);

            next.Init(false);
        }
    }

    void Update()
    {
        if (trackTime)
        {
            float seconds = (float)expireTime.Subtract(DateTime.Now).TotalSeconds;
            if (seconds <= 0)
            {
                Abort();
            }
            else
            {
                lblTimer.text = SecondsToTime.Convert((int)seconds);
            }
        }
    }

    private void OnEnable()
    {
        CheckForExpire();
    }

    void CheckForExpire()
    {
        // With no stored deadline nothing is tracked. Drop removes the key before Init calls back
        // here, so a reset doesn't set off another Abort.
        if (MyPlayerPrefs.HasKey(MyPlayerPrefs.Variables.PIAPExpiretime, "" + iapid))
        {
            string str = MyPlayerPrefs.GetValue<string>(MyPlayerPrefs.Variables.PIAPExpiretime, "", "" + iapid);
            if (!DateTime.TryParse(str, out expireTime))
            {
                Abort();
            }
            else
            {
                if ((expireTime.CompareTo(DateTime.Now)) < 0)
                {
                    Abort();
                }
                else
                {
                    trackTime = true;
                }
            }
        }
        else
        {
            trackTime = false;
        }
    }

    /// <summary>
    /// Finds the tail first, so the drop covers the whole chain and not only this offer and those
    /// before it.
    /// </summary>
    void Abort()
    {
        trackTime = false;
        ProgressiveIAP tmp = this;
        while (tmp.next != null)
        {
            tmp = tmp.next;
        }
        while (tmp.prev != null)
        {
            tmp.Drop();
            tmp = tmp.prev;
        }
        tmp.Drop();

        while (tmp != null)
        {
            tmp.Init(false);
            tmp = tmp.next;
        }
    }

    /// <summary>
    /// Clears the stored bought flag and deadline. Callers re-Init afterwards to refresh the
    /// display.
    /// </summary>
    public void Drop()
    {
        MyPlayerPrefs.SetValue<bool>(MyPlayerPrefs.Variables.IsIAPBuyed, false, "" + iapid);
        buyed = false;
        MyPlayerPrefs.DeleteKey(MyPlayerPrefs.Variables.PIAPExpiretime, "" + iapid);
    }
}
