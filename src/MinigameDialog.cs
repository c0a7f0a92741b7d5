/*
 * Shows a minigame event: title, description, avatar, prize items shuffled into slots, ruby and
 * token costs, the player's token balance, and play buttons. Init stores the event and player and
 * calls RefreshData, which fills every part of the view and snapshots the token balance. A play
 * button click only raises PlayButtonClicked with a multiplay flag. Play must then be called with
 * the index of the won item in EventData.Items. It lowers the displayed balance, and for a single
 * play it starts the animation in which the clicked slot reveals the won item. GameplayComplete
 * fires when that animation ends, or at once for multiplay.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class MinigameDialog : DialogContent
{
	public event EventHandler GameplayComplete;

	public event EventHandler<PlayButtonEventArgs> PlayButtonClicked;

	//this is the adjustment needed in order to position the NGUI dialog next to the menu buttons
	//because it is set high enough no to be overlapped with the quest dialog (which is in between)
	private const float DIALOG_HEADER_Y_CORRECTION = 10f;

	/// <summary>
	/// Share of the spare vertical space that AdaptLayoutToScreen puts between the menu bottom and
	/// the main container.
	/// </summary>
	private const float MAIN_CONTAINER_MARGIN_RATIO = 0.3f;

	public UILabel DescriptionLabel;
	public UILabel RemainingTimeLabel;
	public GameObject itemG;
	public GameObject effect;

	private MinigameEventVO eventData;
	private PlayerVO player;

	public UITexture Avatar;

	/// <summary>
	/// Balance snapshot taken in RefreshCurrency. Play compares costs against this value, not the
	/// live balance, so Init must run before Play.
	/// </summary>
	private int playerTokensBalanceBeforeReward;

	public GameObject CostBlock;
	public UILabel RubiesCostAmountLabel;
	public UILabel TokensCostAmountLabel;
	public UILabel CurrencyCostOrSeparatorLabel;

	public UILabel MultiplayRubiesCostAmountLabel;
	public UILabel MultiplayTokensCostAmountLabel;
	public UILabel MultiplayCurrencyCostOrSeparatorLabel;

	public UILabel TokensBalanceAmountLabel;
	/// <summary>
	/// Shown balance only. Play lowers it locally without touching player.items.
	/// </summary>
	private int displayedTokensBalance;

	/// <summary>
	/// Local x of the play button label when the cost block is shown; the next field is for free
	/// play. Both are applied in RefreshPlayButton.
	/// </summary>
	public float PlayButtonLabelX_WithCost;
	public float PlayButtonLabelX_WithoutCost;

	public GameObject PlayButton;
	public GameObject MultiplayButton;

	public GameObject MainContainer;

	public MinigameDialog()
	{
	}

	public override void Awake()
	{
		// Buttons are wired before Clear hides everything, so the view stays empty until Init
		// fills it.
		base.Awake();
		this.InitButtons();
		this.Clear();
	}

	private void Clear()
	{
		this.DescriptionLabel.text = string.Empty;
		this.RemainingTimeLabel.text = string.Empty;
		this.AvatarVisible = false;
		this.CostBlockVisible = false;
		this.TokensBalanceVisible = false;
		this.PlayButtonVisible = false;
	}

	public virtual void UpdateTime(DateTime currentTime)
	{
		string formattedRemainingTime = this.GetFormattedRemainingTime(currentTime);
		// [FF0000] is an NGUI colour tag that turns the remaining time red.
		this.RemainingTimeLabelText = PrivetorUtilities.DI18n.T("common.time-remaining-long") + ": [FF0000]" + formattedRemainingTime;
	}

	protected string RemainingTimeLabelText
	{
		get
		{
			return this.RemainingTimeLabel.text;
		}
		set
		{
			this.RemainingTimeLabel.text = value;
		}
	}

	protected string GetFormattedRemainingTime(DateTime currentTime)
	{
		// The cast drops fractions, so 90.7 seconds becomes 90. The value is negative once
		// currentTime passes EndTime.
		int totalSeconds = (int)(this.EventData.EndTime - currentTime).TotalSeconds;
		uint parts = 3U;
		return StringFormatter.FormatTime4(totalSeconds, parts);
	}

	protected bool DialogHasCloseButton
	{
		get
		{
			// Requires the hosting Dialog to be a MainDialog.
			return (this.Dialog as MainDialog).HasCloseButton;
		}
		set
		{
			(this.Dialog as MainDialog).HasCloseButton = value;
		}
	}

	public MinigameEventVO EventData
	{
		get
		{
			return this.eventData;
		}
	}

	public PlayerVO Player
	{
		get
		{
			return this.player;
		}
	}

	public virtual void Init(MinigameEventVO eventData, PlayerVO player)
	{
		// Init must be called before UpdateTime, Play or RefreshData, since they read EventData
		// and Player.
		this.DialogHasCloseButton = true;
		this.PlayButtonVisible = true;
		this.eventData = eventData;
		this.player = player;
		this.RefreshData();
	}

	private IList<MinigameItemVO> ItemsData
	{
		get
		{
			return this.EventData.Items;
		}
	}

	private int NumItems
	{
		get
		{
			return this.ItemsData.Count;
		}
	}

	private bool AvatarVisible
	{
		get
		{
			return this.Avatar.gameObject.activeSelf;
		}
		set
		{
			this.Avatar.gameObject.SetActive(value);
		}
	}

	protected virtual void RefreshAvatar()
	{
		// The texture loads asynchronously. The avatar is shown only when a texture arrives and
		// stays hidden from Clear otherwise.
		AssetManager.Instance.LoadTexture(this.EventData.Avatar, new Action<Texture2D>(delegate(Texture2D tex)
		{
			if (tex)
			{
				this.Avatar.mainTexture = tex;
				this.AvatarVisible = true;
			}
		}), this.Avatar, "UITextures/quest_avatar/" + this.EventData.Avatar);
	}

	public MinigameItem[] ItemSlots
	{
		get
		{
			// Rebuilt on every access and ordered by the number left after removing "Item" from
			// each name. The order is numeric, so Item10 comes after Item2. Every slot name must
			// parse as an integer after that removal.
			MinigameItem[] array = base.GetComponentsInChildren<MinigameItem>();
			Array.Sort<MinigameItem>(array, (MinigameItem x, MinigameItem y) => Convert.ToInt32(x.name.Replace("Item", string.Empty)) - Convert.ToInt32(y.name.Replace("Item", string.Empty)));
			return array;
		}
	}

	public void Play(int wonItemIndex, bool isMultiplay = false)
	{
		// The close button is hidden so the dialog stays open during gameplay.
		this.DialogHasCloseButton = false;
		int tokenCost;
		bool deductCost;
		if (!isMultiplay)
		{
			tokenCost = this.EventData.TokenCost;
			// Example: a snapshot of 5 and a cost of 3 shows 2. A snapshot of 2 leaves the display
			// unchanged. A free single play never deducts.
			deductCost = (this.playerTokensBalanceBeforeReward >= tokenCost && !this.IsFreePlay);
		}
		else
		{
			tokenCost = this.EventData.MultiplayTokenCost;
			deductCost = (this.playerTokensBalanceBeforeReward >= tokenCost);
		}
		if (deductCost)
		{
			this.DisplayedTokensBalance -= tokenCost;
		}
		this.CostBlockVisible = false;
		if (!isMultiplay)
		{
			this.StartGameplay(wonItemIndex);
		}
		else
		{
			// Multiplay has no animation and raises GameplayComplete at once.
			this.RaiseSlotSelected();
		}
	}

	/// <summary>
	/// Each slot gets a click handler that reveals the won item in whichever slot is clicked.
	/// </summary>
	protected virtual void StartGameplay(int wonItemIndex = -1)
	{
		this.PlayButtonVisible = false;
		MinigameAnimation gameAnim = base.GetComponent<MinigameAnimation>();
		List<KeyValuePair<MinigameItem, EventHandler>> subscribedHandlers = new List<KeyValuePair<MinigameItem, EventHandler>>();
		foreach (MinigameItem minigameItem in this.ItemSlots)
		{
			// A local copy is used so each closure keeps its own slot.
			MinigameItem clickItem = minigameItem;
			EventHandler onItemClicked = null;
			onItemClicked = delegate(object clickSender, EventArgs clickE)
			{
				// Stays 0 if no slot's item name matches the won item.
				int matchedSlot = 0;
				for (int i = 0; i < this.ItemSlots.Length; i++)
				{
					MinigameItem slotItem = this.ItemSlots[i];
					if (slotItem.Manifest.item.name == this.ItemsData[wonItemIndex].item.name)
					{
						matchedSlot = i;
						break;
					}
				}
				// The slot that held the won item takes the clicked slot's item. Together with the
				// next assignment this swaps the two, so the won item ends up under the player's
				// click.
				this.ItemSlots[matchedSlot].SetManifestLite(clickItem.Manifest);
				// Every slot's handler from this gameplay is removed.
				foreach (KeyValuePair<MinigameItem, EventHandler> subscribed in subscribedHandlers)
				{
					subscribed.Key.Clicked -= subscribed.Value;
				}
				clickItem.Manifest = this.ItemsData[wonItemIndex];
				// Handlers are removed before the animation starts, so only the first click
				// counts.
				gameAnim.OnItemClicked(clickItem);
			};
			minigameItem.Clicked += onItemClicked;
			subscribedHandlers.Add(new KeyValuePair<MinigameItem, EventHandler>(minigameItem, onItemClicked));
		}
		EventHandler onGameplayComplete = null;
		onGameplayComplete = delegate(object sender, EventArgs e)
		{
			// The handler unsubscribes itself so a later gameplay does not raise GameplayComplete
			// twice.
			gameAnim.GameplayComplete -= onGameplayComplete;
			this.RaiseSlotSelected();
		};
		gameAnim.GameplayComplete += onGameplayComplete;
		gameAnim.StartAnim();
	}

	protected void RaiseSlotSelected()
	{
		if (this.GameplayComplete != null)
		{
			this.GameplayComplete(this, EventArgs.Empty);
		}
	}

	protected virtual void RefreshData()
	{
		// Order matters: RefreshCurrency sets the balance snapshot that Play relies on.
		this.RefreshBasicLabels();
		this.RefreshItems();
		this.RefreshCurrency();
		this.RefreshAvatar();
		this.RefreshPlayButton();
	}

	protected virtual void RefreshBasicLabels()
	{
		this.Dialog.Title = this.EventData.Title;
		this.DescriptionLabel.text = this.EventData.Description;
	}

	protected virtual void RefreshItems()
	{
		// Shuffle by sorting the items on random float keys.
		IList<MinigameItemVO> list = new List<MinigameItemVO>(this.ItemsData);
		// Random keys are floats, so ties between items are negligible.
		// Shuffling a copy keeps EventData.Items in its own order, which wonItemIndex indexes
		// into.
		list = (from arg in list
		orderby UnityEngine.Random.value
		select arg).ToList<MinigameItemVO>();
		// ItemSlots must have at least NumItems slots. Slots beyond that keep their previous
		// items.
		for (int i = 0; i < this.NumItems; i++)
		{
			this.ItemSlots[i].Manifest = list[i];
		}
	}

	private bool IsFreePlay
	{
		get
		{
			return this.EventData.IsFreePlay;
		}
	}

	protected virtual void RefreshCurrency()
	{
		// Snapshot of the balance taken when the data is refreshed.
		this.playerTokensBalanceBeforeReward = this.PlayerTokensBalance;
		string text = "-" + PrivetorUtilities.DI18n.T("common.or") + "-";
		this.RubiesCostAmountLabel.text = this.EventData.RubiesCost.ToString();
		this.TokensCostAmountLabel.text = this.EventData.TokenCost.ToString();
		this.CurrencyCostOrSeparatorLabel.text = text;
		// The multiplay labels are optional and are treated as present together, judged by the
		// rubies label.
		if (this.MultiplayRubiesCostAmountLabel != null)
		{
			this.MultiplayRubiesCostAmountLabel.text = this.EventData.MultiplayRubiesCost.ToString();
			this.MultiplayTokensCostAmountLabel.text = this.EventData.MultiplayTokenCost.ToString();
			this.MultiplayCurrencyCostOrSeparatorLabel.text = text;
		}
		this.TokensBalanceVisible = true;
		this.DisplayedTokensBalance = this.PlayerTokensBalance;
		// A free play hides the cost block.
		this.CostBlockVisible = !this.IsFreePlay;
	}

	protected virtual bool CostBlockVisible
	{
		get
		{
			return this.CostBlock.activeSelf;
		}
		set
		{
			this.CostBlock.SetActive(value);
		}
	}

	private int DisplayedTokensBalance
	{
		get
		{
			return this.displayedTokensBalance;
		}
		set
		{
			this.displayedTokensBalance = value;
			// The setter keeps the label in step with the value.
			this.TokensBalanceAmountLabel.text = this.displayedTokensBalance.ToString();
		}
	}

	private bool TokensBalanceVisible
	{
		get
		{
			return this.TokensBalanceAmountLabel.gameObject.activeSelf;
		}
		set
		{
			this.TokensBalanceAmountLabel.gameObject.SetActive(value);
		}
	}

	protected virtual string TicketItemName
	{
		get
		{
			return "MiniGameTicket";
		}
	}

	public int PlayerTokensBalance
	{
		get
		{
			// The balance is the count of the ticket item in player.items, or 0 when it has none.
			// Subclasses can change which item counts by overriding TicketItemName.
			return this.Player.items.ContainsKey(this.TicketItemName) ? this.Player.items[this.TicketItemName] : 0;
		}
	}

	private bool PlayButtonVisible
	{
		get
		{
			return this.PlayButton.activeSelf;
		}
		set
		{
			this.PlayButton.SetActive(value);
			// MultiplayButton is optional and follows the play button's visibility.
			if (this.MultiplayButton != null)
			{
				this.MultiplayButton.SetActive(value);
			}
		}
	}

	protected virtual void InitButtons()
	{
		this.InitButton(this.PlayButton, "OnPlayButtonMessageClicked");
		if (this.MultiplayButton != null)
		{
			this.InitButton(this.MultiplayButton, "OnPlayButtonMessageClicked");
		}
	}

	private void InitButton(GameObject button, string functionName)
	{
		// An existing UIButtonMessage is reused; otherwise one is added. NGUI then sends
		// functionName to target with the clicked button's GameObject.
		UIButtonMessage uibuttonMessage = button.GetComponent<UIButtonMessage>();
		if (uibuttonMessage == null)
		{
			uibuttonMessage = button.AddComponent<UIButtonMessage>();
		}
		uibuttonMessage.target = base.gameObject;
		uibuttonMessage.functionName = functionName;
	}

	private void OnPlayButtonMessageClicked(GameObject button)
	{
		// Multiplay is recognised by comparing the sender with MultiplayButton by reference. Both
		// buttons share one handler.
		this.OnPlayButtonClicked(button == this.MultiplayButton);
	}

	protected void OnPlayButtonClicked(bool isMultiplay = false)
	{
		if (this.PlayButtonClicked != null)
		{
			this.PlayButtonClicked(this, new PlayButtonEventArgs
			{
				IsMultiplay = isMultiplay
			});
		}
	}

	protected virtual void RefreshPlayButton()
	{
		UILabel component = this.PlayButton.transform.Find("Label").GetComponent<UILabel>();
		component.text = (this.IsFreePlay ? PrivetorUtilities.DI18n.T("minigame.free-play") : PrivetorUtilities.DI18n.T("minigame.play-now"));
		Vector3 localPosition = component.transform.localPosition;
		// The label moves because the cost block is shown beside it only when the play is not
		// free.
		localPosition.x = (this.IsFreePlay ? this.PlayButtonLabelX_WithoutCost : this.PlayButtonLabelX_WithCost);
		component.transform.localPosition = localPosition;
	}

	public override void Open()
	{
		base.Open();
		// Layout runs after base.Open so the menu and panel positions it measures are in place.
		this.AdaptLayoutToScreen();
	}

	protected virtual void AdaptLayoutToScreen()
	{
		MainDialog mainDialog = this.Dialog as MainDialog;
		Transform menuA = mainDialog.MenuA.transform;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(mainDialog.transform, menuA, false);
		float menuHeight = bounds.size.y + DIALOG_HEADER_Y_CORRECTION;
		float freeHeight = ScreenAdapter.AdaptedScreenHeight - menuHeight;
		float size_y = NGUIMath.CalculateRelativeWidgetBounds(base.transform, this.MainContainer.transform, false).size.y;
		float menuBottomY = bounds.min.y - DIALOG_HEADER_Y_CORRECTION - mainDialog.ContentSwapPanel.transform.localPosition.y;
		// Example: a menu height of 80 gives menuHeight 90, so a screen height of 640 leaves 550.
		// A container height of 400 leaves 150 spare, and 0.3 of that is 45. A menu min.y of 200
		// with panel y 0 gives menuBottomY 190, so containerY is 145.
		float containerY = menuBottomY - (freeHeight - size_y) * MAIN_CONTAINER_MARGIN_RATIO;
		Vector3 localPosition = this.MainContainer.transform.localPosition;
		localPosition.y = containerY;
		this.MainContainer.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Sent with PlayButtonClicked. IsMultiplay is true only when the multiplay button was clicked.
	/// </summary>
	public class PlayButtonEventArgs : EventArgs
	{
		public bool IsMultiplay;
	}
}
