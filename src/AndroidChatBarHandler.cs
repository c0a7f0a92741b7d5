/*
 * Receives string-typed actions from the native Android chat bar and passes them to a
 * ChatMessageInput. Send actions hand over the text, keyboard and position actions move the panel,
 * and the back-press action goes to the device escape-button manager. The constructor chooses the
 * keyboard height used when the bar reports the keyboard shown without a position.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class AndroidChatBarHandler : IActionHandler
{

    public ChatMessageInput messageInput;

	/// <summary>
	/// Keyed by the model string from NativeCaller.GetAndroidPhoneType. Values are passed to
	/// OnKeyboardShow, which treats them as keyboard heights in screen pixels.
	/// </summary>
	public static Dictionary<string, int> DEVICE_HIGHT = new Dictionary<string, int>()
	{
		{"GT-I9300", 650},
		{"Galaxy Nexus", 740},
		{"L36h",960},
		{"HTC X920e",856},
		{"GT-P3100",410}, // Samsung Galaxy Tab
		{"Nexus 7",630},  // Asus Nexus 7
        {"Nexus 10", 940}, // Nexus 10
		{"Nexus S", 450}, // Nexus S
        {"HTC One X", 690}, // HTC One X
        {"SH80F",392}, //sharp
        {"Desire HD",436}, //HTC
	};
	
	/// <summary>
	/// Fallback height used in the editor and for any model missing from the table.
	/// </summary>
	public float default_height = 600;

	public AndroidChatBarHandler (ChatMessageInput messageInput)
    {
        this.messageInput = messageInput;
		// The native model lookup is skipped in the editor, so the fallback stays in effect there.
		if(!UnityEngine.Application.isEditor){
	        string currPhoneType = NativeCaller.GetAndroidPhoneType();
			if (DEVICE_HIGHT.ContainsKey(currPhoneType))
			{
				default_height = DEVICE_HIGHT[currPhoneType];
			}
		}
    }

    public void handleAction(string type, object data, object sender)
    {
        switch(type)
        {
        case "kchat_ac_ime_send":
        case "kchat_ac_send":
        {
            // Blank or whitespace-only text is dropped later by TriggerMessageSent.
            messageInput.TriggerMessageSent (data.ToString ());
        }
            break;
        case "kchat_ac_pos_changed":
        {
			if (data!=null){
                // Screen height minus this value gives the keyboard height; for example, 1280 -
                // 700 = 580.
                var moveHeight = (int)data;
				messageInput.OnKeyboardShow(UnityEngine.Screen.height - (float)moveHeight);
			}
        }
            break;
        case "kchat_ac_keyboard_showed":
        {
			// This action carries no position, so the per-device height is used instead.
			messageInput.OnKeyboardShow(default_height);
        }
            break;
        case "kchat_ac_keyboard_hidden":
        {
            messageInput.OnKeyboardHide ();
        }
            break;
        case "kcaht_ac_chatbar_backpress":
        {
            DeviceEscapeButtonManager.Instance.TriggerGoBackButton();
        }
            break;
        }
    }
}
