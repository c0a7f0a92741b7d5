/*
 * Lists allies' relic explorations that the player can still help. SetData updates the help
 * counter, the owned soul pieces and the help-all button right away. It then rebuilds the rows in
 * a coroutine and stops any earlier rebuild first, so two rebuilds never add rows together. Open
 * asks GrottoProxy for the list: on success InitUI calls SetData with proxy values, and on failure
 * the dialog is closed. The refresh methods walk the grid's children to update times or helped
 * state. Button presses go out through the three Action fields.
 */
using System;
using System.Collections;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class GrottoHelpPanel : DialogContent
{
	public GrottoHelpItem grottoItemTemplate;
	public UIGrid grid;
	public GameObject bottomPrefab;
	public UILabel noItemInfoLabel;
	public UILabel helpTimesLabel;
	public XUILabel ownNumLabel;
	public UIImageButton helpAllButton;

	public Action onDisplayInstruction;

	public Action<long> onClickOneAllyHelp;

	public Action onClickAllHelp;

	private Coroutine initPanelCoroutine;

	public void SetData(System.Collections.Generic.List<GrottoVO.AllyExplore> allies, uint quanlity, int helpedTimes)
	{		
		UpdateHelpedTimes(helpedTimes);
		UpdateOwnSoulPieceNum(quanlity);
		UpdateHelpAllBtnState(allies);

		if (initPanelCoroutine != null)
		{
			StopCoroutine(initPanelCoroutine);
		}
		initPanelCoroutine = StartCoroutine(InitCurrentPanel(allies));
	}

	public void UpdateOwnSoulPieceNum(uint quanlity)
	{
		ownNumLabel.SetText(GrottoExploringFinish.GetOwnedXLabel(quanlity), UIWidget.Pivot.Left);
	}

	public void UpdateHelpedTimes(int times)
	{

		// For example, 2 helps with a maximum of 5 shows "(2/5)".
		var helpTimesTip = times + "/" + GrottoDataTables.Config.max_reward_times_of_ally_help;
		helpTimesLabel.text = DI18n.T("alliancerelic.help_number") + "[ff0000](" + helpTimesTip + ")";
	}

	private IEnumerator InitCurrentPanel(System.Collections.Generic.List<GrottoVO.AllyExplore> allyList)
	{
		var currentItemCount = allyList.Count;

		for (var i = grid.transform.childCount - 1; i >= 0; i--)
		{
			// Destroy takes effect at the end of the frame, so the coroutine waits a frame before
			// adding rows, letting the old ones go first.
			Destroy(grid.transform.GetChild(i).gameObject);
		}
		yield return new WaitForEndOfFrame();

		noItemInfoLabel.gameObject.SetActive(currentItemCount == 0);
		if (currentItemCount == 0)
		{
			yield break;
		}

		for (var i = 0; i < currentItemCount; i++)
		{
			// Allies the player has already helped get no row.
			if (allyList[i].helped)
			{
				continue;
			}

			var gameItem = Instantiate(grottoItemTemplate) as GrottoHelpItem;
			gameItem.transform.parent = grid.transform;
			gameItem.transform.localScale = Vector3.one;
			gameItem.transform.localPosition = Vector3.zero;
			// Every row shares the panel's single-ally callback, and it is set before SetData.
			gameItem.onClickAllyHelp = onClickOneAllyHelp;
			gameItem.SetData(allyList[i]);
			grid.repositionNow = true;

			// Rows are added one per frame.
			yield return new WaitForEndOfFrame();
		}

		grid.Reposition();
		// The ScrollView sits on the grid's grandparent.
		grid.transform.parent.parent.GetComponent<ScrollView>().UpdateBounds();
	}

	public void UpdateHelpAllBtnState(System.Collections.Generic.List<GrottoVO.AllyExplore> allies)
	{
		// An empty list counts as all used, so the button is then disabled.
		var isAllUsed = true;
		for (int i = 0; i < allies.Count; i++)
		{
			if (!allies[i].helped)
			{
				isAllUsed = false;
				break;
			}
		}
		helpAllButton.isEnabled = !isAllUsed;
	}

	public void RefreshGrottoHelpTime()
	{
		for (var i = 0; i < grid.transform.childCount; i++)
		{
			var child = grid.transform.GetChild(i);
			// Every grid child is expected to carry a GrottoHelpItem.
			child.GetComponent<GrottoHelpItem>().SetRemainTime();
		}
	}

	/// <summary>
	/// Finds the first row with the id and disables its button. If helped, the label reads as
	/// already helped and the helper count goes up by one, capped at 4, so 3 shows "4/4" and 4
	/// stays "4/4". allyInfo itself is not changed.
	/// </summary>
	public void RefreshGrottoHelpItemByAllyId(long allyid, bool helped)
	{
		for (var i = 0; i < grid.transform.childCount; i++)
		{
			var itemHp = (grid.transform.GetChild(i).GetComponent<GrottoHelpItem>());
			if (itemHp.allyInfo.allyId == allyid)
			{
				itemHp.helpButton.isEnabled = false;
				if (helped)
				{
					itemHp.helpButtonLabel.text = DI18n.T("alliancerelic.help_already");
					var helperCount = itemHp.allyInfo.helperCount + 1 > 4 ? 4 : itemHp.allyInfo.helperCount + 1;
					itemHp.currentHelperLabel.text = DI18n.T("alliancerelic.partner_name") + "  " + helperCount + "/4";
				}
				break;
			}
		}
	}

	/// <summary>
	/// Disables every row. Only the first helpedCount rows, in grid child order, are marked as
	/// helped with their capped helper count raised.
	/// </summary>
	public void RefreshAllGrottoHelpItems(int helpedCount)
	{
		for (var i = 0; i < grid.transform.childCount; i++)
		{
			var child = grid.transform.GetChild(i);
			child.GetComponent<GrottoHelpItem>().helpButton.isEnabled = false;
			if (i < helpedCount)
			{
				child.GetComponent<GrottoHelpItem>().helpButtonLabel.text = DI18n.T("alliancerelic.help_already");
				var helperCount = child.GetComponent<GrottoHelpItem>().allyInfo.helperCount + 1 > 4 ? 4 : child.GetComponent<GrottoHelpItem>().allyInfo.helperCount + 1;
				child.GetComponent<GrottoHelpItem>().currentHelperLabel.text = DI18n.T("alliancerelic.partner_name") + "  " + helperCount + "/4";
			}
		}
	}

	void HelpAllOnclick()
	{
		if (onClickAllHelp != null)
		{
			onClickAllHelp();
		}
	}

	private void InitUI(System.Collections.Generic.List<GrottoVO.AllyExplore> allies)
	{
		// Both numbers come from the proxy; LeftHelpCount is what the help counter shows.
		SetData(allies, GrottoProxy.Instance.SoulPieceQuantity, GrottoProxy.Instance.LeftHelpCount);
		Debuger.Log("grotto help open");
	}

	public override void Open()
	{
		GrottoProxy.Instance.RequireAllExploreList((obj) =>
		{
			InitUI(GrottoProxy.Instance.AllyExploreList);
		},
		() =>
		{
			// On failure, the dialog is closed by the same id its mediator uses.
			var dialogProxy = (DialogsProxy) ApplicationFacade.Instance.RetrieveProxy("dialogs");
			dialogProxy.CloseDialogByID("allianceGrotto");

		},
		true, true
		);
	}

	void DisplayInstruction()
	{
		if (onDisplayInstruction != null)
		{
			onDisplayInstruction();
		}
	}
}
