/*
 * Builds the world boss main screen: header, remaining time, boss HP bar, action buttons and a
 * tabbed panel of leaderboards and history. The mediator calls LayoutHeader and SetData when the
 * dialog is shown, and then the Fresh methods as notifications arrive. Attack and speed-up clicks
 * go to the delegates the mediator sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class WorldBossMainDialog : MonoBehaviour
{
    [HideInInspector]
	public WorldBossHeader worldBossHeader;

	public WorldBossMainSwapPanel mainSwapPanel;
	public WorldBossWasteTimeGamePanel gamePanel;
	
	public UILabel lblRemainTime;

    public UILabel lblHpProgress;
    public UISlider bossHpProgress;

    public GameObject buttonList;
    public GameObject btnAttack;
    public GameObject btnSpeedUp;
    public UILabel lblCoolDown;

    public System.Action OnAttackAction;
    public System.Action OnSpeedUpAction;


    void Awake()
    {
        // The header must sit on the same game object as this dialog.
        worldBossHeader = gameObject.GetComponent<WorldBossHeader>();
    }

	void Start()
	{
        Layout();
	}

    public void LayoutHeader()
    {
        //地图的尺寸
        float mapWidth = Mainchrome.Size().x;
        float mapHeight = Mainchrome.Size().y;

        worldBossHeader.Layout(mapWidth, mapHeight);
    }
    void Layout()
    {
        //地图的尺寸
        float mapWidth = Mainchrome.Size().x;
        float mapHeight = Mainchrome.Size().y;

        //ALIGN BUTTONS ON RIGHT SIDE OF MAP SCREEN
        Vector3 p = buttonList.transform.localPosition;
        // Places the button list 20 units in from the right edge. Vertically it sits below the map
        // top by the map height less the footer, the chat bar and another 130 units.
        p.x = mapWidth - 20;
        p.y = -(mapHeight - MainContainer.Instance.mainchrome.footer.Height() - MainContainer.Instance.mainchrome.chatBar.Height() - 130);
        buttonList.transform.localPosition = p;

        Vector3 v3 = gamePanel.transform.localPosition;
        // Centers the game panel on the map and keeps its depth.
        gamePanel.transform.localPosition = new Vector3(mapWidth * 0.5f, -mapHeight * 0.5f, v3.z);
    }

    public void SetData(WorldBossActivityVO vo)
	{
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("level", vo.bossLevel);
        worldBossHeader.Title = DI18n.T("worldboss.name", dic);

        FreshRemainTime(vo.endTimeStamp);

        FreshBoss(vo);

		SetAttackBtnState(WorldBossProxy.Instance.bAbleAttack);

        // The swap panel is filled one frame later through the coroutine, not in this call.
        StartCoroutine(Init(vo));
	}

    /// <summary>
    /// 设置进攻按钮状态
    /// </summary>
    /// <param name="bAbleAttack"></param>
    public void SetAttackBtnState(bool bAbleAttack)
    {
        // Only the speed-up button is changed: it shows when attacking is not allowed and world
        // boss jobs exist.
        bool isRemindSpeedUp = (!bAbleAttack) && (WorldBossProxy.Instance.rustJobs.Count > 0);
        btnSpeedUp.SetActive(isRemindSpeedUp);
    }

    IEnumerator Init(WorldBossActivityVO vo)
    {
        // Yielding 0 waits one frame before the panels are filled.
        yield return 0;
        mainSwapPanel.Init(vo);
    }

	public void FreshRemainTime(int timeEnd)
	{
		int remainTime = Mathf.Max(timeEnd - ApplicationVO.CurrentServerTime, 0);
        lblRemainTime.text = StringFormatter.FormatTime6(remainTime, 2);
	}

    public void FreshBoss(WorldBossActivityVO vo)
    {
        // Any nonzero HP below 1% is raised to 0.01 so it still shows as 1%. For example, 5 of
        // 1000 gives 0.005, which becomes 0.01 and "1%". 450 of 1000 shows "45%", and zero HP
        // shows "0%".
        float fillAmount = (float)vo.bossCurrentHp / (float)vo.bossTotalHp;
        if (fillAmount * 100 < 1 && vo.bossCurrentHp != 0)
        {
            fillAmount = 0.01f;
        }

        if (fillAmount * 100 < 10)
        {
            lblHpProgress.text = Mathf.FloorToInt(fillAmount * 100).ToString("0") + "%";
        }
        else
        {
            lblHpProgress.text = Mathf.FloorToInt(fillAmount * 100).ToString("00") + "%"; 
        }
        bossHpProgress.sliderValue = fillAmount;
    }

	public void FreshLeaderBoards(WorldBossActivityVO vo)
	{
		mainSwapPanel.FreshLeaderBoards(vo);
	}

	public void UpdateHistory()
	{
		mainSwapPanel.UpdateHistory();
	}

    public void FreshCoolDownTimeLabel(int remainTime)
    {
        // The text is set even when the label is hidden at zero.
        lblCoolDown.gameObject.SetActive(remainTime > 0);
        lblCoolDown.text = remainTime.ToString();
    }

    #region 按钮点击
    private void OnClickAttack()
    {
        // If the mediator has not set the delegate yet, a click does nothing.
        if (OnAttackAction != null)
        {
            OnAttackAction();
        }
    }

    private void OnClickSpeedUp()
    {
        if (OnSpeedUpAction != null)
        {
            OnSpeedUpAction();
        }
    }

    /// <summary>
    /// 最小化按钮
    /// </summary>
    void SwitchToCityFromWorldBoss()
    {
        MainContainer.Instance.mainchrome.SwitchToCityFromWorldBoss();
    }
    #endregion
}
