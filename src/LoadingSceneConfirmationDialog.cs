/*
 * Runs a modal dialog configured from a ConfirmationVO. Close, Confirm and Cancel each play the
 * dialog's tween in reverse and name the matching *Finish method as its callback. That method
 * deactivates and destroys the dialog, then calls the handler delegate with the dialog. Init must
 * run before the dialog is shown, so that its buttons reflect the value object's flag bits.
 */
using UnityEngine;
using System;

public class LoadingSceneConfirmationDialog  : MonoBehaviour 
{
    public UILabel title;
    public UILabel description;
    public UIImageButton closeButton;
    public UIImageButton confirmButton;
    public UIImageButton cancelButton;

    public ConfirmationVO vo;
    public ConfiramtionHandler confirmHandler;
    public CancelHandler cancelHandler;
    public CloseHandler closeHandler;

    public UITweener tween;


    void Awake()
    {
        // Requires a UITweener on the same GameObject; the three actions below all depend on it.
        tween = GetComponent<UITweener>();
        cancelButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.cancel");
    }

    void Close()
    {
        // The tween plays backwards, and the callback name decides which *Finish method runs when
        // it ends.
        tween.Play(false);
        tween.callWhenFinished = "CloseFinish";
    }

    void Confirm()
    {
        tween.Play(false);
        tween.callWhenFinished = "ConfirmFinish";
    }

    void Cancel()
    {
        tween.Play(false);
        tween.callWhenFinished = "CancelFinish";
    }

	void ConfirmFinish()
	{
		gameObject.SetActive(false);
        // Destroy is deferred until the end of the frame, so the handler still receives a usable
        // reference. The handler must be assigned, because invoking a null delegate throws.
        Destroy(gameObject);
        confirmHandler(this);
	}
	
	void CloseFinish()
	{
		gameObject.SetActive(false);
        Destroy(gameObject);
        closeHandler(this);
	}
	
	void CancelFinish()
	{
		gameObject.SetActive(false);
        Destroy(gameObject);
        cancelHandler(this);
	}

    public void Init(ConfirmationVO vo)
    {
        this.vo = vo;
        title.text = vo.title;
        description.text = vo.description;

        if (vo.hasCloseButton)
        {
            closeButton.gameObject.SetActive(true);
        }
        else
        {
            closeButton.gameObject.SetActive(false);
        }
            
        // Both buttons start hidden; cancel is shown only together with confirm.
        confirmButton.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
        confirmButton.transform.Find("Label").GetComponent<UILabel>().text = vo.confirmtionLabel;


        // With confirm and cancel both set, confirm moves left to x=-130 beside cancel. With only
        // confirm set, it is centred at 0. Setting only the cancel bit shows neither button.
        if (Convert.ToBoolean(vo.flag & ConfirmationVO.CONFIRM_BIT))
        {
            confirmButton.gameObject.SetActive(true);

            if (Convert.ToBoolean(vo.flag & ConfirmationVO.CANCEL_BIT))
            {
                confirmButton.transform.localPosition = new Vector3(-130, confirmButton.transform.localPosition.y, -1);
                cancelButton.gameObject.SetActive(true);
            }
            else
            {
                confirmButton.transform.localPosition = new Vector3(0, confirmButton.transform.localPosition.y, -1);
            }
        }
    }

    public delegate void ConfiramtionHandler(LoadingSceneConfirmationDialog dialog);
    public delegate void CancelHandler(LoadingSceneConfirmationDialog dialog);
    public delegate void CloseHandler(LoadingSceneConfirmationDialog dialog);
}
