/*
 * Edits the alliance message of the day: it localizes its labels on Awake, limits input length
 * with a matching hint, and passes the typed text to saveEditHandler when saving.
 */
using PrivetorUtilities;
using UnityEngine;

public class AllianceMessageOfDay : MonoBehaviour {
  public UIInput input;
  public UIImageButton doneButton;
  public UILabel maxChars;

  public UILabel okButtonLabel;

  public delegate void SaveEditHandler(string s);

  public SaveEditHandler saveEditHandler;

  private void Awake()
  {
    okButtonLabel.text = DI18n.T ("common.ok");
    input.label.text = DI18n.T("common.input-tip");
  }

  private void ClickSaveButtonHandler() {

    saveEditHandler(input.text);
  }

  public void SetMaxCharacterInput(int max) {
    input.maxChars = max;
    maxChars.text = DI18n.T("common.characters-available") + ": " + max;
  }
}
