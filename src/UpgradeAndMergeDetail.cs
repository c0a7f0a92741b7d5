/*
 * Fills a panel comparing a general before and after an upgrade or merge and returns the panel's
 * height. It shows level, max level, experience to the next level and a progress bar. Life,
 * attack, defense and leadership rows appear only when the value changes, and the power row always
 * appears. Visible rows stack downward 25 units apart from the life row's position. Each row holds
 * child labels named Desc and Value, plus Arrow and ValueTo for before/after rows. The SetInfo
 * overloads fill these labels and place them left to right by measured text width.
 */
using UnityEngine;
using PrivetorUtilities;

public class UpgradeAndMergeDetail : MonoBehaviour {
	const float TRIPLE_HEIGHT = 25f;
	public UISlider expProgress;
	public Transform level;
	public Transform maxLevel;
	public Transform nextLevelExp;
	public Transform life;
	public Transform attack;
	public Transform defense;
	public Transform leadership;
	public Transform power;

	public float UpdateData(GeneralProxy.UpgradeExpect upgradeExpect)
	{
		SetInfo(true, 10f, level
		        , DI18n.T("common.level-abbreviation") + ":"
		        , upgradeExpect.origeneral.level.ToString()
		        , upgradeExpect.dstgeneral.level.ToString()
		        );

		// At or past max level during an upgrade, the max-level and next-xp rows are hidden, a
		// "Max" label is placed 10 units past the end of the level value, and the bar is shown
		// full.
		if (upgradeExpect.isUpgrade && upgradeExpect.origeneral.level >= upgradeExpect.origeneral.max_level)
		{
			Vector3 pos;
			
			//MaxLevel Use level-up effect kuang icon replace
			maxLevel.gameObject.SetActive(false);
			nextLevelExp.gameObject.SetActive(false);
			Transform maxIcon = level.FindChild("Max");
			maxIcon.gameObject.SetActive(true);
			maxIcon.GetComponent<UILabel>().text = DI18n.T("common.max");
			pos = maxIcon.localPosition;
			Transform value = level.FindChild("Value");
			pos.x = value.localPosition.x + 10f;
			pos.x += value.localScale.x * value.GetComponent<UILabel>().relativeSize.x;
			maxIcon.localPosition = pos;
			
			expProgress.sliderValue = 1f;
		}
		else
		{
			maxLevel.gameObject.SetActive(true);
			nextLevelExp.gameObject.SetActive(true);
			level.FindChild("Max").gameObject.SetActive(false);
			
			SetInfo(false, 10f, maxLevel
			        , DI18n.T("dialogs.general.com.maxlv") + ":"
			        , upgradeExpect.origeneral.max_level.ToString()
			        , upgradeExpect.dstgeneral.max_level.ToString()
			        );
			
			SetInfo(true, 10f, nextLevelExp
			        , DI18n.T("dialogs.general.com.nextlvexp") + ":"
			        , upgradeExpect.origeneral.next_levelup_xp - upgradeExpect.origeneral.xp
			        , true
			        );
			
			long diff = upgradeExpect.origeneral.next_levelup_xp - upgradeExpect.origeneral.curr_levelup_xp;
			// Progress within the current level, e.g. level start 100, next 300, xp 150 gives 50 /
			// 200 = 0.25; a zero span shows a full bar instead of dividing by zero.
			expProgress.sliderValue = diff != 0 ? (float)(upgradeExpect.origeneral.xp - upgradeExpect.origeneral.curr_levelup_xp) / (float)diff : 1f;
		}
		
		// trip counts the rows placed so far, and each visible row goes trip * 25 below richY.
		int trip = 0;
		// The life row is placed at trip 0 whenever it is shown, so its y stays at richY and is
		// still the base on later calls.
		float richY = life.localPosition.y;
		
		if (upgradeExpect.origeneral.life != upgradeExpect.dstgeneral.life)
		{
			life.gameObject.SetActive(true);
			life.localPosition = new Vector3(0, -TRIPLE_HEIGHT * trip + richY, 0);
			
			// Life, attack and defense are stored in ten-thousandths and shown as percentages,
			// e.g. 1500 becomes "+15.0%"; leadership and power are shown as raw numbers.
			SetInfo(true, 10f, life
			        , DI18n.T("dialogs.general.com.life") + ":"
			        , ("+" + (upgradeExpect.origeneral.life / 10000.0f).ToString("P1"))
			        , ("+" + (upgradeExpect.dstgeneral.life / 10000.0f).ToString("P1"))
			        );
			trip++;
		}
		else
		{
			life.gameObject.SetActive(false);
		}
		
		if (upgradeExpect.origeneral.attack != upgradeExpect.dstgeneral.attack)
		{
			attack.gameObject.SetActive(true);
			attack.localPosition = new Vector3(0, -TRIPLE_HEIGHT * trip + richY, 0);
			
			SetInfo(true, 10f, attack
			        , DI18n.T("common.attack") + ":"
			        , "+" + (upgradeExpect.origeneral.attack / 10000.0f).ToString("P1")
			        , "+" + (upgradeExpect.dstgeneral.attack /10000.0f).ToString("P1")
			        );
			trip++;
		}
		else
		{
			attack.gameObject.SetActive(false);
		}
		
		if (upgradeExpect.origeneral.defense != upgradeExpect.dstgeneral.defense)
		{
			defense.gameObject.SetActive(true);
			defense.localPosition = new Vector3(0, -TRIPLE_HEIGHT * trip + richY, 0);
			
			SetInfo(true, 10f, defense
			        , DI18n.T("dialogs.general.com.defense") + ":"
			        , "+" + (upgradeExpect.origeneral.defense / 10000.0f).ToString("P1")
			        , "+" + (upgradeExpect.dstgeneral.defense / 10000.0f).ToString("P1")
			        );
			trip++;
		}
		else
		{
			defense.gameObject.SetActive(false);
		}
		
		if (upgradeExpect.origeneral.leadership != upgradeExpect.dstgeneral.leadership)
		{
			leadership.gameObject.SetActive(true);
			leadership.localPosition = new Vector3(0, -TRIPLE_HEIGHT * trip + richY, 0);
			
			SetInfo(true, 10f, leadership
			        , DI18n.T("dialogs.general.com.leadership") + ":"
			        , upgradeExpect.origeneral.leadership.ToString()
			        , upgradeExpect.dstgeneral.leadership.ToString()
			        );
			trip++;
		}
		else
		{
			leadership.gameObject.SetActive(false);
		}

		power.gameObject.SetActive(true);
		// Power always takes the next slot, e.g. with only attack and defense changed it lands at
		// richY - 50.
		power.localPosition = new Vector3(0, -TRIPLE_HEIGHT * trip + richY, 0);
		SetInfo(true, 10f, power
		        , DI18n.T("dialogs.general.com.power") + ":"
		        , upgradeExpect.origeneral.power.ToString()
		        , upgradeExpect.dstgeneral.power.ToString()
		        );
		trip++;

		Bounds rb = NGUIMath.CalculateRelativeWidgetBounds(transform);
		// Height of all widgets under this object, plus a 10-unit margin, for the caller to size
		// its container.
		return rb.size.y + 10;
	}

