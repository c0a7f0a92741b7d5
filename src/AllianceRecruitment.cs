/*
 * Backs the alliance recruitment settings page. Awake fills the labels with DI18n.T text and wires
 * the accept and enrollment checkboxes to AccpetSelected and EnrollmentSelected. UpdateContent
 * copies an AllianceVO into the checkboxes, the level inputs and a server-time label. Save reads
 * the same controls back and passes them to the saveHandler delegate. The four time checkboxes map
 * by position to the VO's period_list, and the five interest checkboxes map to its tag_list.
 */
using System;
using UnityEngine;

public class AllianceRecruitment : BasicUIPage
{
    public UILabel title;
    public UILabel subTitle;
    public UILabel acceptApplicationLabel;
    public UILabel enrollmentApplicationLabel;
    public UILabel duringLabel;
    public UILabel timeLabel;
    public UILabel interestLabel;
    public UILabel constraintLabel;
    public UILabel saveButtonLabel;

    public UICheckbox accept;
    public UILabel    acceptLabel;
    public UICheckbox enrollment;
    public UILabel    enrollmentLabel;

    public UICheckbox time1;
    public UICheckbox time2;
    public UICheckbox time3;
    public UICheckbox time4;
    public UILabel    time1_label;
    public UILabel    time2_label;
    public UILabel    time3_label;
    public UILabel    time4_label;

    public UICheckbox interests1;
    public UICheckbox interests2;
    public UICheckbox interests3;
    public UICheckbox interests4;
    public UICheckbox interests5;
    public UILabel    interests1_label;
    public UILabel    interests2_label;
    public UILabel    interests3_label;
    public UILabel    interests4_label;
    public UILabel    interests5_label;

    public UIInput    minLevel;
    public UIInput    maxLevel;

    public UILabel    toLabel;

    public SaveHandler saveHandler;
    public UIImageButton saveButton;

    public delegate void SaveHandler(string accept, string enrollment, int[] tags, int[] interests, string min, string max);

    private void Awake()
    {
        base.Awake();

        // The four period labels are fixed strings rather than translated text. They split the day
        // into six-hour blocks, in the same order as time1 to time4.
        time1_label.text = "00:00-6:00";
        time2_label.text = "6:00-12:00";
        time3_label.text = "12:00-18:00";
        time4_label.text = "18:00-24:00";

        title.text                   = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.title");

        subTitle.text                = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.sub-title");

        acceptApplicationLabel.text  = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.accept");

        enrollmentApplicationLabel.text = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.enrollment");

        duringLabel.text             = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.active-during");

        timeLabel.text               = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.current-time");

        interestLabel.text           = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interests");

        constraintLabel.text         = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.constraint");

        interests1_label.text        = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interest-friendly");

        interests2_label.text        = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interest-raiding");

        interests3_label.text        = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interest-casual");

        interests4_label.text        = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interest-growth");

        interests5_label.text        = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.interest-role");

        toLabel.text         = PrivetorUtilities.DI18n.T("common.to");

        saveButtonLabel.text         = PrivetorUtilities.DI18n.T("common.save");

        // UICheckbox sends the method named in functionName to eventReceiver when toggled. These
        // strings must match the private method names below exactly, including the AccpetSelected
        // spelling, or the label styling stops updating.
        accept.eventReceiver       = this.gameObject;
        accept.functionName        = "AccpetSelected";
        enrollment.eventReceiver   = this.gameObject;
        enrollment.functionName    = "EnrollmentSelected";
    }

