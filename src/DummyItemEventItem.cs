using UnityEngine;

/// <summary>
/// One item of a trade-in (what it takes or what it gives): its icon, the amount asked and its
/// name.
/// </summary>
public class DummyItemEventItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel lblCount;
	public UILabel lblName;

	public string itemName;
	public string itemType;

	public void UpdateContent(string name, string type, string iconName, long amount, string displayName)
	{
		itemName = name;
		itemType = type;
		icon.spriteName = iconName;
		lblCount.text = "X" + amount;
		lblName.text = displayName;
	}
}
