/*
 * A chat input bar that works either through an NGUI UIInput with a send button or through the
 * native Android chat bar. Start wires the send button and, outside the editor, schedules
 * InitAndroid. InitAndroid hides and disables the NGUI widgets and opens the native bar with an
 * AndroidChatBarHandler that calls back into this panel. Keyboard events tween the panel up by the
 * keyboard height, converted to 640-wide UI units, from a rest position derived from the screen's
 * aspect ratio. MessageSent is raised only for text that is not blank.
 */
using System;
using PrivetorUtilities;

public class ChatMessageInput : UIPanel
{
    public event ChatMessageSentEventHandler MessageSent;
    public event EventHandler KeyboardMoveComplete;
    public UIInput InputField;
    public UIImageButton SendButton;

    private IosNativeInput iosNativeInput;
	public UnityEngine.Color DisabledTextColor;
	public UnityEngine.Color EnabledTextColor;
	
	private bool inputEnabled;

    private bool _hidden;
    private bool hiddenMasterSetting;

    private bool _ShowAndroidInput;
    private bool showNormalInput = true;

    /// <summary>
    /// Both heights are in UI units of a layout 640 wide.
    /// </summary>
    private float ChatBarHeight = 90;
    private float ChatPanelTop = 86;

    public void Start()
    {
        
        base.Start ();
        
        if (!UnityEngine.Application.isPlaying)
            return;

        InitSendButton();

        if (!UnityEngine.Application.isEditor)
        {
            // Deferred by 0.1 seconds through Invoke by method name.
            Invoke("InitAndroid", 0.1f);
        }
    }
    public virtual void Close(){
        ShowAndroidInput = false;
    }

    private void InitSendButton()
    {

        var messageSentMessage = SendButton.gameObject.AddComponent<UIButtonMessage>();
        messageSentMessage.functionName = "OnSendButtonClicked";
        messageSentMessage.target = gameObject;

        InputField.defaultText = DI18n.T("common.typeheretip");
    }

    private void OnSendButtonClicked()
    {
        string message = null;

        // When the static TextField is enabled, it supplies the text, and both it and the NGUI
        // field are cleared.
        if (TextField.enable)
        {
            message = TextField.text();
            TextField.setText (string.Empty);
            InputField.text = string.Empty;
        }
        else
        {
            message = InputField.text;
            InputField.text = string.Empty;
        }

        // Null becomes empty so the Trim in TriggerMessageSent has a string to work on.
        if (message == null)
        {
            message = string.Empty;
        }

        TriggerMessageSent (message);
        // The button is disabled after every send; in this class, only setting InputEnabled to
        // true turns it back on.
        SendButton.isEnabled = false;
        if (TextField.enable)
        {
            UICamera.selectedObject = InputField.gameObject;
        }
    }

    /// <summary>
    /// Empty and whitespace-only messages are dropped; the rest go to the realm room with no
    /// recipient.
    /// </summary>
    public void TriggerMessageSent(string message)
    {
        if (!string.IsNullOrEmpty(message.Trim()) && MessageSent != null)
        {
            MessageSent(this, new ChatMessageSentEventArgs(message, ChatRoomType.RoomType.REALM, null, false));
        }
    }

    public void CloseNativeKeyboard ()
    {
        if (iosNativeInput == null)
            return;
                                                                                          
       iosNativeInput.CloseNativeInput ();                                                      
    }

	public bool InputEnabled
	{
		get
		{
			return inputEnabled;
		}
		set
		{
			inputEnabled = value;

            if (iosNativeInput!=null)
            {
                if (!value)
                    iosNativeInput.CloseNativeInput();

                iosNativeInput.enabled = value;
            }

            InputField.enabled = value;

            // The first collider under the field, counting inactive ones, is toggled so taps are
            // ignored while input is off.
            InputField.GetComponentsInChildren<UnityEngine.Collider>(true)[0].enabled = value;
            InputField.activeColor = value ? EnabledTextColor : DisabledTextColor;
            // Disabling shows the localised unavailable notice in the field; enabling clears the
            // field, discarding any typed text.
            InputField.text = value ? string.Empty : DI18n.T("chat.input-not-available");

            SendButton.isEnabled = value;
		}
	}

    public bool Hidden
    {
        get { return _hidden; }
        set { _hidden = value; UpdateHiddenState(); }
    }

    public bool HiddenMasterSetting
    {
        get { return hiddenMasterSetting; }
        set { hiddenMasterSetting = value; UpdateHiddenState(); }
    }

