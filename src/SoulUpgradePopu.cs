/*
 * Shows a popup that compares a soul with its next-level soul (names, buff percentages, type
 * sprites and icons) in one of two modes chosen by the caller. SetAutoUpgradeData shows the auto
 * panel: a level description and one cloned item per entry of the given soul list, with the
 * upgrade button. SetUpgradeData shows the composite panel: a number input and slider that both
 * range over 0..maxCompositeNum, and a rich label stating how many souls are consumed (three per
 * composite) and how many are made. The input and slider handlers keep each other in step and
 * enable the composite button only for a nonzero count. The button handlers forward to the
 * onAutoUpgrade, onUpgrade and onCancel actions set by the owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulUpgradePopu : MonoBehaviour
{
    //composite
    public LoadTexture textureCurrentSoul;
    public LoadTexture textureNextSoul;
    public UILabel lblCurrentSoulName;
    public UILabel lblNextSoulName;
    public UISprite spriteCurrentSoulType;
    public UISprite spriteNextSoulType;
    public UILabel lblCurrentBuff;
    public UILabel lblNextBuff;

    //composite all
    public UILabel lblAutoDesc;
    public SoulEquipExItem soulEquipExItem;
    public UITable table;
    
    //composite num
    public UIInput numInput;
    public UISlider numSlider;
    public LoadTexture textureSmallCurrentSoul;
    public LoadTexture textureSmallNextSoul;
    public UILabel lblConsumeNum;
    public UILabel lblCompositeNum;

    public Transform upgradeTransform;
    public Transform autoUpgradeTransform;
    public Transform btnUpgradeTran;
    public Transform btnCompositeTran;

    public XUILabel xLabel;
    /// <summary>
    /// Set only by SetAutoUpgradeData and passed back unchanged through onAutoUpgrade.
    /// </summary>
    private int slot;

    private uint curSoul;//at composite mode this is the composite soul from,not the final composited soul,it is the soul in ware
    private uint nextSoul;
    /// <summary>
    /// Upper bound for the input and the slider; the slider position is the chosen count divided by
    /// this value.
    /// </summary>
    private long maxCompositeNum;//max composited num

    public System.Action<int> onAutoUpgrade;
    public System.Action<uint, long> onUpgrade;//Soul and selected composited num
    public System.Action onCancel;

    public void SetAutoUpgradeData(int slot,uint currentSoul, uint targetSoul,Dictionary<uint,long> soulList)
    {
        this.slot = slot;
        curSoul = currentSoul;
        nextSoul = targetSoul;
        autoUpgradeTransform.gameObject.SetActive(true);
        upgradeTransform.gameObject.SetActive(false);
        btnUpgradeTran.gameObject.SetActive(true);
        btnCompositeTran.gameObject.SetActive(false);
        SetSoulUI(currentSoul,targetSoul);
        uint curLv = SoulProxy.GetSoulLevel(currentSoul);
        uint nextLv = SoulProxy.GetSoulLevel(targetSoul);
        lblAutoDesc.text = PrivetorUtilities.DI18n.T("dragonessence.ugrade.description",new Dictionary<string, object>(){{"lowlevel",curLv.ToString()},{"highlevel",nextLv.ToString()}});
        // Keys are copied to a list so the dictionary can be indexed by position; each key becomes
        // one cloned SoulEquipExItem parented under the table, and the table is repositioned after
        // each clone.
        List<uint> keys = new List<uint>(soulList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            GameObject equipObj = Instantiate(soulEquipExItem.gameObject) as GameObject;
            equipObj.transform.parent = table.transform;
            equipObj.transform.localPosition = Vector3.zero;
            equipObj.transform.localScale = Vector3.one;
            SoulEquipExItem equipItem = equipObj.GetComponent<SoulEquipExItem>();
            equipItem.SetData(keys[i], soulList[keys[i]]);
            table.Reposition();
        }
    }
	
	/// <summary>
	/// Returns the parts in display order: consume text, current soul icon, composite text, next
	/// soul icon, with both icons at size 40. For consumeNum 6 and compositeNum 2, the first text
	/// receives "6" as number1 and the second receives "2" as number2.
	/// </summary>
	private List<XUIContent> GetXUIContentList(long consumeNum, long compositeNum, string currentSoulSpriteName, string nextLvSoulSpritName)
	{
		var text1 = new LabelXUIContent();
        text1.text =  PrivetorUtilities.DI18n.T("dragonessence.composite.description_1",new Dictionary<string, object>(){{"number1",consumeNum.ToString()}});
        text1.color = Color.black;
		
		var text2 = new LabelXUIContent();
		text2.text =  PrivetorUtilities.DI18n.T("dragonessence.composite.description_2",new Dictionary<string, object>(){{"number2",compositeNum.ToString()}});
        text2.color = Color.black;
		
		var image1 = new TextureXUIContent();
        image1.textureSize = 40;
		image1.textureName = currentSoulSpriteName;
		
		var image2 = new TextureXUIContent();
        image2.textureSize = 40;
		image2.textureName = nextLvSoulSpritName;
		
		return new List<XUIContent>() {text1, image1, text2, image2};
	}

    public void SetUpgradeData(uint currentSoul, uint targetSoul, long maxComposited)
    {
        curSoul = currentSoul;
        nextSoul = targetSoul;
        maxCompositeNum = maxComposited;
        autoUpgradeTransform.gameObject.SetActive(false);
        upgradeTransform.gameObject.SetActive(true);
        btnUpgradeTran.gameObject.SetActive(false);
        btnCompositeTran.gameObject.SetActive(true);
        SetSoulUI(currentSoul, targetSoul);
		
		// The consume count is three times the composite count, so a maximum of 4 composites shows
		// 12 consumed.
		List<XUIContent> list = GetXUIContentList(maxComposited*3, maxComposited, SoulProxy.GetSoulItemIcon(curSoul), SoulProxy.GetSoulItemIcon(nextSoul));
		xLabel.SetText(list, UIWidget.Pivot.Center);

        // The change handler clamps typed values to maxCompositeNum, so that field must be set
        // before this point.
        numInput.OnChanged = InputChangeHandler;
        numInput.text = maxComposited.ToString();
        // The slider starts full to match the input, which starts at the maximum.
        numSlider.sliderValue = 1.0f;
        numSlider.eventReceiver = gameObject;
        // The slider reports changes by message to SliderChangeHandler on this object.
        numSlider.functionName = "SliderChangeHandler";
    }

    private void SetSoulUI(uint currentSoul, uint nextSoul)
    {
        // Both names are built from the current soul's translation prefix, with only the level
        // parameter differing.
        string lvString = SoulProxy.GetSoulTranslationPrefix(currentSoul);
        lblCurrentSoulName.text = PrivetorUtilities.DI18n.T(lvString + "name", new Dictionary<string, object>() { { "level", SoulProxy.GetSoulLevel(currentSoul) } });
        uint curType = SoulProxy.GetSoulType(currentSoul);
        uint curLv = SoulProxy.GetSoulLevel(currentSoul);
        // The buff entry is looked up by the type's name from SoulType and by level; its value is
        // shown as a percentage.
        var buffItem = SoulProxy.GetSoulBuffItem(SoulProxy.SoulType[(int)curType], (int)curLv);
        float curBuff = buffItem.value;
        lblCurrentBuff.text = curBuff + "%";
        spriteCurrentSoulType.spriteName = SoulProxy.SoulType[(int)curType];
        textureCurrentSoul.spriteName = SoulProxy.GetSoulItemIcon((int)curType, (int)curLv);

        lblNextSoulName.text = PrivetorUtilities.DI18n.T(lvString + "name", new Dictionary<string, object>() { { "level", SoulProxy.GetSoulLevel(nextSoul) } });
        uint nextType = SoulProxy.GetSoulType(nextSoul);
        uint nextLv = SoulProxy.GetSoulLevel(nextSoul);
        var nextbuffItem = SoulProxy.GetSoulBuffItem(SoulProxy.SoulType[(int)nextType], (int)nextLv);
        float nextBuff = nextbuffItem.value;
        lblNextBuff.text = nextBuff + "%";
        spriteNextSoulType.spriteName = SoulProxy.SoulType[(int)nextType];
        textureNextSoul.spriteName = SoulProxy.GetSoulItemIcon((int)nextType, (int)nextLv);
    }

    /// <summary>
    /// Empty input becomes "0"; a number is clamped to 0..maxCompositeNum (with a maximum of 5,
    /// typing 9 gives 5 and -2 gives 0); other text reverts to the previous string when that
    /// parses, and otherwise to "0".
    /// </summary>
    private void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
        long num = 0;
        if (string.IsNullOrEmpty(curstr))
        {
            input.text = "0";
        }
        else if (long.TryParse(curstr, out num))
        {
            if (num < 0)
            {
                num = 0;
            }
            num = (long)Mathf.Min(maxCompositeNum, num);
            input.text = num + string.Empty;
        }
        else if (long.TryParse(prevstr, out num))
        {
            input.text = prevstr;
        }
        else
        {
            input.text = "0";
        }
		
		List<XUIContent> textList = GetXUIContentList(num*3, num, SoulProxy.GetSoulItemIcon(curSoul), SoulProxy.GetSoulItemIcon(nextSoul));
		xLabel.SetText(textList, UIWidget.Pivot.Center);

        //change slider
        GameObject currentEventReceiver = numSlider.eventReceiver;
        numSlider.eventReceiver = null;
        numSlider.sliderValue = (float)num / maxCompositeNum;
        numSlider.eventReceiver = currentEventReceiver;

        btnCompositeTran.GetComponent<UIImageButton>().isEnabled = num == 0 ? false : true;
    }

    private void SliderChangeHandler()
    {
        float val = numSlider.sliderValue;
        long num = 0;
        // A full slider maps exactly to the maximum so that float rounding in the product cannot
        // leave it one short; other positions truncate, so 0.37 of 10 gives 3.
        if (val == 1.0f)
        {
            num = maxCompositeNum;
        }
        else
        {
            num = (long)(val * maxCompositeNum);
        }
        numInput.text = num.ToString();

		List<XUIContent> textList = GetXUIContentList(num*3 ,num , SoulProxy.GetSoulItemIcon(curSoul), SoulProxy.GetSoulItemIcon(nextSoul));
		xLabel.SetText(textList, UIWidget.Pivot.Center);

        btnCompositeTran.GetComponent<UIImageButton>().isEnabled = num == 0 ? false : true;
    }

    void OnAutoUpgrade()
    {
        if (onAutoUpgrade != null)
        {
            onAutoUpgrade(slot);
        }
    }

    void OnCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }
    }

    void OnComposite()
    {
        // The count is read back from the input text, and unparsable text yields 0; curSoul is the
        // soul taken from the ware.
        long num = 0;
        string str = numInput.text;
        long.TryParse(str, out num);
        if (onUpgrade != null)
        {
            onUpgrade(curSoul, num);
        }
    }
}
