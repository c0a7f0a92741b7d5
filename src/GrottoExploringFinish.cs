/*
 * Fills the panel for the player's own relic exploration: the relic's name and colour by tier, the
 * helping allies, the ally buff, the expected rewards and the owned soul pieces. SetData stores
 * the status and exploration first, because UpdateFollowHeart and UpdateUIByStatus both read those
 * fields. UpdateFollowHeart can be called again and again to tick the remaining time and the
 * animated dots. It returns false once a running exploration reaches zero. ShareOrGift sends the
 * button press to onShare or onGift, depending on the stored status. OpenAnimation places a chest
 * animation under the nearest UIAnchor and removes it half a second after its callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class GrottoExploringFinish : MonoBehaviour
{
	public UILabel lblRelicName;
	public UILabel lblRemainTime;

	public UISprite spRelic;
	public UISprite spFrame;
	public UILabel lblAllyNums;
	public UILabel lblConditonalTxt;
	public UILabel lblExplore;
	public UILabel lblExploredAnimTxt;
	public GameObject openChestAnimation;
	public UIGrid allyGrid;
	public UILabel lblPlayerNameTemp;

	public LoadTexture item1Texture;
	public UILabel lblItem1Num;

	public LoadTexture item2Texture;
	public UILabel lblItem2Num;

	public LoadTexture item3Texture;
	public UILabel lblItem3Num;

	public XUILabel xOwnedNum;

	public UILabel lblShareOrGift;
	public UIDraggablePanel draggablePanel;

	public UIImageButton shareButton;

	public Action onShare;

	public Action onGift;

	public Action onPlayBoxAnim;

	private OpenBoxAnimation OpenBoxAnimation;

	private GrottoVO.Status status;
	private GrottoVO.MyExplor myExplore;

	private int countDown;
	string[] exploringTxt = {".", "..", "..."};

	public void SetData(GrottoVO.Status status, GrottoVO.MyExplor myExplore, uint quantity)
	{
		this.status = status;
		this.myExplore = myExplore;
		// Relic tiers run from 0 to 3; any other value leaves the name label as it was.
		switch (myExplore.relic)
		{
			case 0:
				lblRelicName.text = DI18n.T("alliancerelic.common_relic.name");
				lblRelicName.color = GrottoVO.Relic_0_Color;
				break;

			case 1:
				lblRelicName.text = DI18n.T("alliancerelic.uncommon_relic.name");
				lblRelicName.color = GrottoVO.Relic_1_Color;
				break;

			case 2:
				lblRelicName.text = DI18n.T("alliancerelic.rare_relic.name");
				lblRelicName.color = GrottoVO.Relic_2_Color;
				break;

			case 3:
				lblRelicName.text = DI18n.T("alliancerelic.epic_relic.name");
				lblRelicName.color = GrottoVO.Relic_3_Color;
				break;
		}

		// Sprite names count from 1, so relic 0 uses "grotto_relic_1" and "grotto_frame_1".
		spRelic.spriteName = "grotto_relic_" + (myExplore.relic + 1);
		spFrame.spriteName = "grotto_frame_" + (myExplore.relic + 1);

		// The status is already stored by this point, so a running exploration shows its time left
		// and dots straight away.
		UpdateFollowHeart();

		// For example, 2 allies with a maximum of 4 shows "(2/4)".
		lblAllyNums.text = DI18n.T("alliancerelic.alliance_member.title") + "  [fcd080](" + myExplore.allyList.Count + "/" + GrottoDataTables.Config.max_count_of_relic_allies + ")[ffffff]:";
		// The buff percent is buff_of_ally_help times the ally count, so 5 with 2 allies shows
		// "10%".
		lblConditonalTxt.text = DI18n.T("alliancerelic.get.buff.title") + "  [fcd080]" + GrottoDataTables.Config.buff_of_ally_help * myExplore.allyList.Count + "%";

		// DestroyImmediate removes the old rows right away, so the Reposition below lays out only
		// the new ones. Going backwards keeps the child indices valid while children are removed.
		for (int i = allyGrid.transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(allyGrid.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < myExplore.allyList.Count; i++)
		{
			// Each ally name is a clone of the template label. The clone is activated explicitly
			// after it is parented to the grid.
			GameObject infoItem = Instantiate(lblPlayerNameTemp.gameObject) as GameObject;
			infoItem.transform.parent = allyGrid.transform;
			infoItem.transform.localPosition = Vector3.zero;
			infoItem.transform.localScale = new Vector3(24, 24, 1);
			infoItem.transform.localRotation = Quaternion.identity;
			infoItem.gameObject.SetActive(true);

			infoItem.GetComponent<UILabel>().text = myExplore.allyList[i];
		}

		allyGrid.Reposition();

		item1Texture.spriteName = "soulpiece";
		var self_production = GrottoProxy.Instance.GetProductionTotalSelf((int)myExplore.relic);
		// The ally share is the player's own production scaled by the buff percent. For example,
		// 200 × 5 × 2 / 100 gives 20.
		var ally_production = self_production * GrottoDataTables.Config.buff_of_ally_help * myExplore.allyList.Count / 100;
		lblItem1Num.text = "x" + self_production;

		item2Texture.spriteName = "soulpiece";
		lblItem2Num.text = "x" + ally_production;

		// The third reward is always one relic item, and its sprite name is the lower-case
		// production name.
		item3Texture.spriteName = GrottoProxy.GetRelicProductionName((int)myExplore.relic).ToLower();
		lblItem3Num.text = "x" + 1;

		xOwnedNum.SetText(GetOwnedXLabel(quantity), UIWidget.Pivot.Left);
		UpdateUIByStatus(status);

		// The scroll bounds are recomputed after the grid has been rebuilt, so scrolling fits the
		// new content.
		draggablePanel.transform.parent.GetComponent<ScrollView>().UpdateBounds();
	}

	/// <summary>
	/// Only RUNNING and FINISHED change labels; any other status is only stored.
	/// </summary>
	public void UpdateUIByStatus(GrottoVO.Status newStatus)
	{
		status = newStatus;

		if (newStatus == GrottoVO.Status.RUNNING)
		{
			// While the exploration runs, the button shares, and it is disabled once the
			// exploration has been shared.
			lblShareOrGift.text = DI18n.T(myExplore.shared ? "alliancerelic.shared.button" : "alliancerelic.share.button");
			shareButton.isEnabled = !myExplore.shared;
			lblExplore.text = DI18n.T("alliancerelic.search_doing");
		}
		else if(newStatus == GrottoVO.Status.FINISHED)
		{
			lblShareOrGift.text = DI18n.T("alliancerelic.receive.button");
			shareButton.isEnabled = true;
			// When finished, the dots and time left are cleared, because UpdateFollowHeart writes
			// them only while running.
			lblExploredAnimTxt.text = string.Empty;
			lblExplore.text = DI18n.T("alliancerelic.search_done");
			lblRemainTime.text = string.Empty;
		}
	}

	/// <summary>
	/// Returns false only when the exploration is running and its time left has reached zero. It
	/// returns true in every other case, including before SetData.
	/// </summary>
	public bool UpdateFollowHeart()
	{
		if (myExplore == null)
		{
			return true;
		}
		if (status == GrottoVO.Status.RUNNING)
		{
			// runAt is the finish time. Clamping to 0 keeps the countdown from going negative.
			var leftTimeToFinish = Math.Max(0, myExplore.runAt - ApplicationVO.CurrentServerTime);
			lblRemainTime.text = DI18n.T("common.timeleft") + ":[ff0000]" + StringFormatter.FormatTime6(leftTimeToFinish, 2);

			// The counter cycles 1, 2, 0, so the dots show "..", "...", "." and then repeat.
			countDown++;
			countDown = countDown % 3;
			lblExploredAnimTxt.text =  exploringTxt[countDown];

			if (leftTimeToFinish == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Builds rich-label content: "Owned:", a soul piece icon and the simplified quantity. When
	/// hasRelicTicket is set, it adds a time-remaining label, a ticket icon and the proxy's
	/// RelicTicket value.
	/// </summary>
	public static List<XUIContent> GetOwnedXLabel(ulong quantity, bool hasRelicTicket = false)
	{
		var ownedLabel = new LabelXUIContent();
		ownedLabel.text = DI18n.T("common.owned") + ": ";
		ownedLabel.color = Color.black;

		var iconTexture = new TextureXUIContent();
		iconTexture.textureSize = 40;
		iconTexture.textureName = "soulpiece_thumb";
		iconTexture.offset = -10f;

		var iconNumLabel = new LabelXUIContent();
		iconNumLabel.text = Utils.NumSimlify2((long)quantity);
		iconNumLabel.color = Color.black;
		iconNumLabel.offset = -10f;


		var timeLabel = new LabelXUIContent();

		List<XUIContent> list;
		if (hasRelicTicket)
		{
			var timeRemainingLabel = new LabelXUIContent();
			timeRemainingLabel.text = DI18n.T("common.time-remaining") + ": ";
			timeRemainingLabel.color = Color.black;
			timeRemainingLabel.offset = 10f;


			var relicTicketIconTexture = new TextureXUIContent();
			relicTicketIconTexture.textureSize = 32;
			relicTicketIconTexture.textureName = "relicticket_thumb";


			timeLabel.text = GrottoProxy.Instance.RelicTicket.ToString();
			timeLabel.color = Color.black;


			list = new List<XUIContent>()
			{
				ownedLabel,
				iconTexture,
				iconNumLabel,
				timeRemainingLabel,
				relicTicketIconTexture,
				timeLabel,
			};
		}
		else
		{
			list = new List<XUIContent>()
			{
				ownedLabel,
				iconTexture,
				iconNumLabel,
			};
			return list;
		}

		return list;
	}

	/// <summary>
	/// Acts on the status from the last SetData or UpdateUIByStatus; any other status does nothing.
	/// </summary>
	void ShareOrGift()
	{
		if (status == GrottoVO.Status.RUNNING)
		{
			if (onShare != null)
			{
				onShare();
			}
		}
		else if(status == GrottoVO.Status.FINISHED)
		{
			if (onGift != null)
			{
				onGift();
			}
		}
	}

	/// <summary>
	/// The caller's callback runs first. The animation object is destroyed about 0.5 seconds after
	/// that.
	/// </summary>
	public void OpenAnimation(Action callBack)
	{
		AddAnimation(() =>
		{
			if (callBack != null)
			{
				callBack();
			}

			StartCoroutine(RemoveOpenBoxAnim());
		});
	}

	/// <summary>
	/// Adds up the local z of every transform from this object up to the anchor's direct child.
	/// This gives the panel's depth under the anchor, and the animation is placed 20 units in front
	/// of it.
	/// </summary>
	void AddAnimation(Action callBack)
	{
		UIAnchor anchor = NGUITools.FindInParents<UIAnchor>(gameObject);
		Transform t = gameObject.transform;
		float cZ = 0.0f;
		while (t != null && t.parent != anchor.gameObject.transform)
		{
			cZ += t.localPosition.z;
			t = t.parent;
		}

		var dialogBg = Instantiate(openChestAnimation) as GameObject;
		dialogBg.transform.parent = anchor.transform;
		dialogBg.transform.localScale = Vector3.one;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		// The y offset is half the gap between the root's manual height and the height that the
		// screen's aspect ratio gives at the manual width. For example, 960 − (1920/1080 × 640 ≈
		// 1138) over 2 gives about −89.
		dialogBg.transform.localPosition = new Vector3(0, (root.manualHeight - (1f * Screen.height / Screen.width * root.manualWidth)) / 2, cZ - 20);
		// The callback is attached only when the spawned object has an OpenBoxAnimation. Without
		// one, the callback never runs and the removal is never started.
		OpenBoxAnimation = dialogBg.GetComponent<OpenBoxAnimation>();
		if (OpenBoxAnimation != null)
		{
			OpenBoxAnimation.OnOpenDialogHandler = callBack;
		}
		dialogBg.animation.Play();
	}

	private IEnumerator RemoveOpenBoxAnim()
	{
		yield return new WaitForSeconds(0.5f);

		// Unity's null check also catches an object that has already been destroyed.
		if (OpenBoxAnimation != null && OpenBoxAnimation.gameObject != null)
		{
			Destroy(OpenBoxAnimation.gameObject);
		}
	}
}
