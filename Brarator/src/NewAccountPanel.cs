/*
 * Collects a new account's name, two password entries and an email, and sends them through
 * ClientManager on submit. Showing the panel may bring up the EULA, and the account name is
 * filtered every frame.
 */
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;

public class NewAccountPanel : DirePanelBase
{
    public SbTextInput SbAccountName;
    public SbTextInput SbPassword1;
    public SbTextInput SbPassword2;
    public SbTextInput SbEmail;

    internal override void OnTabPressed(SbTextInput activeInput)
    {
        // Tab walks through name, first password, second password and email, then wraps back to
        // the name.
        if (activeInput == SbAccountName)
        {
            SbPassword1.ActivateInput();
        }
        else if (activeInput == SbPassword1)
        {
            SbPassword2.ActivateInput();
        }
        else if (activeInput == SbPassword2)
        {
            SbEmail.ActivateInput();
        }
        else
        {
            SbAccountName.ActivateInput();
        }
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelHide()
    {
    }

    protected override void OnPanelShow()
    {
        UiManager.TryShowEula();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelUpdate()
    {
        var oldName = SbAccountName.Text;
        // Uses StripToAlphaNumeric, whereas the login screen uses StripToAlphaNumericSpecial. The
        // filtered text is written back only when it changed.
        var newName = RegexHelper.StripToAlphaNumeric(oldName, false);

        if (string.Equals(oldName, newName) == false)
        {
            SbAccountName.Text = newName;
        }
    }


    /*
     * CALLBACKS
     */

    public void OnClick_Submit()
    {
        // The next disconnect message is suppressed before the request goes out.
        ClientManager.SuppressNextDisconnectMessage();
        var manager = SbManager<ClientManager>.Instance;
        manager.NewAccount(SbAccountName.Text, SbPassword1.Text, SbPassword2.Text, SbEmail.Text);
    }
}
