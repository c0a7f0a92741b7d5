/*
 * Runs a pop-up login dialog whose pages are switched by index. OnDialogCreated places the account
 * and login panels, then subscribes handlers that move between pages: forgot-password opens page
 * 2, its back button opens page 1, and back-home opens page 0. Submitting the login panel reads
 * its email and password fields and asks ApplicationProxy to sign up or log in, depending on the
 * event body. The forgot-password flow checks the address, posts it encrypted to the server and
 * reports the outcome through the shared confirmation notification. Choosing guest just closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using WooCode.Security;

public class PrivetorPopLoginMediator : DialogMediator<PrivetorPopLoginDialog>
{
    public const string NAME = "privetorPopLoginPanelMediator";
    private BuffInfoProxy buffInfoProxy;
    private ApplicationProxy applicationProxy;

    public PrivetorPopLoginMediator()
        : base(NAME, "privetor_pop_login_panel")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // Cached for the login handler, which reads it when the player submits.
        applicationProxy = (ApplicationProxy)Facade.RetrieveProxy(ApplicationProxy.NAME);
        // Both panel groups are moved to the same local offset.
        this.DialogContentComponent.PrivetorAccountPanel.group.transform.localPosition = new UnityEngine.Vector3(20, -50, 0);
        this.DialogContentComponent.PrivetorLoginPanel.group.transform.localPosition = new Vector3(20, -50, 0);

        this.DialogContentComponent.PrivetorAccountPanel.OnCreateHandler += HandleDialogContentComponentPrivetorAccountPanelOnCreateHandler;
        this.DialogContentComponent.PrivetorAccountPanel.OnLoginHandler += HandleDialogContentComponentPrivetorAccountPanelOnLoginHandler;
        this.DialogContentComponent.PrivetorAccountPanel.OnGuestHandler += HandleDialogContentComponentPrivetorAccountPanelOnGuestHandler;
        this.DialogContentComponent.PrivetorLoginPanel.OnBackHomeHandler += HandleDialogContentComponentPrivetorLoginPanelOnBackHomeHandler;
        this.DialogContentComponent.PrivetorLoginPanel.OnLoginHandler += HandleDialogContentComponentPrivetorLoginPanelOnLoginHandler;
        this.DialogContentComponent.PrivetorLoginPanel.OnForgotPwdHandler += HandleDialogContentComponentPrivetorForgotPwdHandler;
        // The forgot-password callbacks are assigned with = rather than +=, so they replace any
        // callback already set.
        this.DialogContentComponent.PrivetorForgotPwdPanel.onSendMailForGot = HandleDialogContentComponentPrivetorForgotPwdSender;
        // FindChild searches only direct children for "BackHome"; activating that button lets the
        // forgot-password page return to page 1.
        var btn = this.DialogContentComponent.PrivetorForgotPwdPanel.transform.FindChild("BackHome").gameObject;
        btn.SetActive(true);
        this.DialogContentComponent.PrivetorForgotPwdPanel.onBack = HandleDialogContentComponentPrivetorForgotPwdBack;
    }

    void HandleDialogContentComponentPrivetorForgotPwdBack()
    {
        this.DialogContentComponent.OpenPageAt(1);
    }

    void HandleDialogContentComponentPrivetorForgotPwdSender(string email)
    {
        // The empty check runs before the format check, so a blank field shows the empty-email
        // warning rather than the format warning.
        if (string.IsNullOrEmpty(email))
        {
            // 请输入邮箱账号.
            string warning = PrivetorUtilities.DI18n.T("dialogs.settings.warning-email-empty");
            ShowError(warning);
            return;
        }
        if (!PrivetorLoginPanel.IsEmail(email))
        {
            // 请输入邮箱账号.
            string warning = PrivetorUtilities.DI18n.T("dialogs.settings.warning-email-notright");
            ShowError(warning);
            return;
        }
        var data = new Dictionary<string, string>();
        // The address is sent under "email_address" after passing through XXTea.EncryptToString.
        data.Add("email_address", XXTea.EncryptToString(email));
        // The success callback reuses ShowError to show the sent message; null and true are passed
        // as the remaining Post arguments.
        DServerConnection.instance.Post<BaseVO>("users/forget_password", data,
               new Action<BaseVO>(vo =>
                {
                    // 密码已经发送到您的邮箱.
                    string warning = PrivetorUtilities.DI18n.T("dialogs.settings.send_password_email");
                    ShowError(warning);
                }), null, true);
    }

    void ShowError(string message)
    {
        // Shown with an empty title through the application-wide confirmation notification.
        ConfirmationVO confirmation = new ConfirmationVO(message, string.Empty);
        ApplicationFacade.Instance.SendNotification(MsgListUtil.CmdShowConfirmation, confirmation);
    }

    void HandleDialogContentComponentPrivetorForgotPwdHandler(System.Object sender, EventArgs e)
    {
        this.DialogContentComponent.OpenPageAt(2);
    }

    void HandleDialogContentComponentPrivetorLoginPanelOnBackHomeHandler(System.Object sender, EventArgs e)
    {
        this.DialogContentComponent.OpenPageAt(0);
    }

    void HandleDialogContentComponentPrivetorAccountPanelOnGuestHandler(System.Object sender, EventArgs e)
    {
        var dp = (DialogsProxy)Facade.RetrieveProxy(DialogsProxy.NAME);
        // A guest closes the current dialog without calling any login or signup.
        dp.CloseCurrentDialog();
    }

    /// <summary>
    /// List all notifications this Mediator is interested in.
    /// <P>
    /// Automatically called by the framework when the mediator
    /// is registered with the view.</P>
    /// </summary>
    /// <returns>
    /// an IList of notification names</returns>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();

        return notifications;
    }

    /// <summary>
    /// Handles all notifications this Mediator is interested in.
    /// <P>
    /// Called by the framework when a notification is sent that this mediator expressed an interest in when registered (see ListNotificationInterests).</P>
    /// </summary>
    /// <param name="notification">the INotification to handle</param>
    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {

        }
    }

    void HandleDialogContentComponentPrivetorLoginPanelOnLoginHandler(System.Object sender, EventArgs e)
    {
        var evt = e as ListItem.ItemEventArgs;
        var email = this.DialogContentComponent.PrivetorLoginPanel.txtEmail.text;
        var password = this.DialogContentComponent.PrivetorLoginPanel.txtPwd.text;
        // The event body is converted to an int: 1 signs up, 0 logs in, and any other value does
        // nothing.
        switch (Convert.ToInt32(evt.body))
        {
            case 1:
                applicationProxy.SignupPrivetor(email, password);
                break;
            case 0:
                applicationProxy.LoginPrivetor(email, password);
                break;
        }
    }

    void HandleDialogContentComponentPrivetorAccountPanelOnLoginHandler(System.Object sender, EventArgs e)
    {
        // Opens the same account login page as the create handler below, passing 1 here and 0
        // there as OpenPage's second argument.
        this.DialogContentComponent.OpenPage(PrivetorPopLoginDialog.PageID.PRIVETOR_ACCOUNT_LOGIN_PANEL, 1);
    }

    void HandleDialogContentComponentPrivetorAccountPanelOnCreateHandler(System.Object sender, EventArgs e)
    {
        this.DialogContentComponent.OpenPage(PrivetorPopLoginDialog.PageID.PRIVETOR_ACCOUNT_LOGIN_PANEL, 0);
    }
}
