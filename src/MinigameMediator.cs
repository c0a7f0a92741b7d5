/*
 * Mediator for a minigame dialog: on creation it wires the play button and calls Reset, which asks
 * the minigame proxy for the current event and initialises the dialog with it. A click either
 * starts a play request through the proxy or sends "requestPaymentList" when the player can afford
 * neither cost and the play is not free. The proxy's result drives the dialog's play animation,
 * and when that finishes a multi-item multiplay win opens a reward dialog whose closing calls
 * Reset again. Heartbeats refresh the remaining time, while an event update closes the dialog at
 * once, or after the running game if one has started.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class MinigameMediator : DialogMediator<MinigameDialog>
{
	public const string NAME = "minigame";

	/// <summary>
	/// Proxy name passed to the facade lookup, so a subclass can bind this mediator to another
	/// minigame proxy.
	/// </summary>
	private string gameProxyName;

	/// <summary>
	/// Set when a play request is sent and cleared by Reset; decides whether an event update closes
	/// the dialog now or later.
	/// </summary>
	private bool gameStarted;

	/// <summary>
	/// Records an event update that arrived mid-game so that the next Reset closes the dialog
	/// instead of reloading the event.
	/// </summary>
	private bool eventHasBeenUpdated;

	private MinigameEventVO currentMinigameEvent;

	/// <summary>
	/// Compared with the close notification's type to spot when this mediator's own reward dialog
	/// has closed.
	/// </summary>
	private string openedRewardDialogID;

	public MinigameMediator() : this(NAME, NAME, NAME)
	{
	}

	public MinigameMediator(string name = NAME, string dialogID = NAME, string gameProxyName = NAME) : base(name, dialogID)
	{
		this.gameProxyName = gameProxyName;
	}

	protected MinigameProxy MinigameProxy
	{
		get
		{
			return Facade.RetrieveProxy(gameProxyName) as MinigameProxy;
		}
	}

	private PlayerVO Player
	{
		get
		{
			return (Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// Any one of free play, enough tokens or enough rubies allows the play. For example, a
		// single play with TokenCost 5, balance 3, 0 rubies against RubiesCost 10 and no free play
		// sends "requestPaymentList".
		DialogContentComponent.PlayButtonClicked += delegate(object sender, MinigameDialog.PlayButtonEventArgs e)
		{
			bool isMultiplay = e.IsMultiplay;
			bool isFreePlay = !isMultiplay && currentMinigameEvent.IsFreePlay;
			bool hasEnoughTokens;
			bool hasEnoughRubies;
			if (!isMultiplay)
			{
				hasEnoughTokens = CurrentMinigameEvent.TokenCost <= DialogContentComponent.PlayerTokensBalance;
				hasEnoughRubies = Player.rubies >= currentMinigameEvent.RubiesCost;
			}
			else
			{
				hasEnoughTokens = CurrentMinigameEvent.MultiplayTokenCost <= DialogContentComponent.PlayerTokensBalance;
				hasEnoughRubies = Player.rubies >= currentMinigameEvent.MultiplayRubiesCost;
			}
			if (isFreePlay || hasEnoughTokens || hasEnoughRubies)
			{
				gameStarted = true;
				MinigameProxy.PlayGame(OnMinigameProxyPlayRequestComplete, isMultiplay);
			}
			else
			{
				SendNotification("requestPaymentList");
			}
		};
		Reset();
	}

	protected void Reset()
	{
		gameStarted = false;
		if (eventHasBeenUpdated)
		{
			eventHasBeenUpdated = false;
			CloseTargetDialog();
		}
		else
		{
			// The proxy answers through a callback, so the dialog component is checked again
			// before the event is stored and shown.
			Action<MinigameEventVO> action = delegate(MinigameEventVO obj)
			{
				if (DialogContentComponent != null)
				{
					currentMinigameEvent = obj;
					DialogContentComponent.Init(obj, Player);
					UpdateRemainingTime();
				}
			};
			MinigameProxy.RetrieveCurrentGame(action);
		}
	}

	protected MinigameEventVO CurrentMinigameEvent
	{
		get
		{
			return currentMinigameEvent;
		}
	}

	protected virtual void OnMinigameProxyPlayRequestComplete(MinigamePlayResultVO result)
	{
		if (result == null)
		{
			// A null result only returns the dialog to its idle state.
			Reset();
			return;
		}
		if (DialogContentComponent != null)
		{
			// Declared null first so the delegate can unsubscribe itself, which makes it fire once
			// per play.
			EventHandler onGameplayComplete = null;
			onGameplayComplete = delegate
			{
				DialogContentComponent.GameplayComplete -= onGameplayComplete;
				OnGameplayComplete(result);
			};
			DialogContentComponent.GameplayComplete += onGameplayComplete;
			DialogContentComponent.Play(result.WonItemIndex, result.IsMultiplay);
		}
	}

	protected virtual void OnGameplayComplete(MinigamePlayResultVO vo)
	{
		// Only more than one multiplay reward opens a reward dialog; with one or none the dialog
		// resets straight away.
		if (vo != null && vo.MultiplayRewards != null && vo.MultiplayRewards.Count > 1)
		{
			OpenRewardDialog(vo.MultiplayRewards);
		}
		else
		{
			Reset();
		}
	}

	protected void OpenRewardDialog(IList<MinigameItemVO> wonItemList, bool showChestAnim = true)
	{
		// One item uses the single-item dialog; otherwise quantities are summed by item name, so
		// entries named "X" with 3 and 2 become one entry of 5.
		if (wonItemList.Count == 1)
		{
			SingleItemRewardArgs rewardArgs = new SingleItemRewardArgs
			{
				title = currentMinigameEvent.Title,
				item = wonItemList[0].item,
				num = wonItemList[0].quantity
			};
			openedRewardDialogID = (showChestAnim ? "single_item_reward_dialog_with_chest_anim" : "single_item_reward_dialog");
			DialogsProxy.OpenDialog(openedRewardDialogID, rewardArgs, false);
		}
		else
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (MinigameItemVO wonItem in wonItemList)
			{
				if (!dictionary.ContainsKey(wonItem.item.name))
				{
					dictionary.Add(wonItem.item.name, wonItem.quantity);
				}
				else
				{
					// The dictionary holds object values, hence the conversion before adding.
					dictionary[wonItem.item.name] = Convert.ToInt32(dictionary[wonItem.item.name]) + wonItem.quantity;
				}
			}
			ShopItemVO rewardBox = new ShopItemVO
			{
				haveChestButton = true,
				contained_items = dictionary,
				dialogTitle = DI18n.T("minigame.multiplay-reward-dialog-title")
			};
			rewardBox.isShowHeader = false;
			rewardBox.hasCloseButton = false;
			openedRewardDialogID = "shopItemDetailsBoxAnim";
			DialogsProxy.OpenDialog(openedRewardDialogID, rewardBox, false);
		}
	}

	/// <summary>
	/// Wraps one item in a list, which always takes the single-item branch above.
	/// </summary>
	protected void OpenRewardDialog(MinigameItemVO wonItem, bool showChestAnim = true)
	{
		List<MinigameItemVO> list = new List<MinigameItemVO>();
		list.Add(wonItem);
		IList<MinigameItemVO> wonItemList = list;
		OpenRewardDialog(wonItemList, showChestAnim);
	}

	private void UpdateRemainingTime()
	{
		DialogContentComponent.UpdateTime(Utils.FromUnixTime(ApplicationVO.CurrentServerTime));
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("heartBeatCmd");
		list.Add("minigameEventUpdated");
		return list;
	}

	public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "dialogSystem_closeCurrentDialog":
			// Only the reward dialog this mediator opened triggers a Reset, and its ID is cleared
			// so a later close does not match.
			if (notification.Type == openedRewardDialogID)
			{
				openedRewardDialogID = null;
				Reset();
			}
			break;
		case "heartBeatCmd":
			if (DialogContentComponent.EventData != null)
			{
				UpdateRemainingTime();
			}
			break;
		case "minigameEventUpdated":
			// If a game is running, closing waits for Reset, which then sees the flag.
			eventHasBeenUpdated = gameStarted;
			if (!gameStarted)
			{
				DialogsProxy.CloseCurrentDialog();
			}
			break;
		}
	}
}
