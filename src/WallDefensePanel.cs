using System;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The wall's defence modes: all troops defend (1), troops hide in the sanctuary (0), or a custom
/// defence troop defends (2). A mode button raises its event (the mediator confirms and sends the
/// change); in custom mode the troop set to defend shows, with buttons to set and dismiss it.
/// </summary>
public class WallDefensePanel : MonoBehaviour
{
	public UILabel defenseTitle;
	public UILabel defenseDescription;
	public UILabel evadeTitle;
	public UILabel evadeDescription;
	public UILabel customTitle;
	public UILabel customDescription;

	public UIImageButton defenseButton;
	public UIImageButton evadeButton;
	public UIImageButton customButton;
	/// <summary>
	/// Marks of the mode in force.
	/// </summary>
	public GameObject defenseSelected;
	public GameObject evadeSelected;
	public GameObject customSelected;

	/// <summary>
	/// The custom defence troop: its size, and the buttons to set and dismiss it.
	/// </summary>
	public GameObject customTroopGroup;
	public UILabel customTroopLabel;
	public UIImageButton setTroopButton;
	public UIImageButton dismissTroopButton;

	public event EventHandler DefenseButtonPressed;
	public event EventHandler EvadeButtonPressed;
	public event EventHandler CustomButtonPressed;

	public Action setTroop;
	public Action dismissTroop;

	void Awake()
	{
		InitButton(defenseButton, "OnDefenseClicked");
		InitButton(evadeButton, "OnEvadeClicked");
		InitButton(customButton, "OnCustomClicked");
		InitButton(setTroopButton, "OnSetTroopClicked");
		InitButton(dismissTroopButton, "OnDismissTroopClicked");
	}

	private void InitButton(UIImageButton button, string functionName)
	{
		UIButtonMessage message = button.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			message = button.gameObject.AddComponent<UIButtonMessage>();
		}
		message.target = gameObject;
		message.functionName = functionName;
	}

	public void SetDetailPanel(string defense, string defenseDesc, string evade, string evadeDesc, string custom, string customDesc)
	{
		defenseTitle.text = defense;
		defenseDescription.text = defenseDesc;
		evadeTitle.text = evade;
		evadeDescription.text = evadeDesc;
		customTitle.text = custom;
		customDescription.text = customDesc;
	}

	/// <summary>
	/// Shows the mode in force (its button is no longer offered) and, in custom mode, the troop.
	/// </summary>
	public void UpdateDetailPanel(int defenseMode, CityDetail.DefenseTroop troop)
	{
		int mode = defenseMode;
		evadeSelected.SetActive(mode == 0);
		defenseSelected.SetActive(mode == 1);
		customSelected.SetActive(mode == 2);
		evadeButton.isEnabled = mode != 0;
		defenseButton.isEnabled = mode != 1;
		customButton.isEnabled = mode != 2;

		customTroopGroup.SetActive(mode == 2);
		bool hasTroop = troop != null && troop.general != 0;
		customTroopLabel.text = hasTroop
			? DI18n.T("buildings.wall.troops-to-defend") + ": " + Utils.FormattedNumber(troop.num)
			: string.Empty;
		dismissTroopButton.isEnabled = hasTroop;
	}

	/// <summary>
	/// Clears the troop shown, until the next UpdateDetailPanel.
	/// </summary>
	public void resetDefenseTroop()
	{
		customTroopLabel.text = string.Empty;
		dismissTroopButton.isEnabled = false;
	}

	void OnDefenseClicked()
	{
		Raise(DefenseButtonPressed);
	}

	void OnEvadeClicked()
	{
		Raise(EvadeButtonPressed);
	}

	void OnCustomClicked()
	{
		Raise(CustomButtonPressed);
	}

	void OnSetTroopClicked()
	{
		if (setTroop != null)
		{
			setTroop();
		}
	}

	void OnDismissTroopClicked()
	{
		if (dismissTroop != null)
		{
			dismissTroop();
		}
	}

	private void Raise(EventHandler handler)
	{
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
}
