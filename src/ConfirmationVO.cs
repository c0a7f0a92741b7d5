/*
 * Configures confirmation dialogs: bit flags choose the buttons, string fields hold the texts, and
 * delegates receive confirm, cancel and checkbox events. Each class fills its fields in one
 * constructor with optional parameters and falls back to localized OK text when no confirm label
 * is given. ConfirmationAddVO is a slimmer variant that adds token and ruby costs and sets the
 * checkbox toggle from its constructor.
 */
#region

#endregion

public class ConfirmationVO
{
    /// <summary>
    /// Flags are single bits OR-ed into flag, e.g. CONFIRM_BIT | CANCEL_BIT = 2 | 4 = 6; being
    /// static readonly rather than const, they cannot serve as switch case labels.
    /// </summary>
    public static readonly uint CONFIRM_BIT = 1 << 1;
    public static readonly uint CANCEL_BIT = 1 << 2;
    public static readonly uint NO_BUTTON_BIT = 1 << 0;
    public static readonly uint BUY_BUTTON_BIT = 1 << 3;
    public static readonly uint OPEN_QUEUE_BIT = 1 << 4;

    public delegate void ConfirmCallback();

    public delegate void CancelCallback();

    /// <summary>
    /// Receives the checkbox's selected state.
    /// </summary>
    public delegate void CheckCallback(bool selected);

    public bool alwaysOnTop;
    public string cancelLabel;
    public bool hasCloseButton;
    public uint flag;

    public string spriteName;
    public string spriteDescription;

    public string confirmtionLabel;
    public string openQueueLabel;
    public string description;
    public ConfirmCallback confirmCallBack;
    public CancelCallback cancelCallBack;
    public CheckCallback checkCallback;
    public string title;
    public bool waitInQueue;
    public string confirmationType;
    public bool isShowCheckBox;
    public string checkTiptxt;
    public string sub_description;

    /// <summary>
    /// The default flags value 1 &lt;&lt; 1 equals CONFIRM_BIT. Sprite fields, confirmationType,
    /// isShowCheckBox and sub_description are not set here and keep their default values until
    /// assigned.
    /// </summary>
    public ConfirmationVO(string description, string title = "", bool hasCloseButton = true,
                          uint flags = 1 << 1, string confirmLabel = "",
                          ConfirmCallback callBack = null, CancelCallback cancelBack = null, bool alwaysOnTop = false, bool waitInQueue = false, string cancelLabel = "", CheckCallback checkCallback=null, string checkTiptxt = "")
    {
        this.title = title;
        this.description = description;
        this.hasCloseButton = hasCloseButton;
        flag = flags;
	
	// An empty label falls back to the common.ok translation, or to the literal OK before
	// localization is initialized; null does not equal string.Empty, so a null label is stored as
	// null.
	if (confirmLabel == string.Empty)
        {
            this.confirmtionLabel = PrivetorUtilities.DI18n.IsInitialized() ? PrivetorUtilities.DI18n.T("common.ok") : "OK";
        }
        else
        {
            this.confirmtionLabel = confirmLabel;
        }


        this.cancelLabel = cancelLabel;
        // openQueueLabel takes the raw argument, so it stays empty when the confirm label fell
        // back to OK.
        this.openQueueLabel = confirmLabel;
        this.confirmCallBack = callBack;
        this.cancelCallBack = cancelBack;
        this.checkCallback = checkCallback;
        this.alwaysOnTop = alwaysOnTop;
        this.waitInQueue = waitInQueue;
        this.checkTiptxt = checkTiptxt;
    }
}


/// <summary>
/// Uses the same bit values as ConfirmationVO but has no open-queue bit, open-queue label or check
/// callback.
/// </summary>
public class ConfirmationAddVO
{
    public static readonly uint CONFIRM_BIT = 1 << 1;
    public static readonly uint CANCEL_BIT = 1 << 2;
    public static readonly uint NO_BUTTON_BIT = 1 << 0;
    public static readonly uint BUY_BUTTON_BIT = 1 << 3;

    public delegate void ConfirmCallback();

    public delegate void CancelCallback();

    public bool alwaysOnTop;
    public string cancelLabel;
    public bool hasCloseButton;
    public uint flag;

    public string spriteName;
    public string spriteDescription;

    public string confirmtionLabel;
    public string description;
    public ConfirmCallback confirmCallBack;
    public CancelCallback cancelCallBack;
    public string title;
    public bool waitInQueue;
    public string confirmationType;
    public bool isShowCheckBox;
    public string sub_description;
    public int costToken;
    public int costRuby;
    /// <summary>
    /// Unlike ConfirmationVO, isShow sets isShowCheckBox here, and both costs default to zero.
    /// </summary>
    public ConfirmationAddVO(string description, string title = "", bool hasCloseButton = true,
                          uint flags = 1 << 1, string confirmLabel = "",
                          ConfirmCallback callBack = null, CancelCallback cancelBack = null, bool alwaysOnTop = false,
                          bool waitInQueue = false, string cancelLabel = "",bool isShow = false, int costToken = 0, int costRuby = 0)
    {
        this.title = title;
        this.description = description;
        this.hasCloseButton = hasCloseButton;
        flag = flags;

        this.isShowCheckBox = isShow;
        this.costRuby = costRuby;
        this.costToken = costToken;
     
        if (confirmLabel == string.Empty)
        {
            this.confirmtionLabel = PrivetorUtilities.DI18n.IsInitialized() ? PrivetorUtilities.DI18n.T("common.ok") : "OK";
        }
        else
        {
            this.confirmtionLabel = confirmLabel;
        }


        this.cancelLabel = cancelLabel;
        this.confirmCallBack = callBack;
        this.cancelCallBack = cancelBack;
        this.alwaysOnTop = alwaysOnTop;
        this.waitInQueue = waitInQueue;
    }
}
