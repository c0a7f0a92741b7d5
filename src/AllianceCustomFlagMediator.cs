using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The alliance flag's design dialog (alliance_info_DIY_flag_dialog, opened once the flags the
/// alliance unlocked are known): the flag parts of the alliance_flag table, each part list's lock
/// marks by the alliance's members, might and unlocked flags, and the alliance's flag as the start.
/// Picking an unlocked part or a part's colour changes the flag shown; its overlord and lords save
/// it with the done button (AllianceProxy.SaveAllianceCustomFlagView), others only look.
/// </summary>
public class AllianceCustomFlagMediator : DialogMediator<AllianceCustomFlagDialog>
{
	public new const string NAME = "allianceCustomFlag";
	public const string DIALOG_ID = "alliance_info_DIY_flag_dialog";

	public AllianceCustomFlagMediator() : base(NAME, DIALOG_ID)
	{
	}

	// The flag's three parts: shape, emblem and pattern.
	AllianceCustomFlagDecorator[] Parts
	{
		get
		{
			AllianceCustomFlagDialog dialog = DialogContentComponent;
			return new[] { dialog.flagShapeDecorator, dialog.flagEmblemDecorator, dialog.flagPatternDecorator };
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		AllianceCustomFlagDialog dialog = DialogContentComponent;
		string role = PlayerProxy.Instance.PlayerVO.alliance_role;
		dialog.updateContent(CSVReader.DT_ALLIANCE_FLAG, role == "overlord" || role == "lord");
		dialog.SetFlag(PlayerProxy.Instance.PlayerVO.alliance.flag);
		foreach (AllianceCustomFlagDecorator part in Parts)
		{
			part.iconList.FlagIconModifyHandler = OnPartPicked;
			part.OpenColorPickerHandler = OnOpenColorPicker;
		}
		dialog.colorPicker.colourPickedHandler = OnColourPicked;
		dialog.SubmitFlagModifyHandler = OnSubmit;
	}

	// A locked part is not taken: the toaster says what unlocks it.
	void OnPartPicked(object sender, EventArgs e)
	{
		AllianceCustomFlagIconAutoSort.SelectEventArgs picked = (AllianceCustomFlagIconAutoSort.SelectEventArgs)e;
		if (picked.locked)
		{
			ToasterProxy.ShowToaster(DI18n.T("alliancebanner.unlock." + picked.unlock_condition, new Dictionary<string, object> { { "value", picked.unlock_value } }));
			return;
		}
		DialogContentComponent.flagView.SetFlagElementImage(picked.type, picked.icon);
	}

	// The colour picker opens at (or, again, closes from) the part's colour button.
	void OnOpenColorPicker(object sender, EventArgs e)
	{
		DialogContentComponent.colorPicker.SetAnchor(((AllianceCustomFlagDecorator)sender).anchor);
	}

	void OnColourPicked(string type, Color colour)
	{
		AllianceCustomFlagDialog dialog = DialogContentComponent;
		dialog.flagView.SetFlagElementColour(type, colour);
		foreach (AllianceCustomFlagDecorator part in Parts)
		{
			if (part.flagType == type)
			{
				part.colorIcon.color = colour;
			}
		}
	}

	// The flag shown is saved as a copy (the view keeps changing its own), and the dialog closes.
	void OnSubmit(object sender, EventArgs e)
	{
		AllianceVO.FlagVO shown = DialogContentComponent.flagView.flagVo;
		AllianceVO.FlagVO flag = new AllianceVO.FlagVO
		{
			shape = shown.shape, shape_color = shown.shape_color,
			emblem = shown.emblem, emblem_color = shown.emblem_color,
			pattern = shown.pattern, pattern_color = shown.pattern_color
		};
		AllianceProxy alliance = Facade.RetrieveProxy(AllianceProxy.NAME) as AllianceProxy;
		alliance.SaveAllianceCustomFlagView(PlayerProxy.Instance.PlayerVO.alliance.id, flag);
		DialogsProxy.CloseDialogByID(DIALOG_ID);
	}
}
