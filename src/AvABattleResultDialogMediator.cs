/*
 * Shows the end-of-battle dialog with the player's placing. It orders the AvA proxy's current
 * alliance scores from highest to lowest and finds the player's AvA alliance in that order. It
 * then plays the win animation for first place or a tie with the top score, and the placing
 * animation otherwise.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;

public class AvABattleResultDialogMediator : DialogMediator<AvABattleResultDialog> 
{
	public new const string NAME = "AvABattleResultDialog";
	
	private AvABattleResultDialog battleResultDlg;
	
	public AvABattleResultDialogMediator() : base(NAME, "AvA_BattleResult")
	{
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		battleResultDlg = request.DialogTypeTemplate.Dialog.Content.GetComponent<AvABattleResultDialog>();
		battleResultDlg.Init();
		
		AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		List<AvAProxy.AllianceScore> scores = avaProxy.CurrentScores;
		
		// A selection-style swap sort into descending score order on the list obtained from
		// CurrentScores. Equal scores keep no guaranteed relative order.
		for (int i = 0; i < scores.Count - 1; i++)
		{
			for (int j = i + 1; j < scores.Count; j++)
			{
				if (scores[i].score < scores[j].score)
				{
					AvAProxy.AllianceScore temp = scores[i];
					scores[i] = scores[j];
					scores[j] = temp;
				}
			}
		}
		
		bool isFirstOrTie = false;
		int index;
		
		// The first entry matching the player's alliance sets index. For example, with scores 50,
		// 50, 30, a player at either 50 counts as first. A player at 30 leaves index at 2, so rank
		// 3 is shown. If no entry matches, index ends at scores.Count and the rank passed is Count
		// + 1.
		for (index = 0; index < scores.Count; index++)
		{
			if (scores[index].allianceId == avaProxy.BattleDelegate.PlayerPlayer.ava_alliance_id)
			{
				if (scores[index].score == scores[0].score)
				{
					isFirstOrTie = true;
				}
				break;
			}
		}
		
		if (isFirstOrTie)
		{
			battleResultDlg.ShowAnimation(true, 1, 1);
		}
		else
		{
			battleResultDlg.ShowAnimation(false, index + 1, index + 1);
		}
	}
	
	public AvABattleResultDialog BattleResultDialog
	{
		get { return battleResultDlg; }
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();

		return notifications;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
	}
}
