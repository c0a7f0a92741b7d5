using System;
using UnityEngine;

/// <summary>
/// The dragon keep before its dragon hatches: intro pages with dots (tableView, lightTemplate),
/// whether the player holds the egg, what to do next, and the summon button, which calls
/// OnSummonEgg.
/// </summary>
public class DragonEggKeep : DialogContent
{
	public TableView tableView;
	public DragonKeepListItem itemTemplate;
	public GameObject lightTemplate;

	public UISprite eggIcon;
	public GameObject owned;
	public GameObject lacked;
	public UILabel lblOwned1;
	public UILabel lblOwned2;
	public UILabel lblLacked;
	public UILabel lblGoalDesc;

	public UIImageButton summon;
	public UILabel lblSummon;

	public Action OnSummonEgg;

	public override void Awake()
	{
		base.Awake();
		if (lightTemplate != null)
			lightTemplate.SetActive(false);
		UIEventListener.Get(summon.gameObject).onClick = OnSummonClicked;
	}

	private void OnSummonClicked(GameObject go)
	{
		if (OnSummonEgg != null)
			OnSummonEgg();
	}

	/// <summary>
	/// Shows the "you have the egg" texts or the "you lack it" text.
	/// </summary>
	public void UpdateEggStatus(bool hasEgg)
	{
		owned.SetActive(hasEgg);
		lacked.SetActive(!hasEgg);
	}

	public void UpdateSummonStatus(bool enabled)
	{
		summon.isEnabled = enabled;
	}
}
