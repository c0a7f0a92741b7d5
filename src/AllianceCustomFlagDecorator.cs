/*
 * Holds one flag section's icon list and colour controls, copies flagType to that icon list on
 * Awake, and raises OpenColorPickerHandler to request the picker.
 */
using UnityEngine;
using System;

public class AllianceCustomFlagDecorator : MonoBehaviour
{
  public Transform anchor;
  public AllianceCustomFlagIconAutoSort iconList;
  public UILabel typeLabel;
  public UIImageButton colorButton;
  public UISprite colorIcon;
  public string flagType;

  public EventHandler OpenColorPickerHandler;

  void Awake()
  {
    iconList.flagType = flagType;
  }

  void OnOpenColorPicker()
  {
    OpenColorPickerHandler(this, EventArgs.Empty);
  }
}
