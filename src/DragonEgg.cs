using System;
using UnityEngine;

/// <summary>
/// The dialog for obtaining a dragon's egg: an intro text, the shop rows that hold the egg
/// (tableView), and the crest part where enough fragments combine into the egg (the combine
/// button calls OnCombineEggCrest).
/// </summary>
public class DragonEgg : DialogContent
{
	public UILabel introduce;
	public TableView tableView;
	public ShopListItem itemTemplate;

	public GameObject dragonCrestRoot;
	public UISprite crestIcon;
	public UILabel dragonCrestDesc;
	public UILabel dragonCrestCount;
	public UIImageButton combine;
	public UILabel dragonCrestCombine;

	public Action OnCombineEggCrest;

	public override void Awake()
	{
		base.Awake();
		UIEventListener.Get(combine.gameObject).onClick = OnCombineClicked;
	}

	private void OnCombineClicked(GameObject go)
	{
		if (OnCombineEggCrest != null)
			OnCombineEggCrest();
	}

	/// <summary>
	/// Enables the combine button and shows the fragments held against the number needed.
	/// </summary>
	public void UpdateCombineStatus(bool canCombine, string count)
	{
		combine.isEnabled = canCombine;
		dragonCrestCount.text = count;
	}

	/// <summary>
	/// Puts the list below the intro text, which may run over several lines.
	/// </summary>
	public void UpdateContentPosition()
	{
		Transform list = tableView.transform;
		Vector3 position = list.localPosition;
		position.y = introduce.transform.localPosition.y - introduce.relativeSize.y * introduce.transform.localScale.y;
		list.localPosition = position;
	}
}