    private void UpdateHiddenState()
    {
        // Either flag is enough to hide the bar; Hidden false with the master setting true still
        // hides it.
        bool isHidden = Hidden || HiddenMasterSetting;
        foreach (UnityEngine.Transform child in transform)
        {
            child.gameObject.SetActive(!isHidden);
        }
        // The native Android bar follows the same hidden state.
        ShowAndroidInput = !isHidden;
    }

    private bool ShowNormalInput
    {
        get { return showNormalInput; }
        set
        {
            // Acts only on change: it turns input off or on and activates or deactivates every
            // UIWidget under this transform.
            if (showNormalInput != value)
            {
                showNormalInput = value;
            
                InputEnabled = value;

                Utils.TraverseChild<UIWidget>(this.transform, (obj) => { obj.gameObject.SetActive(value); });
            }
        }
    }

    private void InitIOSInput()
    {
        var nativeInput = InputField.gameObject.GetComponent<IosNativeInput>();
        // Only the first native input found is captured, so its keyboard handlers are subscribed
        // once.
        if (nativeInput != null && iosNativeInput == null)
        {
            iosNativeInput = nativeInput;
            nativeInput.mKeyboardWillHideHandler += OnKeyboardHide;
            nativeInput.mKeyboardWillShowHandler += OnKeyboardShow;
            nativeInput.mKeyboardChangeHandler += OnKeyboardShow;
        }
    }

    #region Android chat bar handle

    private bool ShowAndroidInput
    {
        get { return _ShowAndroidInput; }
        set
        {
            // Acts only on change, so repeated sets neither reopen nor re-close the native bar.
            // Opening installs a fresh handler and sets a 140-character limit, the hint and the
            // send label.
            if (_ShowAndroidInput != value)
            {
                _ShowAndroidInput = value;
                if (value)
                {

                    KChatBarMgr.setAcitionHandler(new AndroidChatBarHandler (this));

					KChatBarMgr.showChatBar(false);

					KChatBarMgr.SetMaxChars(140);

					KChatBarMgr.SetHint(DI18n.T("common.typeheretip"));

					KChatBarMgr.setSendButtonText(DI18n.T("common.send"));
                }
                else
                {
                    KChatBarMgr.closeChatBar();
                }
            }
        }
    }
    #endregion
    public void OnKeyboardShow(float keyboardHeight)
    {
        // Converts screen pixels to 640-wide units; a keyboard of 900 on a screen 1080 wide gives
        // about 533.
        float height = 640f / UnityEngine.Screen.width * keyboardHeight;

        float inter = height;
        // Subtracting the bar height, 533 - 90 gives a rise of about 443. A keyboard shorter than
        // the bar gives a rise of 0.
        inter = UnityEngine.Mathf.Max(height - ChatBarHeight, 0);

        var tween = TweenPosition.Begin(gameObject, 0.1f, OriLocalPosition() + new UnityEngine.Vector3(0, inter, 0));
        tween.onFinished = OnKeyboardMoveComplete;
    }

    public void OnKeyboardHide()
    {
        var tween = TweenPosition.Begin(gameObject, 0.1f, OriLocalPosition());
        tween.onFinished = OnKeyboardMoveComplete;
    }

    public UnityEngine.Vector3 OriLocalPosition()
    {
        // Screen height in 640-wide units. At 1080x1920 it is about 1138, so the rest y is about
        // 86 - 1138 + 90 = -962, plus 1.2 times the safe-area inset.
        float currentHeight = 640f / UnityEngine.Screen.width * UnityEngine.Screen.height;

        return new UnityEngine.Vector3(0, ChatPanelTop - currentHeight + ChatBarHeight + 1.2f * ScreenAdapter.GetAdapterSafeAreaInset(), -10);
    }

	public void ShowNativeChatBar() {
        KChatBarMgr.showChatBar(false);
    }
   	
	public void HideNativeChatBar() {
        KChatBarMgr.closeChatBar();
    }
    
    public void ClearNativeCharBarText() {
        KChatBarMgr.SetText(string.Empty);
    }

    private void  OnKeyboardMoveComplete(UITweener tweener)
    {
        if (KeyboardMoveComplete != null)
        {
            KeyboardMoveComplete(this, EventArgs.Empty);
        }
    }

    public void InitAndroid()
    {
        if (UnityEngine.Application.isEditor)
            return;

        // Normal input is turned off first, which also disables input, before the native bar is
        // opened.
        ShowNormalInput = false;
        ShowAndroidInput = true;
    }
}
