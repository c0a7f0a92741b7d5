/*
 * Plays a first-time guide animation that shows a dragon item moving into a formation slot. Play
 * clones the dragon item and the slot highlight under this object. It then runs Step0 through
 * Step4 in a fixed chain, where each step starts the next one from a tween completion callback.
 * Only the tween given a callback advances the chain; the other tweens in a step run alongside it.
 * Stop hides this object and calls the optional complete handler.
 */
using System;
using UnityEngine;

public class DragonBattleFormationFTEAnim : MonoBehaviour
{
	private UITexture _texDragonItemHighlight;
	private LoadTexture _texSlotItemHighlight;
	private Vector2 _dragonItemPos;
	private Vector2 _slotItemPos;
	private FormationSlotItem _dragonItem;
	private Vector2 _dragonItemSrcSize;
	private Vector2 _dragonItemDstSize;
	private Action _completeHandler;
	
	public float time0 = 50;
	public float time1 = 50;
	public float time2 = 50;
	public float time3 = 50;
	public float time4 = 50;
	public Vector2 size0 = new Vector2(94, 310);
	public Vector2 size1 = new Vector2(94, 360);

	[AutoBind]
	public UITexture texArrow;

	public ItweenUtil itweenUtil;

	public void Play(UITexture texSlotItemHighlight, Vector3 texSlotItemHighlightSize, Vector3 texSlotItemHighlightPos, Vector3 dragonItemPos, Vector3 slotItemPos, FormationSlotItem dragonItem, Vector2 slotItemSize, Action completeHandler = null)
	{
		_dragonItemPos = dragonItemPos;
		_slotItemPos = slotItemPos;
		// Works on a clone, so the real item is not moved. Both clones stay as children after
		// Stop, which only deactivates this object.
		_dragonItem = Instantiate(dragonItem) as FormationSlotItem;
		_dragonItem.InUse = false;
		_dragonItem.transform.parent = transform;

		// dragonItemPos is a local copy, so this z value only sets the clone's start depth;
		// _dragonItemPos was already stored as a Vector2.
		dragonItemPos.z = -20;
		_dragonItem.transform.localPosition = dragonItemPos;
		_dragonItem.transform.localScale = new Vector3(1, 1, 1);

		_texDragonItemHighlight = _dragonItem.texHighlight;
		_texDragonItemHighlight.gameObject.SetActive(true);

		_texSlotItemHighlight = Instantiate(texSlotItemHighlight) as LoadTexture;
		_texSlotItemHighlight.transform.parent = transform;
		_texSlotItemHighlight.transform.localPosition = texSlotItemHighlightPos;
		_texSlotItemHighlight.transform.localScale = texSlotItemHighlightSize;

		texArrow.alpha = 0;

		_dragonItemSrcSize = new Vector2(1, 1);
		// Step3 tweens the clone's size from 1 by 1 to this target; for example, a slotItemSize of
		// (80, 80) makes the tween end at 80 by 80.
		_dragonItemDstSize = new Vector2(slotItemSize.x, slotItemSize.y);

		_completeHandler = completeHandler;

		Step0();
	}
	
	void Step0()
	{
		// twinkle dragon item
		itweenUtil.Twinkle(_texDragonItemHighlight, time0, 0, 1, Step1);      
	}
	
	void Step1()
	{
		itweenUtil.TransformAlpha(texArrow, 0, 1, time2);
		itweenUtil.TransformAlpha(_texDragonItemHighlight, 0, 1, time2);
		// The arrow and the highlight fade in over time2, but only this size tween, which runs
		// over time1, moves on to Step2.
		itweenUtil.TransformSize(texArrow, size0, size1, time1, Step2);      
	}

	void Step2()
	{
		_texSlotItemHighlight.spriteName = "formationslot1highlight";
		itweenUtil.TransformAlpha(texArrow, 1, 0, time2);
		// twinkle slot item highlight
		itweenUtil.Twinkle(_texSlotItemHighlight, time2 / 2, 2, 0, 1, Step3);      
	}

	void Step3()
	{
		itweenUtil.TransformSize(_dragonItem.gameObject, _dragonItemSrcSize, _dragonItemDstSize, time3);
		// Size and position both run over time3; only the position tween's callback moves on to
		// Step4.
		itweenUtil.TransformPos(_dragonItem.gameObject, _dragonItemPos, _slotItemPos, time3, Step4);      
	}

	void Step4()
	{
		itweenUtil.TransformAlpha(_texDragonItemHighlight, 1, 0, time4);
		itweenUtil.TransformAlpha(_texSlotItemHighlight, 0, 1, time4, Stop);      
	}

	void Stop()
	{
		gameObject.SetActive(false);
		if(_completeHandler != null)
			_completeHandler();
	}
}
