using System;
using UnityEngine;

/// <summary>
/// A row of the realm (game server) list of RealmSelection: the server's name, language and
/// fullness, the player's name and level there (when the player has a city on it), a mark on the
/// current realm, and a description button on exclusive realms. A click on the row raises
/// Selected; the description button raises DescriptionButtonClicked.
/// </summary>
public class RealmItem : ListItem
{
	public new static string TypeName = "RealmItem";

	public UILabel lblServerName;
	public UILabel lblLanguage;
	public UILabel lblFullness;
	public UILabel lblPlayer;
	public GameObject currentMark;
	public GameObject descriptionButton;

	public event EventHandler Selected;
	public event EventHandler DescriptionButtonClicked;

	private RealmVO realm;

	public override string Type
	{
		get { return TypeName; }
	}

	void Awake()
	{
		UIButtonMessage message = descriptionButton.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			message = descriptionButton.AddComponent<UIButtonMessage>();
		}
		message.target = gameObject;
		message.functionName = "OnDescriptionButtonClick";
	}

	public override object Data
	{
		get { return Realm; }
		set { Realm = value as RealmVO; }
	}

	public RealmVO Realm
	{
		get { return realm; }
		set
		{
			realm = value;
			rowData = value;
			lblServerName.text = realm.SeverName;
			lblLanguage.text = realm.Language;
			lblFullness.text = realm.Fullness;
			lblPlayer.text = realm.Player != null ? realm.Player.name + " (" + realm.Player.level + ")" : string.Empty;
			currentMark.SetActive(realm.IsCurrent);
			descriptionButton.SetActive(realm.ServerType == RealmVO.eServerType.exclusive);
		}
	}

	void OnClick()
	{
		if (Selected != null)
		{
			Selected(this, EventArgs.Empty);
		}
	}

	private void OnDescriptionButtonClick(GameObject button)
	{
		if (DescriptionButtonClicked != null)
		{
			DescriptionButtonClicked(this, EventArgs.Empty);
		}
	}
}
