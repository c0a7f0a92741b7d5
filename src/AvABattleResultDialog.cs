/*
 * Shows the win or defeat animation after an AvA battle, then a countdown on the leave button.
 * Finishing either animation starts a countdown of CD_BEFORE_LEAVE_AVA in server time. Update
 * refreshes the button text each frame and, at zero, leaves AvA by cleaning up the AvA proxy,
 * closing all dialogs and sending the city notification.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvABattleResultDialog : MonoBehaviour
{
	public const int CD_BEFORE_LEAVE_AVA = 5;
    public ArenaFightAnimation winAnimation;
    public ArenaFightAnimation failAnimation;
	public UITexture mask;
	
	public UILabel leaveButtonText;
	public GameObject leaveButton;
	
	private bool m_startCDBeforeLeaveAvA;
	private int m_timeToLeaveAvA;
	
	public void Init()
	{
		// Stops any countdown left over from an earlier showing.
		m_startCDBeforeLeaveAvA = false;
	}
	
	public void Awake()
	{
		if ( !Application.isPlaying ) return;
		
		winAnimation.completeHandler = new ArenaFightAnimation.AnimationCompleteHandler(OnAnimationComplete);
        failAnimation.completeHandler = new ArenaFightAnimation.AnimationCompleteHandler(OnAnimationComplete);
	}
	
	public void Update()
	{
		if(m_startCDBeforeLeaveAvA)
		{
			// The remaining time is shown clamped at zero, so a deadline of 105 at server time 103
			// shows the OK text followed by "(2)".
			int lastTime = m_timeToLeaveAvA - ApplicationVO.CurrentServerTime;
			leaveButtonText.text = DI18n.T("common.ok")+"("+(lastTime>=0?lastTime:0)+")";
			
			if(lastTime <= 0)
			{
				OnClickLeaveButton();
				// Cleared after leaving so that the leave runs once rather than on every frame.
				m_startCDBeforeLeaveAvA = false;
			}
		}
	}
	
	public void ShowAnimation(bool win, int prevRank, int rank)
	{
		// The button stays hidden until OnAnimationComplete reveals it.
		leaveButton.SetActive(false);
		if (win)
		{
			winAnimation.titleLabel.text = DI18n.T("dialogs.report.win");
        	winAnimation.SetNumber(prevRank, rank);
			winAnimation.gameObject.SetActive(true);
			mask.gameObject.SetActive(true);
		}
		else
		{
			failAnimation.titleLabel.text = DI18n.T("dialogs.report.defeated");
        	failAnimation.SetNumber(prevRank, rank);
			failAnimation.gameObject.SetActive(true);
			mask.gameObject.SetActive(true);
		}
	}
	
    private void OnAnimationComplete()
    {	
		leaveButton.SetActive(true);
		m_startCDBeforeLeaveAvA = true;
		// The deadline is absolute server time, so skipped frames do not stretch the countdown.
		m_timeToLeaveAvA = ApplicationVO.CurrentServerTime + CD_BEFORE_LEAVE_AVA;
    }

    private void OnClickLeaveButton()
    {
		AvAProxy battleProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		battleProxy.CleanUp();
		
		DialogsProxy dialogProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogProxy.CloseAllDialogs();
		
		ApplicationFacade.Instance.SendNotification("citycommand");
	}
}
