/*
 * Keeps a stack of open dialogs inside one panel and assigns z depths so that later dialogs sit at
 * more negative z, with always-on-top dialogs in a separate band. Each new dialog sits under its
 * own wrapper object. OpenDialog either reuses the top dialog or instantiates a template, wires
 * the dialog's events to re-raise this manager's events with the dialog ID, inserts it into the
 * stack and lays the stack out again. CloseDialog removes the dialog, lays the stack out again,
 * and destroys the wrapper once the dialog finishes closing. A shared mask is shown while any
 * dialog is open and is placed just behind the topmost dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogsManager : UIPanel {
  /// <summary>
  /// Z distance between neighbouring depth steps: depth n gets z = -n * 50 plus any band offset.
  /// </summary>
  private const float LAYER_SPACING = 50f;
  public event EventHandler<DialogEventArgs> OpeningComplete;
  public event EventHandler<DialogEventArgs> ClosingComplete;
  public event EventHandler<DialogEventArgs> CloseButtonClicked;

  public DialogsManagerMask MaskPrefab;

  private Vector2 size;
  /// <summary>
  /// The setter rescales the mask at once, and UpdateMaskSize dereferences mask, which is created
  /// in Awake.
  /// </summary>
  public Vector2 Size {
    get { return size; }
    set { size = value; UpdateMaskSize(); }
  }

  private DialogsManagerMask mask;

  /// <summary>
  /// The mask must exist before the first layout because UpdateLayout toggles it; with no dialogs
  /// open, the layout only hides the mask.
  /// </summary>
  public void Awake() {
    CreateMask();
    UpdateLayout();
  }

  private void CreateMask() {
    mask = Instantiate(MaskPrefab) as DialogsManagerMask;
    UpdateMaskSize();
  }

  /// <summary>
  /// Assigning parent keeps the world transform, so position and scale are reset afterwards; the
  /// mask spans Size with zero z scale.
  /// </summary>
  private void UpdateMaskSize() {
    Transform transform = mask.transform;
    transform.parent = this.transform;
    transform.localPosition = Vector3.zero;
    transform.localScale = new Vector3(Size.x, Size.y, 0);
  }

  private List<IDialog> dialogs = new List<IDialog>();

  /// <summary>
  /// After sorting, the last element is the frontmost dialog; indexing throws on an empty list, so
  /// callers check the count first.
  /// </summary>
  private IDialog dialogsPeek {
    get { return dialogs[dialogs.Count-1]; }
  }

  /// <summary>
  /// With replaceCurrentDialog set and a non-empty stack, the top instance is reused and gets no
  /// new handlers, wrapper or layout pass; only its settings and content change.
  /// </summary>
  public IDialog OpenDialog(IDialog dialogTemplate, DialogVO dialogSettings, object dialogData = null, bool replaceCurrentDialog = false, bool goBack = false) {
    IDialog dialogInstance = null;
    if (replaceCurrentDialog && dialogs.Count > 0) {
      dialogInstance = dialogsPeek;
    } else {
      dialogInstance = Instantiate(dialogTemplate as MonoBehaviour) as IDialog;
      dialogInstance.DisposePreviousContent += (sender, e) => {
        Destroy(e.PreviousContent);
      };
      dialogInstance.CloseButtonClicked += (sender, e) => {
        if (CloseButtonClicked != null)
          CloseButtonClicked(this, new DialogEventArgs(dialogInstance.ID));
      };
      // Mouse input stays off until this dialog's OpeningComplete fires; the replace path leaves
      // the mouse state as it is.
      MainContainer.Instance.MouseEnabled = false;
      dialogInstance.OpeningComplete += (sender, e) => {
        MainContainer.Instance.MouseEnabled = true;
        if (OpeningComplete != null)
          OpeningComplete(this, new DialogEventArgs(dialogInstance.ID));
      };
      dialogInstance.ClosingComplete += (sender, e) => {
        if (ClosingComplete != null)
          ClosingComplete(this, new DialogEventArgs(dialogInstance.ID));
      };

      GameObject dialogWrapper = new GameObject("Dialog Wrapper");
      dialogWrapper.transform.parent = this.transform;
      // The wrapper sits half the panel width right and half the height down, so a dialog at the
      // wrapper's origin lands at the panel's centre.
      dialogWrapper.transform.localPosition = new Vector3(Size.x/2, -Size.y/2);
      dialogWrapper.transform.localScale = Vector3.one;
      
      Transform dialogTransform = (dialogInstance as MonoBehaviour).transform;
      // Reparenting keeps world scale, which would alter local scale under the wrapper; saving and
      // restoring it keeps the dialog's own local scale.
      Vector3 localScale = dialogTransform.localScale;
      dialogTransform.parent = dialogWrapper.transform;
      dialogTransform.localPosition = Vector3.zero;
      dialogTransform.localScale = localScale;

      dialogs.Add(dialogInstance);
      dialogInstance.AlwaysOnTop = dialogSettings.AlwaysOnTop;
    
      // A snapshot of insertion order serves as the sort key, because positions in dialogs shift
      // while it is being sorted.
      List<IDialog> tempDialogs = new List<IDialog>(dialogs);

      // Adding Count pushes every always-on-top dialog after the normal ones, and each group keeps
      // insertion order; e.g. [A(top), B, C] gives keys 3, 1, 2, so the result is [B, C, A]. The
      // keys are distinct, so an unstable sort gives the same result.
      dialogs.Sort((IDialog x, IDialog y) => {
        int xIndex = tempDialogs.IndexOf(x);
        if (x.AlwaysOnTop)
          xIndex += dialogs.Count;
        int yIndex = tempDialogs.IndexOf(y);
        if (y.AlwaysOnTop)
          yIndex += dialogs.Count;
        return xIndex - yIndex;
      });

      UpdateLayout();
    }

    dialogInstance.ID = dialogSettings.ID;
    dialogInstance.Type = dialogSettings.Type;
    dialogInstance.Title = dialogSettings.Title;
    dialogInstance.HasCloseButton = dialogSettings.HasCloseButton;
    dialogInstance.DialogParams = dialogSettings.DialogParams;

    // Content is loaded from Resources by ContentPath and instantiated fresh on every open,
    // including replacement; the old content is destroyed through the DisposePreviousContent
    // handler wired at creation.
    dialogInstance.Open(Instantiate(Resources.Load(dialogSettings.ContentPath)) as GameObject, dialogData, goBack);
    return dialogInstance;
  }

  private class ExceptionMessage {
    public const string NOT_FOUND = "not found";
  }

  /// <summary>
  /// FindLast returns the frontmost match when IDs repeat, and null when none matches.
  /// </summary>
  private IDialog SearchDialogByID(string dialogID) {
    return dialogs.FindLast(delegate(IDialog e) {
      return e.ID == dialogID;
    });
  }

  public bool HasDialog(string dialogID) {
    return SearchDialogByID(dialogID) != null;
  }

  public IDialog GetDialog(string dialogID) {
    if (!HasDialog(dialogID))
      throw new System.ArgumentException("Not found", "dialogID");

    return SearchDialogByID(dialogID);
  }

  /// <summary>
  /// Unknown IDs are ignored. Removing the dialog before UpdateLayout lets the rest and the mask be
  /// laid out again, or the mask hidden if this was the last dialog, while this dialog plays its
  /// close. The wrapper is destroyed after the ClosingComplete handler wired in OpenDialog has run.
  /// </summary>
  public void CloseDialog(string dialogID) {
    if (!HasDialog(dialogID))
      return;

    IDialog dialog = SearchDialogByID(dialogID);
    dialogs.Remove(dialog);
    dialog.ClosingComplete += (sender, e) => {
      Destroy(GetDialogWrapper(dialog).gameObject);
    };
    UpdateLayout();
    dialog.Close();
  }

  private void UpdateLayout() {
    // Only whether the value is zero matters; an empty stack hides the mask and returns before
    // dialogsPeek could index an empty list.
    int dialogsCount = -dialogs.Count;
    ShowMask = dialogsCount != 0;
    if (!ShowMask) return;

    int dialogNumber = 0;
    bool isTopdialog = false;
    float zOffset = 0;
    for (int i = 0; i < dialogs.Count; i++) {
      IDialog dialog = dialogs[i];
      // The first always-on-top dialog restarts numbering at the band offset; e.g. two normal
      // dialogs and one on top get wrapper z values 0, -50 and -1100.
      if (dialog.AlwaysOnTop && !isTopdialog) {
        dialogNumber = 0;
        zOffset = AlwaysOnTopZOffset;
        isTopdialog = true;
      }
      SetTransformDepth(GetDialogWrapper(dialog), dialogNumber, zOffset);
      dialogNumber++;
    }
    // The mask takes the last dialog's depth and the top wrapper moves one step further, which
    // leaves the mask between it and the rest; in the example the mask sits at -1100 and the top
    // wrapper at -1150.
    SetTransformDepth(mask.transform, dialogNumber-1, zOffset);
    SetTransformDepth(GetDialogWrapper(dialogsPeek), dialogNumber, zOffset);
  }

  public float AlwaysOnTopZOffset = -1100;
  private bool showMask;
  public bool ShowMask {
    get { return showMask; }
    set {
      showMask = value;
      if (showMask)
        mask.Show();
      else
        mask.Hide();
    }
  }

  /// <summary>
  /// The parent is the wrapper object created in OpenDialog.
  /// </summary>
  protected static Transform GetDialogWrapper(IDialog dialog) {
    return (dialog as Component).transform.parent;
  }

  protected static void SetTransformDepth(Transform transform, int depth, float zOffset = 0) {
    Vector3 localPosition = transform.localPosition;
    // E.g. depth 3 with offset -1100 gives z = -150 - 1100 = -1250.
    localPosition.z = -depth * DialogsManager.LAYER_SPACING + zOffset;
    transform.localPosition = localPosition;
  }

  public float MaskAlpha {
    set {
      mask.GetComponent<UITexture>().alpha = value;
    }
  }

  public float DialogCount {
    get { return dialogs.Count; }
  }
  
  public class DialogEventArgs : EventArgs {

    private string dialogID;
  
    public DialogEventArgs(string dialogID) {
      this.dialogID = dialogID;
    }

    public string DialogID {
      get { return dialogID; }
    }
  }
}
