/*
 * Runs the wheel minigame. It keeps the chase prize from each play result and, when gameplay ends,
 * shows the rewards at once or first plays the chest-key unlock. Chase prize and key outcomes wait
 * for that unlock to finish before the prize dialog opens or the game resets.
 */
using System;
using UnityEngine;

public class WheelGameMediator : MinigameMediator
{
	public new const string NAME = "wheelGame";

	/// <summary>
	/// Set from each wheel play result, and null when that result carries no chase prize.
	/// </summary>
	private MinigameItemVO wonChasePrize = null;

	public WheelGameMediator() : base(NAME, "wheelGame", "wheelGame")
	{

	}
	
	private WheelGame WheelGame { get { return DialogContentComponent as WheelGame; } }
	
	protected override void OnMinigameProxyPlayRequestComplete(MinigamePlayResultVO result)
	{
		WheelGamePlayResultVO wheelResult = result as WheelGamePlayResultVO;
		if(wheelResult != null)
		{
			wonChasePrize = wheelResult.ChasePrizeItem;
		}
		
		base.OnMinigameProxyPlayRequestComplete(result);
	}
	
	protected override void OnGameplayComplete(MinigamePlayResultVO vo)
	{
		// Only the first reward's item type decides the branch.
		ItemManifestVO item = vo.MultiplayRewards[0].item;
		WheelGamePlayResultVO wheelResult = vo as WheelGamePlayResultVO;
		bool chasePrizeUnlocked = wheelResult != null && wheelResult.ChasePrizeItem != null;
		
		if(!chasePrizeUnlocked && item.MinigameType != "key")
		{
			OpenRewardDialog(vo.MultiplayRewards, false);
		}
		else
		{
			EventHandler onChestKeyUnlocked = null;	
			// The handler removes itself first, so it runs once per unlock and handlers don't pile
			// up over repeated plays.
			onChestKeyUnlocked = (sender, e) =>
			{
				WheelGame.ChestKeyUnlocked -= onChestKeyUnlocked;
				
				if(wonChasePrize == null)
				{
					Reset();
				}
				else
				{
					OpenRewardDialog(wonChasePrize, true);
				}
			};
			
			WheelGame.ChestKeyUnlocked += onChestKeyUnlocked;
			WheelGame.UnlockChestNextKey();
		}
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		// The info button opens the help dialog with the current wheel event's info.
		WheelGame.InfoButtonClicked += (sender, e) =>
		{
			WheelGameEventVO wheelEvent = CurrentMinigameEvent as WheelGameEventVO;
			DialogsProxy.OpenDialog("helpContentDialog", wheelEvent.Info, false);
		};
	}
}
