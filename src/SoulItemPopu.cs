/*
 * Shows a detail popup for one soul, either in a slot or in the warehouse. SetDataInEquip and
 * SetDataInWare choose the button row, store the slot and soul, and fill the icon, localized name,
 * buff description and owned count. Each button handler forwards the stored slot and soul to the
 * callback that SoulItemPopuMediator assigns.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class SoulItemPopu : MonoBehaviour
{
	public LoadTexture    texture;
	public UILabel        lblNum;
	public UILabel        lblName;
	public UILabel        lblDesc;
	
	public Transform      equipBtnList;
	public Transform      wareBtnList;
	
	public UIImageButton   btnUpgrade;
	public UIImageButton   btnExchange;
	public UIImageButton   btnComposite;
	
	public  System.Action<int, uint> onUpgrade;
	public  System.Action<int, uint> onExchange;
	public  System.Action<int, uint> onDrop;
	public  System.Action<int, uint> onComposite;
	public System.Action             onCancel;
	
	private int  slot;
	private uint soul;
	
	public void SetDataInEquip(int slot, uint soul)
	{
		equipBtnList.gameObject.SetActive(true);
		wareBtnList.gameObject.SetActive(false);
		
		this.slot = slot;
		this.soul = soul;
		
		SetSelectSoul(soul);
		// SetSelectSoul fills the owned count for every soul, but the label stays visible only for
		// warehouse souls.
		lblNum.gameObject.SetActive (false);
	}
	
	public void SetDataInWare(uint soul)
	{
		equipBtnList.gameObject.SetActive(false);
		wareBtnList.gameObject.SetActive (true);
		
		// -1 is the marker SoulItemPopuMediator checks to tell a warehouse soul from an equipped
		// one.
		slot = -1;
		this.soul = soul;
		
		SetSelectSoul (soul);
	}
	
	private void SetSelectSoul(uint soul)
	{
		uint type  = 0;
		uint level = 0;
		
		SoulProxy.ParseTypeAndLevel (soul, out type, out level);
		
		texture.spriteName      = SoulProxy.GetSoulItemIcon((int)type, (int)level);
		string prefix           = SoulProxy.GetSoulTranslationPrefix(soul);
		
		lblName.text            = DI18n.T (prefix + "name", 
		                                   new Dictionary<string, object> { { "level", level.ToString () } });
		
		// The parsed type indexes SoulType, and the buff for that type and level fills the {value}
		// placeholder.
		float value             = SoulProxy.GetSoulBuffItem(SoulProxy.SoulType [(int)type], (int)level).value;
		
		lblDesc.text            = DI18n.T (prefix + "description", 
		                                   new Dictionary<string, object> { { "value", value } });
		
		lblNum.text             = DI18n.T("common.owned") + ": " + 
			SoulProxy.Instance.GetSoulCountInWare(soul);
	}
	
	void OnUpgrade()
	{
		if (onUpgrade != null)
		{
			onUpgrade (slot, soul);
		}
	}
	
	void OnExchange()
	{
		if (onExchange != null)
		{
			onExchange (slot, soul);
		}
	}
	
	void OnDrop()
	{
		if (onDrop != null)
		{
			onDrop (slot, soul);
		}
	}
	
	void OnComposite()
	{
		if (onComposite != null)
		{
			onComposite (slot, soul);
		}
	}
	
	void OnCancel()
	{
		if (onCancel != null)
		{
			onCancel ();
		}
	}

}
