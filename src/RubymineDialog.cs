/*
 * Dialog with three mine rows above a wait button. Each Disalbemine method hides one mine, shrinks
 * the dialog's BoxCollider by 207 units and lifts each element below that mine by 207, so the rows
 * that remain close the gap. The get buttons raise Mine0Handler, Mine1Handler or Mine2Handler; the
 * close button closes the current dialog through the "dialogs" DialogsProxy; the info button shows
 * the help panel, placed using the screen's aspect ratio.
 */
using UnityEngine;
using System;
public class RubymineDialog : MonoBehaviour {

    public RubymineItem mine0;
    public RubymineItem mine1;
    public RubymineItem mine2;
    public UIImageButton waitButton;
    public UILabel waitLabel;
    public RubyMineHelp help;
    public event EventHandler Mine0Handler;
    public event EventHandler Mine1Handler;
    public event EventHandler Mine2Handler;
	
    public void Awake()
    {
        help.gameObject.SetActive(false);
    }
    /// <summary>
    /// Calls add up: hiding mine0 and mine1 shrinks the collider by 414 and lifts the wait button
    /// by 414. Calling the same method twice shifts the layout again.
    /// </summary>
    public void Disalbemine0()
    {
        // The collider on this dialog's own GameObject is the one resized, cast to BoxCollider.
        BoxCollider box = this.gameObject.collider as BoxCollider;
        mine0.gameObject.SetActive(false);
        box.size = new Vector3(box.size.x, box.size.y - 207.0f, box.size.z);
        mine1.transform.localPosition = new Vector3(mine1.transform.localPosition.x, mine1.transform.localPosition.y + 207, mine1.transform.localPosition.z);
        mine2.transform.localPosition = new Vector3(mine2.transform.localPosition.x, mine2.transform.localPosition.y + 207, mine2.transform.localPosition.z);
        waitButton.transform.localPosition = new Vector3(waitButton.transform.localPosition.x, waitButton.transform.localPosition.y + 207, waitButton.transform.localPosition.z);
    }

    public void Disalbemine1()
    {
        BoxCollider box = this.gameObject.collider as BoxCollider;
        mine1.gameObject.SetActive(false);
        box.size = new Vector3(box.size.x, box.size.y - 207.0f, box.size.z);
        mine2.transform.localPosition = new Vector3(mine2.transform.localPosition.x, mine2.transform.localPosition.y + 207, mine2.transform.localPosition.z);
        waitButton.transform.localPosition = new Vector3(waitButton.transform.localPosition.x, waitButton.transform.localPosition.y + 207, waitButton.transform.localPosition.z);
    }

    public void Disalbemine2()
    {
        BoxCollider box = this.gameObject.collider as BoxCollider;
        mine2.gameObject.SetActive(false);
        box.size = new Vector3(box.size.x, box.size.y - 207.0f, box.size.z);
        waitButton.transform.localPosition = new Vector3(waitButton.transform.localPosition.x, waitButton.transform.localPosition.y + 207, waitButton.transform.localPosition.z);
    }

    public void OnGet1ButtonPressed()
    {
        Mine0Handler(this, System.EventArgs.Empty);
    }

    public void OnGet2ButtonPressed()
    {
        Mine1Handler(this, System.EventArgs.Empty);
    }
    public void OnGet3ButtonPressed()
    {
        Mine2Handler(this, System.EventArgs.Empty);
    }

    public void OnCloseButtonPressed()
    {
        ((DialogsProxy)ApplicationFacade.Instance.RetrieveProxy("dialogs")).CloseCurrentDialog();
    }

    public void OnInfoBtnClicked()
    {
        help.gameObject.SetActive(true);
        Vector3 pos = PrivetorUtilities.Utils.CalcOffsetFromAnchor(help.transform);
        // The height is the screen height in a layout 640 units wide, using integer division:
        // 1280x720 gives 640*720/1280 = 360.
        float height = 640 * Screen.height / Screen.width;
        // The help panel moves by the gap between -height/2 and the y offset that
        // CalcOffsetFromAnchor reports: height 360 and pos.y -100 give -180 + 100 = -80.
        float offset = -height / 2 - pos.y;
        Vector3 pos1 = help.transform.localPosition;
        pos1.y = pos1.y + offset;
        help.transform.localPosition = pos1;
    }
}
