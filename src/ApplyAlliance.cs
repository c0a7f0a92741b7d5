/*
 * Holds the form for applying to join an alliance. Awake sets the captions once. UpdateData copies
 * player values from a CreateAllianceVO into the labels and keeps that object. ApplyJoin writes
 * the typed comment into the same object and raises OnApplyJoinHandler with it wrapped in
 * ListItem.ItemEventArgs. UpdateData must run before ApplyJoin, which reads createVO, and the
 * handler needs a subscriber.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class ApplyAlliance : MonoBehaviour
{
    public event EventHandler OnApplyJoinHandler;
    public UILabel subName;
    public UILabel informationLabel;
	public UILabel powerLabel;
    public UILabel power;
	public UILabel levelLabel;
    public UILabel level;
	public UILabel distanceLabel;
    public UILabel distance;
	public UILabel preferenceLabel;
	public UILabel playerStyleLabel;
    public UILabel playerStyle;
	public UILabel onlineTimeLabel;
    public UILabel onlineTime;
	public UILabel commentsLabel;
    public UIInput txtComments;
    public UIImageButton btnApply;
    private CreateAllianceVO createVO;

	private void Awake()
	{
		informationLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.information");
		preferenceLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("dialogs.alliance.alliance-preferences");
		txtComments.label.text = DI18n.T("common.input-tip");
        subName.text = DI18n.T("common.applicant-to-join");
		powerLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.power");
		levelLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.level");
		distanceLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.distance");
		playerStyleLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.playstyle");
		onlineTimeLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.onlinetime");
		commentsLabel.text = DI18n.T("common.applicant") + " " + DI18n.T("common.comments");
        btnApply.GetComponentInChildren<UILabel>().text = DI18n.T("common.applyforjoin");
	}

    public void UpdateData(CreateAllianceVO createAllianceVO, AllianceVO allianceVO = null, bool isViewAllAlliance = false)
    {
        createVO = createAllianceVO;
        
        // Without an alliance, subName keeps the plain caption set in Awake.
        if (allianceVO != null)
        {
            subName.text = DI18n.T("common.applicant-to-join") + " " + allianceVO.name;
        }

        level.text = Utils.FormattedNumber(createVO.playerLevel) + string.Empty;
        power.text = Utils.FormattedNumber(createVO.playerMight) + string.Empty;
        distance.text = createVO.distance;

        // The flag is stored on the VO so it travels with the event raised by ApplyJoin. When it
        // is true, style and online time show the no-value text instead of the VO's values.
        createVO.isViewAllAlliance = isViewAllAlliance;

        if (isViewAllAlliance)
        {
            playerStyle.text = DI18n.T("common.no-value");
            onlineTime.text = DI18n.T("common.no-value");
        }
        else
        { 
            playerStyle.text = createVO.PlayStyle;
            onlineTime.text = createVO.OnlineTimes;
        }
	}

	public void ApplyJoin()
    {
        // The comment is read at apply time, so edits made after UpdateData are included.
        createVO.comments = txtComments.text;
        OnApplyJoinHandler(this, new ListItem.ItemEventArgs(createVO,1));
	}
}
