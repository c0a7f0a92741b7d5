using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The experience bar of a dragon in the training reward dialog: its level, its experience within
/// the level (from the dragon level table of DragonQuestProxy) and an animated gain that ends by
/// calling back.
/// </summary>
public class DragonExpInfo : MonoBehaviour
{
	/// <summary>
	/// Runs an action after a delay, as a coroutine of some behaviour.
	/// </summary>
	public static class DelayToInvoke
	{
		public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
		{
			yield return new WaitForSeconds(delaySeconds);
			action();
		}
	}

	public UILabel lblLevel;
	public UILabel lblExp;
	public UISlider progress;
	public float gainSeconds = 1f;

	private int dragonId;
	private int exp;
	private int level;

	public void init(int dragonId, int exp, int level)
	{
		this.dragonId = dragonId;
		this.exp = exp;
		this.level = level;
		Show();
	}

	/// <summary>
	/// Adds the gain to the shown experience over gainSeconds, moving the level up as the table's
	/// totals are passed, then calls onComplete.
	/// </summary>
	public void SetData(int gainExp, int dragonId, Action onComplete)
	{
		this.dragonId = dragonId;
		StartCoroutine(Gain(exp, exp + gainExp, onComplete));
	}

	private IEnumerator Gain(int from, int to, Action onComplete)
	{
		float elapsed = 0f;
		while (elapsed < gainSeconds)
		{
			elapsed += Time.deltaTime;
			exp = from + (int)((to - from) * Mathf.Clamp01(elapsed / gainSeconds));
			Show();
			yield return null;
		}
		exp = to;
		Show();
		if (onComplete != null)
			onComplete();
	}

	private void Show()
	{
		int levelExp = 0;
		int nextExp = 0;
		List<DragonLevelTemplateVO> levels = Templates();
		if (levels != null)
		{
			DragonLevelTemplateVO next = levels.Find(vo => vo.level == level + 1);
			// Experience beyond the next level's total moves the level up unless that level needs
			// an item first.
			while (next != null && exp >= next.totalExp && string.IsNullOrEmpty(next.item))
			{
				level = next.level;
				next = levels.Find(vo => vo.level == level + 1);
			}
			DragonLevelTemplateVO current = levels.Find(vo => vo.level == level);
			levelExp = current != null ? current.totalExp : 0;
			nextExp = next != null ? next.totalExp : levelExp;
		}
		if (lblLevel != null)
			lblLevel.text = PrivetorUtilities.DI18n.T("common.level-abbreviation") + level;
		if (lblExp != null)
			lblExp.text = (exp - levelExp) + "/" + (nextExp - levelExp);
		if (progress != null)
			progress.sliderValue = nextExp > levelExp ? Mathf.Clamp01((float)(exp - levelExp) / (nextExp - levelExp)) : 1f;
	}

	private List<DragonLevelTemplateVO> Templates()
	{
		DragonQuestProxy proxy = ApplicationFacade.Instance.RetrieveProxy(DragonQuestProxy.NAME) as DragonQuestProxy;
		return proxy != null ? proxy.GetDragonLevelTemplate(dragonId) : null;
	}
}
