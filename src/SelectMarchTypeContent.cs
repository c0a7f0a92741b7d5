/*
 * Panel for choosing a march type (attack, reinforce or spy) and target coordinates. Awake points
 * all three checkboxes at CheckHandler, sets both coordinate inputs to "0" and checks attack.
 * CheckHandler writes the choice to the static selected field, shared by every instance. It does
 * so only while MarchMediator.haveSelectMarchTypePage is true. Coordinates are parsed from the
 * inputs each time they are read, and setTargetPosition fills them from a map tile.
 */
using UnityEngine;

public class SelectMarchTypeContent : UIPanel
{
	public delegate void OpenBookMarkDelegate();

	public UICheckbox attackRadio;
	public UICheckbox reinforceRadio;
	public UICheckbox spyRadio;
	public UIImageButton bookMarkButton;
	public int xCoord {
		get {
			int xValue = 0;
			// TryParse sets the value to 0 on failure, so empty or non-numeric text reads as 0.
			int.TryParse (xInput.text, out xValue);
			return xValue;
		}
	}
	public int yCoord {
		get {
			int yValue = 0;
			int.TryParse (yInput.text, out yValue);
			return yValue;
		}
	}
	public static string selected = MarchType.ATTACK;
	public UIInput xInput;
	public UIInput yInput;
	public UILabel attackLabel;
	public UILabel reinforceLabel;
	public UILabel spyLabel;
	public UILabel targetLabel;
	public UILabel typeLabel;
	public OpenBookMarkDelegate openBookMarkHandler;

	private void Awake ()
	{
		attackRadio.eventReceiver = gameObject;
		attackRadio.functionName = "CheckHandler";
		reinforceRadio.eventReceiver = gameObject;
		reinforceRadio.functionName = "CheckHandler";
		spyRadio.eventReceiver = gameObject;
		spyRadio.functionName = "CheckHandler";
		xInput.text = "0";
		yInput.text = "0";
		xInput.OnChanged = PrivetorUtilities.Validations.OnMapCoordInput;
		yInput.OnChanged = PrivetorUtilities.Validations.OnMapCoordInput;
		attackRadio.isChecked = true;

		attackLabel.text = PrivetorUtilities.DI18n.T ("common.attack");
		reinforceLabel.text = PrivetorUtilities.DI18n.T ("common.reinforce");
		spyLabel.text = PrivetorUtilities.DI18n.T ("common.spy");
		targetLabel.text = PrivetorUtilities.DI18n.T ("common.target");
		typeLabel.text = PrivetorUtilities.DI18n.T ("common.type");
	}

	void CheckHandler ()
	{
		// While this flag is false, checkbox changes leave selected at its previous value.
		if (MarchMediator.haveSelectMarchTypePage) {
			if (attackRadio.isChecked) {
				selected = MarchType.ATTACK;
			} else if (reinforceRadio.isChecked) {
				selected = MarchType.REINFORCE;
			} else if (spyRadio.isChecked) {
				selected = MarchType.SPY;
			}
		}
	}

	public void setTargetPosition (MapTerrainVO vo)
	{
		if (vo == null) {
			return;
		}
		// Appending an empty string turns the integer coordinate into text.
		xInput.text = vo.x + string.Empty;
		yInput.text = vo.y + string.Empty;
	}

	public void OnSubmit (string inputString)
	{
	}

	public void OpenBookMark ()
	{
		// openBookMarkHandler must be assigned before this runs, as it is invoked without a null
		// check.
		openBookMarkHandler ();
	}
}
