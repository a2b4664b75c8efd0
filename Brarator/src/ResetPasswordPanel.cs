/*
 * Collects an email address and asks the client manager to start a password reset for it. Tab
 * always puts focus back on the single email field, whichever input was active.
 */
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResetPasswordPanel : DirePanelBase
{
    public SbTextInput Email;

    internal override void OnTabPressed(SbTextInput activeInput)
    {
        Email.ActivateInput();
    }

    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide() { }

    protected override void OnPanelUpdate() { }

    #endregion

    #region Event Listeners

    public void OnClick_Submit()
    {
        // Suppression is set before the request is sent, so it is already in place for anything
        // that request leads to.
        ClientManager.SuppressNextDisconnectMessage();
        SbManager<ClientManager>.Instance.PasswordReset(Email.Text);
    }

    #endregion
}
