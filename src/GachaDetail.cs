/*
 * Detail page for one gacha, driven through IUIPage: a caller sets Data to an OpenRequest, Open
 * fills the page from it via SetData, and Close drops it. SetData fills the title, description,
 * banner texture, draw button, quality star row and a row of general icons, and starts a
 * once-per-second countdown. Jackpot gachas also show the player's jackpot progress out of 100,
 * refreshed by a gacha-list request that Open sends. The countdown reads the stored request, so it
 * goes blank after Close and calls the back handler once the gacha has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class GachaDetail : MonoBehaviour, IUIPage
{
    /// <summary>
    /// Payload passed in through Data. Any other object type becomes null there, and Open then does
    /// nothing.
    /// </summary>
    public class OpenRequest
    {
        public GachaVO gacha;
        public List<GeneralVO> generals;
    }

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

	public UIDraggablePanel draggablePanel;
	public ScrollView tabGanerals;
    public GeneralIcon generalSlotTemplate;

    public UILabel lblGachaTitle;
    public UILabel lblGachaDesc;
    public UITexture texGachaAd;

    public GachaButton btnGacha;
    public UILabel time;

    public GameObject starContainer;
    public UISprite StarTemplate;
    public UISprite general_arrow;

    public Action backHandler;
    public Action<GeneralVO> GeneralClickedHandler;
    public Action<GachaVO> GachaClickHandler;

    public UILabel jackpotLabel;
    public UILabel jackpotNum;

    public GameObject jackpoteffect;

    private GeneralProxy generalProxy;

    List<GameObject> generalSlots = new List<GameObject>();
    /// <summary>
    /// _gacha is the gacha last given to SetData and is what a draw click reports. data is the
    /// request set through Data and drives Open, the countdown and the jackpot refresh.
    /// </summary>
    GachaVO _gacha;
    OpenRequest data;

    /// <summary>
    /// Sets NestScrollView on every UIPanel under the generals scroll view, including any on the
    /// view's own object.
    /// </summary>
    void Awake() {
		var panels = tabGanerals.GetComponentsInChildren<UIPanel>();
        for (var i = 0; i < panels.Length; i++) {
			panels[i].NestScrollView = true;
        }
    }


    public void SetData(GachaVO gacha, List<GeneralVO> generals) {
        _gacha = gacha;
		ResetPosition();

        jackpotLabel.gameObject.SetActive(false);
        jackpotNum.gameObject.SetActive(false);
        jackpoteffect.SetActive(false);
        // The jackpot widgets are hidden first and shown again only for JackPot gachas, so a later
        // call for another gacha does not keep them.
        if (gacha.event_type == GachaVO.GachaEventType.JackPot)
        {
            var replaceInfo = new Dictionary<string, object>();
            replaceInfo.Add("jackpot_value", gacha.event_jackpot);
            jackpotLabel.gameObject.SetActive(true);
            jackpotLabel.text = DI18n.T("general-gacha-jackpot.description",replaceInfo);
            // The effect shows once player_jackpot reaches 100, the value printed as the
            // denominator below. SetJackpotData applies the same threshold.
            if (gacha.player_jackpot >= 100)
            {
                jackpoteffect.SetActive(true);
            }
            else
            {
                jackpoteffect.SetActive(false);
            }
            jackpotNum.gameObject.SetActive(true);
            jackpotNum.text = DI18n.T("common.general-gacha-jackpot") + " :" + gacha.player_jackpot.ToString() + "/100";
        }
        lblGachaTitle.text = DI18n.T("general_gacha_event." + gacha.name + ".name");
        lblGachaDesc.text = DI18n.T("general_gacha_event." + gacha.name + ".description");

        // The texture arrives through a callback that assigns it only if it loaded. OnDestroy
        // later unloads whatever texture ended up here.
        AssetManager.Instance.LoadTexture(gacha.icon, delegate(Texture2D tex)
        {
            if (tex)
            {
                texGachaAd.mainTexture = tex;
            }
        }, texGachaAd, "UITextures/General/" + gacha.icon);

        btnGacha.SetData(gacha,generals);

        CreateStar(gacha.min_quality, gacha.max_quality);

        time.text = string.Empty;
        // CancelInvoke stops any earlier countdown so that repeated SetData calls do not stack
        // timers. UpdateTime then runs at once and every second after.
        CancelInvoke();
        InvokeRepeating("UpdateTime", 0, 1);

        foreach (GameObject o in generalSlots)
        {
            NGUITools.DestroyImmediate(o);
        }
        generalSlots.Clear();

        // The template is enabled only while it is cloned, so each clone starts active, and it is
        // hidden again after the loop. Its ReportLayout width is the spacing between slots.
        generalSlotTemplate.gameObject.SetActive(true);
        ReportLayout templateLayout = generalSlotTemplate.GetComponent<ReportLayout>();
        float width = templateLayout.width;

        int i = 0;
        int count = generals.Count;
        foreach (GeneralVO general in generals)
        {
            GeneralIcon slot = (Instantiate(generalSlotTemplate.gameObject) as GameObject).GetComponent<GeneralIcon>();
            slot.SetData(general, GeneralIcon.Type.Image, false);
            slot.GeneralClickHandler = OnGeneralClicked;

            // Up to three slots are centred in a 580-unit span. With width 150 and two generals,
            // the first starts at (580 - 300) / 2 = 140 and the second at 290. Longer rows start
            // at 0 and scroll.
            if (count <= 3)
            {
                slot.transform.localPosition = new Vector3((580-count*width)/2+ i * width, 0, 0);
            }else
            {
                slot.transform.localPosition = new Vector3(i * width, 0, 0);
            }
            tabGanerals.AddItem(slot.gameObject);
            generalSlots.Add(slot.gameObject);
            i++;
        }
        // The row scrolls only when there are more than three generals, the most that are
        // centred.
        tabGanerals.Scrollable = count > 3;
        generalSlotTemplate.gameObject.SetActive(false);

        // If the content is taller than the panel's bounds, the bounds grow vertically to fit it
        // and keep their x and z.
        Bounds bounds = draggablePanel.bounds;
        Bounds contentBounds = NGUIMath.CalculateRelativeWidgetBounds(draggablePanel.transform, draggablePanel.transform, false);
        if (contentBounds.size.y > bounds.size.y)
            draggablePanel.bounds = new Bounds(new Vector3(bounds.center.x, contentBounds.center.y, bounds.center.z), new Vector3(bounds.size.x, contentBounds.size.y, bounds.size.z));
    }

    /// <summary>
    /// Counts down to the request's end_at in server seconds, and blanks the label when there is no
    /// request or end_at is 0. Once the time has passed, the label is cleared and the back handler
    /// is called on each tick while the request stays set.
    /// </summary>
    public void UpdateTime()
    {
        if (data != null && data.gacha != null && data.gacha.end_at > 0)
        {
            int timeleft = Convert.ToInt32(data.gacha.end_at) - ApplicationVO.CurrentServerTime;
            if (timeleft < 0)
            {
                time.text = string.Empty;
                OnBackClicked();
            }
            else
            {
                time.text = DI18n.T("common.time-remaining") + ": " + StringFormatter.FormatTime9(timeleft);
            }
        }
        else
        {
            time.text = string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds the quality row: min + 1 stars, the arrow, then max + 1 stars, each 34 units apart,
    /// and shifts the container so the row ends at 595. With min 3 and max 5, the first stars sit
    /// at 0 to 102, the arrow at 140 and the next stars at 174 to 344. x ends at 378 and the
    /// container moves to 217.
    /// </summary>
    private void CreateStar(int min, int max)
    {
        int x = 0;
        List<GameObject> stars = new List<GameObject>();
        for (int i = 0; i < starContainer.transform.childCount; i++)
        {
            Transform icon = starContainer.transform.GetChild(i);
            // Every child except one named Arrow is treated as an old star and destroyed.
            if (icon.name != "Arrow")
            {
                stars.Add(icon.gameObject);
            }
        }

        foreach (GameObject star in stars)
        {
            NGUITools.Destroy(star);
        }

        for (int i = 0; i <= min; i++)
        {
            UISprite star = Instantiate(StarTemplate) as UISprite;
            // The scale is read before reparenting and written back after, so the clone keeps the
            // template's local scale under the container.
            Vector3 scale = star.transform.localScale;
            star.transform.parent = starContainer.transform;
            star.transform.localScale = scale;
            star.transform.localPosition = new Vector3(x, 0, 0);
            x += 34;
        }

        x += 4;
        general_arrow.transform.localPosition = new Vector3(x, -3, 0);
        x += 34;

        for (int i = 0; i <= max; i++)
        {
            UISprite star = Instantiate(StarTemplate) as UISprite;
            Vector3 scale = star.transform.localScale;
            star.transform.parent = starContainer.transform;
            star.transform.localScale = scale;
            star.transform.localPosition = new Vector3(x, 0, 0);
            x += 34;            
        }

        starContainer.transform.localPosition = new Vector3(595 - x, starContainer.transform.localPosition.y, starContainer.transform.localPosition.z);
    }

    private void ResetPosition()
    {
        tabGanerals.ResetPosition();
        tabGanerals.dragPanel.transform.localPosition = Vector3.zero;
        tabGanerals.dragPanel.panel.clipRange = new Vector4(320, -150, 604, 300);
        tabGanerals.content.transform.localPosition = new Vector3(18, 0, 0);
    }


    void OnGeneralClicked(GeneralVO general)
    {
        if (GeneralClickedHandler != null)
        {
            GeneralClickedHandler(general);
        }
    }

    void OnGachaClicked()
    {
        GachaClickHandler(_gacha);
    }

    void OnBackClicked()
    {
		if (backHandler != null) {
			backHandler();
		}
		
    }

    #region IUIPage Impl
    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value as OpenRequest;
        }
    }

    public void Open()
    {
        if (data != null)
        {
            generalProxy = PureMVC.Patterns.Facade.Instance.RetrieveProxy("GeneralProxy") as GeneralProxy;
            SetData(data.gacha, data.generals);
            // Only jackpot gachas ask the server for the gacha list, which refreshes the jackpot
            // progress that SetData drew.
            if(data.gacha.event_type == GachaVO.GachaEventType.JackPot )
            {
                generalProxy.RequestGachaListof(RequestGachaListCallBack);
            }
        }

    }

    private void SetJackpotData(GeneralProxy.GachaListVO gachaList)
    {
        jackpotNum.text = DI18n.T("common.general-gacha-jackpot") + " :" + gachaList.jackpot_events[0].player_jackpot.ToString() + "/100";
        if (gachaList.jackpot_events[0].player_jackpot >= 100)
        {
            jackpoteffect.SetActive(true);
        }
        else
        {
            jackpoteffect.SetActive(false);
        }
    }

    /// <summary>
    /// Ignores replies that arrive after Close or carry no jackpot events. It redraws only when the
    /// first jackpot event's player_jackpot differs from the value the page was opened with.
    /// </summary>
    private void RequestGachaListCallBack(GeneralProxy.GachaListVO gachaList)
    {
        if (data != null && gachaList.jackpot_events != null && gachaList.jackpot_events.Count > 0)
        {

            if (gachaList.jackpot_events[0].player_jackpot != data.gacha.player_jackpot)
            {
                SetJackpotData(gachaList);
            }
        }
    }


    /// <summary>
    /// Clearing data makes UpdateTime blank the timer and makes the jackpot callback ignore late
    /// replies. The repeating invoke itself keeps running.
    /// </summary>
    public void Close()
    {
        data = null;
    }
    #endregion
    void OnDestroy()
    {
        if (texGachaAd.mainTexture != null)
        {
            Resources.UnloadAsset(texGachaAd.mainTexture);
        }
        texGachaAd.mainTexture = null;
    }
}
