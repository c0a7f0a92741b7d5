/*
 * Drives one mine row. SetState sets the description label, button text, colour and enabled state
 * from the mine number, ruby amount and flags, and stores two server-time deadlines: daylyCount
 * for the claim cooldown and timeCount for the remaining-days counter. Update, on each frame the
 * button is not in buy mode, shows the cooldown on the button and re-enables it when the cooldown
 * ends, and shows the remaining days until timeCount. When timeCount runs out, mine 0 in its pack
 * state switches to daily and writes that into RubymineProxy, while other mines become green buy
 * buttons. lastDays and r carry state between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class RubymineItem : MonoBehaviour {

    public UITexture chestTexture;
    public UILabel Label1;
    public UIImageButton getButton;
    public UILabel buttonLabel;

    public UITexture saleTexture;
    public GameObject saleLabel;
    public UILabel timeLabel;

    public UILabel packageLabel;
    /// <summary>
    /// -1 until SetState runs; the expiry branch in Update acts only when MineNum is 0 or more.
    /// </summary>
    private int MineNum = -1;
    /// <summary>
    /// A large starting value, so the first computed day count is lower and Update takes it as
    /// lastDays instead of clamping to it.
    /// </summary>
    int lastDays = 100000;

    int daylyCount = 0;
    int timeCount = 0;

    string btnText;
    bool isButtonBuy = false;
    /// <summary>
    /// Holds the rubynum of the previous SetState; it is compared at the lastDays check before
    /// being overwritten at the end of SetState.
    /// </summary>
    int r;

    public bool IsButtongBuy
    {
        get { return isButtonBuy; }
    }

    public void SetState(int mineNum,int rubynum, bool needBuy, bool isClaimed, int daylyleft = 0, int timeleft = 0,bool needSaleIcon = true,string buttonstring = "",bool disablebutton = false)
    {
        MineNum = mineNum;
        // Mine 0 shows one of three texts by comparing rubynum with its pack and daily amounts; if
        // both amounts are equal the pack text wins.
        if (rubynum == ManifestProxy.manifestVO.rubymineProperty.mine[0].pack && mineNum == 0)
        {
            Dictionary<string, object> dic1 = new Dictionary<string, object>();
            dic1["num1"] = "[108004]" + rubynum.ToString();
            Label1.text = DI18n.T("dialogs.rubymine.getfree", dic1);
        }
        else if (rubynum == ManifestProxy.manifestVO.rubymineProperty.mine[0].daily && mineNum == 0)
        {
            if (needBuy)
            {
                Label1.text = DI18n.T("dialogs.rubymine.payget");
            }
            else
            {
                Dictionary<string, object> dic2 = new Dictionary<string, object>();
                dic2["color"] = "[108004]";
                dic2["n"] = "[503018]";
                Label1.text = DI18n.T("dialogs.rubymine.getfreeperday", dic2);
            }
        }
        else
        {
            // The package label shows thirty times the mine's daily amount: daily 20 gives "+600".
            packageLabel.text = "+" + (ManifestProxy.manifestVO.rubymineProperty.mine[mineNum].daily * 30).ToString();
            Dictionary<string, object> dic3 = new Dictionary<string, object>();
            dic3["num1"] = ManifestProxy.manifestVO.rubymineProperty.mine[MineNum].pack.ToString();
            dic3["num2"] = "[108004]" + rubynum.ToString();
            dic3["n"] = "[503018]";
            Label1.text = DI18n.T("dialogs.rubymine.rubyget", dic3);

        }
        // The short "get" text is chosen whenever rubynum equals mine 0's daily amount, whichever
        // mine this is.
        if (rubynum == ManifestProxy.manifestVO.rubymineProperty.mine[0].daily)
        {
            btnText = DI18n.T("dialogs.rubymine.get");
            
        }
        else
        {
            Dictionary<string, object> dic3 = new Dictionary<string, object>();
            dic3["num1"] = rubynum.ToString();
            btnText = DI18n.T("dialogs.rubymine.gets",dic3);
        }

        // Three button states: buy (green, enabled), claimed (blue, disabled, showing the
        // cooldown) or claimable (blue, enabled).
        if (needBuy)
        {

            getButton.normalSprite = "button_green_normal";
            getButton.hoverSprite = "button_green_normal";
            getButton.pressedSprite = "button_green_down";

            buttonLabel.text = buttonstring;
            getButton.isEnabled = true ;

            isButtonBuy = true;
        }
        else if (isClaimed)
        {
            // A 3-second margin is added to the cooldown, and daylyCount keeps the same margin so
            // Update's countdown continues without a jump: daylyleft 1000 at server time 900 shows
            // 103 seconds and stores 1003.
            buttonLabel.text = StringFormatter.FormatTime5(daylyleft - ApplicationVO.CurrentServerTime + 3,true);
            daylyCount = daylyleft + 3;
            getButton.normalSprite = "button_blue_normal";
            getButton.hoverSprite = "button_blue_normal";
            getButton.pressedSprite = "button_blue_down";

			getButton.isEnabled = false;
        }
        else
        {
            getButton.normalSprite = "button_blue_normal";
            getButton.hoverSprite = "button_blue_normal";
            getButton.pressedSprite = "button_blue_down";

            buttonLabel.text = buttonstring;
			getButton.isEnabled = true ;
        }

        // Together with the buy branch this leaves isButtonBuy equal to needBuy.
        if (!needBuy)
        {
            isButtonBuy = false;
        }


        if (timeleft > 0)
        {
            
            
            // The same 3-second margin as the cooldown is added to the package time.
            TimeSpan ts = TimeSpan.FromSeconds(timeleft - ApplicationVO.CurrentServerTime + 3);
            if (timeleft - ApplicationVO.CurrentServerTime + 3 > 0)
            {
                timeLabel.gameObject.SetActive(true);
                
                Dictionary<string, object> dic3 = new Dictionary<string, object>();
                int days;
                if (roundinMin == 0)
                {
                    days = ts.Days;
                }
                else
                {
                    // With roundinMin set, remaining minutes are divided by it: 1 day 2 h 30 min
                    // with roundinMin 60 gives (1440 + 120 + 30) / 60 = 26.
                    days = (ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes) / roundinMin;
                }

                // The count shown is one more than the whole units left, so 2 days 5 hours shows
                // 3, except that a disabled button or mine 0 in its pack state shows the plain
                // value.
                ++days;

                if (!getButton.isEnabled || rubynum == ManifestProxy.manifestVO.rubymineProperty.mine[0].pack && MineNum == 0)
                {
                    --days;
                }
             
                // lastDays stays as it was only when the new count is exactly one above it and the
                // ruby amount is unchanged; otherwise it takes the new count.
                if (days - lastDays != 1 || r != rubynum)
                {
                    lastDays = days;
                }
                
                dic3["num1"] = days.ToString();

                timeLabel.text = DI18n.T("dialogs.rubymine.timelefts", dic3);
            }
            else
            {
                timeLabel.gameObject.SetActive(false);
            }
            
            // timeCount is stored even when the time has already passed, so Update's expiry branch
            // can still run.
            timeCount = timeleft;
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
            timeCount = timeleft;
            // With no package time, lastDays returns to its starting value so a later count is
            // taken as new.
            lastDays = 100000;
        }

        if (!needSaleIcon)
        {
            saleTexture.gameObject.SetActive(false);
            saleLabel.SetActive(false);
        }
        else
        {
            saleTexture.gameObject.SetActive(true);
            saleLabel.SetActive(true);
        }
        // Applied last, so it overrides every branch above; Update can still enable the button
        // when a positive daylyCount expires.
        if (disablebutton)
        {
            getButton.isEnabled = false;
        }

        r = rubynum;
    }


    /// <summary>
    /// Minutes per counted unit; 0 counts whole days.
    /// </summary>
    public int roundinMin = 0;

    public void Update()
    {
        // In buy mode Update does nothing, so both countdowns stop updating.
        if (isButtonBuy)
            return;
        
        if (daylyCount > 0)
        {
            // daylyCount already includes the 3-second margin from SetState.
            buttonLabel.text = StringFormatter.FormatTime5(daylyCount - ApplicationVO.CurrentServerTime, true);

            getButton.isEnabled = false;

            if (daylyCount - ApplicationVO.CurrentServerTime <= 0)
            {
                getButton.isEnabled = true;
                getButton.normalSprite = "button_blue_normal";
                getButton.hoverSprite = "button_blue_normal";
                getButton.pressedSprite = "button_blue_down";
                buttonLabel.text = btnText;
            }
        }
        if (timeCount > 0)
        {
            TimeSpan ts = TimeSpan.FromSeconds(timeCount - ApplicationVO.CurrentServerTime + 3);

            int days;
            if (roundinMin == 0)
            {
                days = ts.Days;
            }
            else
            {
                days = (ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes) / roundinMin;
            }


            // Because of the margin, the label stays until 3 seconds after timeCount, the same
            // moment SetState's check stops showing it.
            if (timeCount - ApplicationVO.CurrentServerTime  > -3)
            {
                timeLabel.gameObject.SetActive(true);

                Dictionary<string, object> dic3 = new Dictionary<string, object>();
                ++days;

                if (!getButton.isEnabled)
                {
                    --days;
                }

                // The count never rises above the last value shown, and mine 0 in its pack state
                // always keeps lastDays.
                if (days > lastDays || r == ManifestProxy.manifestVO.rubymineProperty.mine[0].pack && MineNum == 0)
                {
                    days = lastDays;
                }
                else
                {
                    lastDays = days;
                }

                dic3["num1"] = days.ToString();

                timeLabel.text = DI18n.T("dialogs.rubymine.timelefts", dic3);
            }
            else
            {
                timeLabel.gameObject.SetActive(false);

                if (MineNum >= 0)
                {

                    // Mine 0's pack period has ended: it switches to its daily amount, takes its
                    // new end time from rubyEnd[0], clears its cooldown, and writes the new state
                    // into the proxy so later reads of the proxy match this row.
                    if (MineNum == 0 && r == ManifestProxy.manifestVO.rubymineProperty.mine[0].pack)
                    {
                        Dictionary<string, object> dic2 = new Dictionary<string, object>();
                        dic2["color"] = "[108004]";
                        dic2["n"] = "[503018]";
                        Label1.text = DI18n.T("dialogs.rubymine.getfreeperday", dic2);

                        RubymineProxy proxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;
                        timeCount = (int)proxy.rubyEnd[0];

                        daylyCount = 0;
                        r = ManifestProxy.manifestVO.rubymineProperty.mine[0].daily;

                        proxy.rubys[0] = r;
                        proxy.rubyCooldown[0] = daylyCount;
                        proxy.newbieEnd[0] = 0;

                        isButtonBuy = false;

                        buttonLabel.text = DI18n.T("dialogs.rubymine.get");
                    }
                    else
                    {
                        // Any other expired mine turns into a green "get more" buy button; setting
                        // isButtonBuy makes later Update calls return at once.
                        buttonLabel.text = DI18n.T("dialogs.rubymine.getmore");
                        getButton.isEnabled = true;
                        getButton.normalSprite = "button_green_normal";
                        getButton.hoverSprite = "button_green_normal";
                        getButton.pressedSprite = "button_green_down";
                        isButtonBuy = true;
                    }
                }
            }
        } 
    }
}
