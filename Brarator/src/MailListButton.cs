/*
 * Shows one mail entry and turns its buttons into client calls that read the mail, delete it or
 * take its attachment. Set fills every field from the MailItem and keeps it. OnDisable forgets it,
 * so the click handlers act on the mail most recently set while the button is active.
 */
using System;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class MailListButton : SbBehaviour
{
    public TextMeshProUGUI SenderNameText = null;
    public TextMeshProUGUI SubjectText = null;
    public TextMeshProUGUI TimeText = null;
    public TextMeshProUGUI ExpiresText = null;
    public TextMeshProUGUI SilversText = null;
    public GameObject TakeAttachmentButton = null;
    public Image ButtonForeground = null;

    private MailItem _mail;
    
    private void Awake()
    {
        this.SenderNameText.text = string.Empty;
        this.SubjectText.text = string.Empty;
        this.TimeText.text = string.Empty;
        this.ExpiresText.text = string.Empty;
        this.SilversText.text = string.Empty;
        SbBehaviour.Disable(this.TakeAttachmentButton);
    }

    private void OnDisable()
    {
        this._mail = null;
    }

    public void Set(MailItem mail)
    {
        this.Enable();
        this._mail = mail;

        // Mail with no sender is shown as coming from the server.
        this.SenderNameText.text = "From: " + (mail.Sender == null ? "SERVER" : mail.Sender.Name);
        this.SubjectText.text = mail.Subject;
        this.TimeText.text = NUtility.Shared.TimeHelper.GetLongDisplayTime(mail.SendTimeUtc);

        // Expiry is shown in the largest fitting unit: up to 60 minutes in minutes, up to 1440
        // minutes in hours, otherwise in days. Example: 5400 seconds is 90 minutes, which shows as
        // "1.5 Hours".
        double expireMinutes = mail.GetExpireTimeSeconds(DateTime.UtcNow) / 60d;
        if (expireMinutes <= 60d)
        {
            this.ExpiresText.text = expireMinutes.ToString("0.0") + " Mins";
        }
        else if (expireMinutes <= 1440d)
        {
            this.ExpiresText.text = (expireMinutes / 60d).ToString("0.0") + " Hours";
        }
        else
        {
            this.ExpiresText.text = (expireMinutes / 1440d).ToString("0.0") + " Days";
        }

        // Silvers use thousands separators, so 12500 shows as "12,500".
        if (mail.Silvers > 0 && mail.AttachedItem != null)
        {
            this.SilversText.text = "ITEM and " + mail.Silvers.ToString("#,0") + " Silvers";
        }
        else if (mail.Silvers > 0)
        {
            this.SilversText.text = mail.Silvers.ToString("#,0") + " Silvers";
        }
        else if (mail.AttachedItem != null)
        {
            this.SilversText.text = "ITEM";
        }
        else
        {
            this.SilversText.text = string.Empty;
        }

        // The take-attachment button follows HasAttachment rather than the silver and item checks
        // above. New mail is tinted with the UI's "on" toggle colour.
        SbBehaviour.SetEnabled(this.TakeAttachmentButton, mail.HasAttachment);
        this.ButtonForeground.color = mail.IsNew
            ? SbManager<UiManager>.Instance.UiForegroundTogglesOn
            : SbManager<UiManager>.Instance.UiForegroundTogglesOff;
    }


    public void OnClick_Read()
    {
        IPitClient client = ClientManager.Client;
        client.DoMailRead(this._mail);
    }

    public void OnClick_Delete()
    {
        IPitClient client = ClientManager.Client;
        client.DoMailDelete(this._mail);
    }

    public void OnClick_TakeAttachment()
    {
        IPitClient client = ClientManager.Client;
        client.DoMailTakeAttachment(this._mail);
    }
}