    public void UpdateContent(AllianceVO vo)
    {
        // period_list must hold at least four entries and tag_list at least five, because each is
        // read by a fixed index. A numeric 0 leaves a box unchecked and any other number checks
        // it.
        time1.isChecked      = Convert.ToBoolean(vo.period_list[0]);
        time2.isChecked      = Convert.ToBoolean(vo.period_list[1]);
        time3.isChecked      = Convert.ToBoolean(vo.period_list[2]);
        time4.isChecked      = Convert.ToBoolean(vo.period_list[3]);

        interests1.isChecked = Convert.ToBoolean(vo.tag_list[0]);
        interests2.isChecked = Convert.ToBoolean(vo.tag_list[1]);
        interests3.isChecked = Convert.ToBoolean(vo.tag_list[2]);
        interests4.isChecked = Convert.ToBoolean(vo.tag_list[3]);
        interests5.isChecked = Convert.ToBoolean(vo.tag_list[4]);

        minLevel.text        = vo.min_level.ToString() + string.Empty;
        maxLevel.text        = vo.max_level.ToString() + string.Empty;

        // Shows the current server time after the caption that Awake set. FromUnixTime converts
        // the Unix seconds, and ToShortTimeString formats the result in the running culture's
        // short time format.
        timeLabel.text               = PrivetorUtilities.DI18n.T("dialogs.alliance.recruitment.current-time") + ": " + PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
        
        accept.isChecked     = vo.open_application;
        enrollment.isChecked = vo.open_enrollment;
    }

    void Save()
    {
        // The array named interests holds the five interest checkboxes and the array named tags
        // holds the four time checkboxes, each as 1 for checked and 0 for unchecked. They go to
        // saveHandler in its tags, interests parameter order. Example: with only time2 and
        // interests1 checked, tags is {0,1,0,0} and interests is {1,0,0,0,0}.
        int[] interests = new int[5];
        interests[0] = interests1.isChecked?1:0;
        interests[1] = interests2.isChecked?1:0;
        interests[2] = interests3.isChecked?1:0;
        interests[3] = interests4.isChecked?1:0;
        interests[4] = interests5.isChecked?1:0;

        int[] tags = new int[4];
        tags[0] = time1.isChecked?1:0;
        tags[1] = time2.isChecked?1:0;
        tags[2] = time3.isChecked?1:0;
        tags[3] = time4.isChecked?1:0;

        // The two switches are passed as the strings 1 or 0. The level fields are passed as raw
        // text, with no parsing or range check here.
        saveHandler(accept.isChecked?"1":"0", enrollment.isChecked?"1":"0", tags, interests, minLevel.text, maxLevel.text);
    }

    private void AccpetSelected()
    {
        // Checked shows the yes text in white at x 29. Unchecked shows the no text in a brown of
        // 80, 48 and 24 out of 255 at x -29. Only x changes, so the label keeps its y and z. The
        // pivot is set to Center so both positions measure from the label's middle.
        if(accept.isChecked)
        {
            acceptLabel.text = PrivetorUtilities.DI18n.T("common.yes");
            acceptLabel.color = new Color(1, 1, 1, 1);
            acceptLabel.pivot = UIWidget.Pivot.Center;
            acceptLabel.transform.localPosition = new Vector3(29, acceptLabel.transform.localPosition.y, acceptLabel.transform.localPosition.z);;
        }
        else
        {
            acceptLabel.text = PrivetorUtilities.DI18n.T("common.no");
            acceptLabel.color = new Color(80.0f/255.0f, 48.0f/255.0f, 24.0f/255.0f, 1);
            acceptLabel.pivot = UIWidget.Pivot.Center;
            acceptLabel.transform.localPosition = new Vector3(-29, acceptLabel.transform.localPosition.y, acceptLabel.transform.localPosition.z);;
        }
    }

    private void EnrollmentSelected()
    {
        // Mirrors AccpetSelected for the enrollment checkbox, with the same texts, colours and
        // plus or minus 29 offsets. A layout change to one method needs the same change in the
        // other.
        if(enrollment.isChecked)
        {
            enrollmentLabel.text = PrivetorUtilities.DI18n.T("common.yes");
            enrollmentLabel.color = new Color(1, 1, 1, 1);
            enrollmentLabel.pivot = UIWidget.Pivot.Center;
            enrollmentLabel.transform.localPosition = new Vector3(29, enrollmentLabel.transform.localPosition.y, enrollmentLabel.transform.localPosition.z);;
        }
        else
        {
            enrollmentLabel.text = PrivetorUtilities.DI18n.T("common.no");
            enrollmentLabel.color = new Color(80.0f/255.0f, 48.0f/255.0f, 24.0f/255.0f, 1);
            enrollmentLabel.pivot = UIWidget.Pivot.Center;
            enrollmentLabel.transform.localPosition = new Vector3(-29, enrollmentLabel.transform.localPosition.y, enrollmentLabel.transform.localPosition.z);;
        }
    }
}
