/*
 * Draws one slot. Set decides whether the slot is locked from the Basilica level, then shows the
 * type hint on an unlocked empty slot or the soul icon on a filled one. It also colours and pulses
 * the connecting line according to the circle's minimum level. OnClickItem reports the stored slot
 * index to the callback the circle assigned.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulEquipSlotItem : MonoBehaviour
{
	public UISprite     typeIcon;
	public UILabel      unLockLv;
	public Transform    redPoint;
	public Transform    lockedIcon;
	public Transform    lightBg;	
	public LoadTexture  texture;
	
	public UISprite     line;
	
	public System.Action<int> onClickItem;
	private int slotIndex;
	
	void OnClickItem()
	{
		if (onClickItem != null)
		{
			onClickItem (slotIndex);
		}
	}
	
	public void Set(int slotIndex, int unLockedLv, int buildingLv, bool empty, bool showRedPoint, uint soul, int circleMinLv)
	{
		this.slotIndex  = slotIndex;
		
		// A slot unlocks once the building level reaches the required one: buildingLv 5 with
		// unLockedLv 5 counts as unlocked.
		bool isUnlocked = buildingLv >= unLockedLv;
		lockedIcon.gameObject.SetActive (!isUnlocked);
		unLockLv.gameObject.SetActive   (!isUnlocked);
		redPoint.gameObject.SetActive   (showRedPoint);
		
		if (!isUnlocked)
		{
			unLockLv.text = "Lv." + unLockedLv;
		}
		
		// A locked empty slot shows neither the type hint nor a soul texture, only the lock icon
		// and its level.
		typeIcon.gameObject.SetActive (isUnlocked && empty);
		if (isUnlocked && empty)
		{
			typeIcon.spriteName = "basilica_" + (slotIndex % 6);
		}
		texture.gameObject.SetActive (!empty);
		
		if (!empty)
		{
			uint type  = 0;
			uint level = 0;
			SoulProxy.ParseTypeAndLevel(soul, out type, out level);
			
			texture.spriteName        = SoulProxy.GetSoulIconName((int)type, (int)level);
		}
		lightBg.gameObject.SetActive(!empty);
		
		
		line.gameObject.SetActive(circleMinLv > 0);

		// Colours follow levels in bands: 1–2 white, 3–4 green, 5–6 blue, 7–9 purple. Any other
		// positive level falls through to the last sprite.
		if (circleMinLv > 0)
		{
             string spriteName = string.Empty; 
			if (circleMinLv == 1 || circleMinLv == 2)
			{
				spriteName        = "basilica_white";
			}          
			else if (circleMinLv == 3 || circleMinLv == 4)
			{
				spriteName        = "basilica_green";
			}          
			else if (circleMinLv == 5 || circleMinLv == 6)
			{
				spriteName        = "basilica_blue";
			}          
			else if (circleMinLv == 7 || circleMinLv == 8 || circleMinLv == 9)
			{
				spriteName        = "basilica_purple";
			}          
			else//circleMinLv == 10
			{
				spriteName        = "basilica_cheng";
			}
			
			line.spriteName = spriteName;
			
			TweenAlpha lightCell = TweenAlpha.Begin(line.gameObject, 1.0f, 0.25f);
			lightCell.style = UITweener.Style.PingPong;
			lightCell.from  = 1.0f;
			lightCell.to    = 0.25f;
		}

	}
}
