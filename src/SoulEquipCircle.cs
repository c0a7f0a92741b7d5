/*
 * Renders one circle of six soul slots. SetCircleData derives the circle index from a starting
 * slot index, asks SoulProxy for the circle's minimum soul level, and fills each of the six
 * SoulEquipSlotItem children through SetSlot. SetSlot combines upgrade, higher-level and
 * equippable-empty checks into one red-point flag and hands each slot the current click callback.
 * Both Action fields must be set before SetCircleData, because SetSlot copies onClickSlotItem at
 * that moment. ResetItems is an editor context-menu helper that places the six slots and their
 * connecting lines around the centre.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulEquipCircle : MonoBehaviour
{
	public System.Collections.Generic.List<SoulEquipSlotItem> slots;
	public UISprite                                           starEffect;
	
	/// <summary>
	/// Index of this circle among the dialog's circles: slots 0 to 5 give 0, slots 6 to 11 give 1,
	/// and so on.
	/// </summary>
	private int circleIndex;
	
	public System.Action<int> onClickCircleCenter;
	public System.Action<int> onClickSlotItem;
	
	void OnClickCenter()
	{
		if (onClickCircleCenter != null)
		{
			onClickCircleCenter (circleIndex);
		}
	}
	
	public void SetCircleData(int slotStartIndex)
	{
		// Integer division of a multiple of 6, which is what SoulEquipDialog passes (i * 6): a
		// start of 12 gives circle 2.
		circleIndex = slotStartIndex / 6;
		
		int circleMinLv = SoulProxy.Instance.GetCircleSoulMiniLv (circleIndex);
		
		for (int i = slotStartIndex; i < slotStartIndex + 6; i++)
		{
			SetSlot (i, circleMinLv);
		}
		
		// A positive minimum level lights the circle, and the star sprite ping-pongs between full
		// and quarter alpha over one second.
		if (circleMinLv > 0)
		{
			TweenAlpha whiteCell = TweenAlpha.Begin(starEffect.gameObject, 1.0f, 0.25f);
			whiteCell.style = UITweener.Style.PingPong;
			whiteCell.from  = 1.0f;
			whiteCell.to    = 0.25f;
		}
	}
	
	public void SetSlot(int slot, int circleMinLv)
	{
		int buildingLv         = CityProxy.instance.City.GetBasilicaLv ();
		uint soul              = SoulProxy.Instance.GetSoul (slot);
		uint nextLvSoul        = SoulProxy.GetNextLvSoul (soul);
		// A next-level id of 0 skips the upgrade red-point query, so the flag stays false.
		bool showroutPointUp   = nextLvSoul != 0 && SoulProxy.Instance.IsHaveUpgradeRedPoint (nextLvSoul);
		bool isEmpty           = SoulProxy.Instance.IsSlotEmpty (slot);
		bool showroutPointHigh = SoulProxy.Instance.IsHaveHighLevelSoul (soul);

		bool showRoutPoint     = showroutPointUp || showroutPointHigh || (isEmpty && SoulProxy.Instance.IsEmptySlotAbleEquip (slot));
		
		// slot % 6 picks the child within this circle, so global slot 14 maps to child 2. The
		// callback is reassigned on every refresh so that it follows the dialog's latest
		// assignment.
		slots [slot % 6].onClickItem = onClickSlotItem;
		slots [slot % 6].Set(slot, SoulProxy.Instance.GetUnLockLevel (slot),
		                     buildingLv, isEmpty, showRoutPoint, soul, circleMinLv);
	}
	
	/// <summary>
	/// Each slot's "line" child is offset back toward the circle centre and rotated in 60-degree
	/// steps to match the slot's position.
	/// </summary>
	[ContextMenu ("ResetItems")]
	public void ResetItems ()
	{
		slots [0].transform.localPosition = new Vector3 (0.0f, 132f, 0.0f);
		slots [0].transform.FindChild ("line").localPosition = new Vector3 (0.0f, -57f, -6.0f);
		slots [0].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);

		slots [1].transform.localPosition = new Vector3 (112f, 70f, 0.0f);
		slots [1].transform.FindChild ("line").localPosition = new Vector3 (-47f, -33f, -6.0f);
		slots [1].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, -60f);

		slots [2].transform.localPosition = new Vector3 (112f, -62f, 0.0f);
		slots [2].transform.FindChild ("line").localPosition = new Vector3 (-46.6f, 26.2f, -6.0f);
		slots [2].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, -120f);

		slots [3].transform.localPosition = new Vector3 (0.0f, -125f, 0.0f);
		slots [3].transform.FindChild ("line").localPosition = new Vector3 (0.0f, 50f, -6.0f);
		slots [3].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);

		slots [4].transform.localPosition = new Vector3 (-111f, -62f, 0.0f);
		slots [4].transform.FindChild ("line").localPosition = new Vector3 (47f, 22f, -6.0f);
		slots [4].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, 120f);

		slots [5].transform.localPosition = new Vector3 (-111f, 70f, 0.0f);
		slots [5].transform.FindChild ("line").localPosition = new Vector3 (45f, -34f, -6.0f);
		slots [5].transform.FindChild ("line").localEulerAngles = new Vector3 (0.0f, 0.0f, 60f);

	}
}
