/*
 * Builds the custom alliance flag editor. Awake localises the description, section labels and
 * button title. SetFlag shows a flag and tints each section's colour icon. updateContent fills
 * each section's icon list from a data table, routing rows by their position value to the shape,
 * emblem or pattern decorator. Submission is passed on through SubmitFlagModifyHandler.
 */
using UnityEngine;
using System;
using KBN.DataTable;

public class AllianceCustomFlagDialog : MonoBehaviour
{
  public AllianceCustomFlagDecorator flagShapeDecorator;
  public AllianceCustomFlagDecorator flagEmblemDecorator;
  public AllianceCustomFlagDecorator flagPatternDecorator;
  public AllianceCustomFlagColorPicker colorPicker;
  public AllianceFlagView flagView;
  public UIImageButton submitButton;

  public UILabel describeLabel;
  public UILabel lockMsg;
  public UILabel submitButtonTitle;
  public LoadTexture themeBg;

  public bool _canSubmit = false;

  public EventHandler SubmitFlagModifyHandler;

  void Awake()
  {
    themeBg.spriteName = "ava_banner_bg";
    describeLabel.text = PrivetorUtilities.DI18n.T("alliancebanner.diy.description");
    var tf = flagShapeDecorator.transform.Find("typeLabel");
    tf.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("alliancebanner.section.style");
    tf = flagEmblemDecorator.transform.Find("typeLabel");
    tf.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("alliancebanner.section.emblem");    
    tf = flagPatternDecorator.transform.Find("typeLabel");
    tf.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("alliancebanner.section.parttern");   
    submitButtonTitle.text = PrivetorUtilities.DI18n.T("common.done");    
  }

  public void SetFlag(AllianceVO.FlagVO flagVo)
  {
    flagView.SetFlag (flagVo);
    // Each swatch is tinted from the flag's stored colour for its section, converted by
    // AllianceFlagView.RGB.
    flagShapeDecorator.colorIcon.color = (Color)AllianceFlagView.RGB(flagVo.shape_color);
    flagEmblemDecorator.colorIcon.color = (Color)AllianceFlagView.RGB(flagVo.emblem_color);
    flagPatternDecorator.colorIcon.color = (Color)AllianceFlagView.RGB(flagVo.pattern_color);
  }

  public void updateContent(DataTable flagTable, bool canSubmit)
  {
    _canSubmit = canSubmit;
    // The submit button is shown only when canSubmit is true, and the flag is also kept in
    // _canSubmit.
    submitButton.gameObject.SetActive(canSubmit);
    
    // Items are appended to the existing lists, so calling this twice adds every row again.
    flagTable.Each(delegate(IDataItem item)
    {
        CSV_AllianceFlag flagItem = item as CSV_AllianceFlag;
        // Rows whose position is not shape, emblem or pattern match no case and are dropped.
        switch (flagItem.position)
        {
          case "shape":
            flagShapeDecorator.iconList.AddItem(flagItem);
            break;
          case "emblem":
            flagEmblemDecorator.iconList.AddItem(flagItem);
            break;
          case "pattern":
            flagPatternDecorator.iconList.AddItem(flagItem);
            break;
        }
      });
  }

  void OnSubmitFlag()
  {
    SubmitFlagModifyHandler(this, EventArgs.Empty);
  }
}