	/// <summary>
	/// With left set, Value is placed after Desc's scaled text width plus pitch; otherwise Desc is
	/// moved to end pitch units before Value's current x.
	/// </summary>
	public void SetInfo(bool left, float pitch, Transform root, string desc, long value, bool setPosition = true)
	{
		Transform descTransform = root.FindChild("Desc");
		Transform valueTransform = root.FindChild("Value");
		
		UILabel descLabel = descTransform.GetComponent<UILabel>();
		descLabel.text = desc;
		UILabel valueLabel = valueTransform.GetComponent<UILabel>();
		valueLabel.text = value.ToString();
		
		if (left)
		{
			float x = descTransform.localPosition.x;
			x += descLabel.relativeSize.x * descTransform.localScale.x + pitch;
			
			Vector3 pos = valueTransform.localPosition;
			pos.x = x;
			valueTransform.localPosition = pos;
		}
		else
		{
			float x = valueTransform.localPosition.x;
			x -= descLabel.relativeSize.x * descTransform.localScale.x + pitch;
			
			Vector3 pos = descTransform.localPosition;
			pos.x = x;
			descTransform.localPosition = pos;
		}
	}

	public void SetInfo(bool left, float pitch, Transform root, string desc, string value, string valueTo)
	{
		// Arrow and ValueTo are shown only when the before and after strings differ.
		Transform descTransform = root.FindChild("Arrow");
		Transform desc2Transform = root.FindChild("Desc");
		Transform valueTransform = root.FindChild("Value");
		Transform valueTransform2 = root.FindChild("ValueTo");

		descTransform.gameObject.SetActive(value != valueTo);
		valueTransform2.gameObject.SetActive(value != valueTo);
		
		UILabel descLabel = desc2Transform.GetComponent<UILabel>();
		descLabel.text = desc;
		UILabel valueLabel = valueTransform.GetComponent<UILabel>();
		valueLabel.text = value;
		UILabel valueLabel2 = valueTransform2.GetComponent<UILabel>();
		valueLabel2.text = valueTo;
		
		// Builds rightward from Desc: Value, then Arrow with 5 extra units before it, then ValueTo
		// with 5 fewer after it. For example, Desc at 0 with width 50, pitch 10, Value width 20
		// and Arrow scale 16 gives Value 60, Arrow 95 and ValueTo 116.
		if (left)
		{
			float x = desc2Transform.localPosition.x;
			x += descLabel.relativeSize.x * desc2Transform.localScale.x + pitch;
			
			Vector3 pos = valueTransform.localPosition;
			pos.x = x;
			valueTransform.localPosition = pos;

			x += valueLabel.relativeSize.x * valueTransform.localScale.x + pitch + 5;
			pos = descTransform.localPosition;
			pos.x = x;
			descTransform.localPosition = pos;
			
			// The arrow's width is taken from its localScale.x, not from a label size.
			x += descTransform.localScale.x + pitch - 5;
			pos = valueTransform2.localPosition;
			pos.x = x;
			valueTransform2.localPosition = pos;

		}
		else
		{
			Vector3 pos;
			// Builds leftward from ValueTo's current x; when the values match, the hidden Arrow is
			// skipped and Value takes ValueTo's position.
			float x = valueTransform2.localPosition.x;
			
			if(value != valueTo)
			{
				x -= valueLabel2.relativeSize.x * valueTransform2.localScale.x + pitch;
				
				pos = descTransform.localPosition;
				pos.x = x;
				descTransform.localPosition = pos;

				x -= descTransform.localScale.x + pitch;
			}

			pos = valueTransform.localPosition;
			pos.x = x;
			valueTransform.localPosition = pos;

			x -= valueLabel.relativeSize.x * valueTransform.localScale.x + pitch;

			pos = desc2Transform.localPosition;
			pos.x = x;
			desc2Transform.localPosition = pos;
		}
	}
}
