/*
 * Shows the local player's mailbox one page at a time. It asks the client for the current page on
 * every panel update and binds each mail to a pooled MailListButton. Paging forward is only
 * requested: OnClick_PageForward sets a flag, and the update advances only once the client returns
 * a non-empty next page. The empty-mailbox warning appears only after 4 seconds have passed since
 * mail was last drawn.
 */
using System.Collections.Generic;
using NUtility;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class MailListPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText = null;

    public ScrollRect ListScroll = null;
    public GameObject ButtonContainer = null;
    public GameObject EmptyQueryWarning = null;
    public GameObject MailEveryoneButton = null;

    public MailListButton ButtonPrefab;

    public TextMeshProUGUI PageText = null;

    private readonly List<MailListButton> _buttons = new List<MailListButton>();

    private MailItem[] _activeItems;
    /// <summary>
    /// Kept as a byte because that is the type GetMailboxPage takes.
    /// </summary>
    private byte _activePage;
    private float _showEmptyWarningTime;
    /// <summary>
    /// Stays set until the next page comes back non-empty or OnClick_PageBack clears it, so every
    /// update checks again.
    /// </summary>
    private bool _tryPageForward = false;
    
    private void Reset()
    {
        this.TitleText.text = string.Empty;
        this.PageText.text = string.Empty;

        this._activeItems = null;
        this._activePage = 0;
        this._tryPageForward = false;

        SbBehaviour.Disable(this.EmptyQueryWarning);
        SbBehaviour.Disable(this.MailEveryoneButton);
        this.ListScroll.verticalNormalizedPosition = 1.0f;
        
        
        this._buttons.ForEach(o => o.Disable());
    }
    

    protected override void OnPanelAwake()
    {
        this.Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        this.Reset();
    }

    protected override void OnPanelUpdate()
    {
        IPitClient client = ClientManager.Client;
        if (client == null || client.MyPlayer == null)
        {
            this.Hide();
            return;
        }

        // Moves forward only when the next page has mail, so paging never lands on an empty page
        // past the end.
        if (this._tryPageForward)
        {
            MailItem[] page = client.GetMailboxPage((byte) (this._activePage + 1));
            if (page != null && page.Length > 0)
            {
                this._tryPageForward = false;
                this._activePage++;
                this.ListScroll.verticalNormalizedPosition = 1.0f;
            }
        }

        this._activeItems = client.GetMailboxPage(this._activePage);
        PitPlayer player = client.MyPlayer;

        SbBehaviour.SetEnabled(this.MailEveryoneButton, player.StaffMember);


        this.TitleText.text = "My Mailbox (" + player.ClientMailbox.NewMailCount + " New)";
        this.PageText.text = "Page " + (this._activePage + 1);

        int drawCount = 0;
        if (this._activeItems != null)
        {
            // Grows the pool to fit the whole page at once, since the page size comes from the
            // client.
            while (this._buttons.Count < this._activeItems.Length)
            {
                MailListButton prefab = Object.Instantiate(ButtonPrefab);
                prefab.transform.SetParent(this.ButtonContainer.transform, false);
                this._buttons.Add(prefab);
            }

            foreach (MailItem mail in this._activeItems)
            {
                MailListButton button = this._buttons[drawCount];
                button.Set(mail);
                drawCount++;
            }

            if (drawCount > 0)
            {
                // Every update that draws mail pushes the empty warning 4 seconds further out.
                this._showEmptyWarningTime = Time.time + 4.0f;
            }
        }

        // The warning needs both no mail in this update and the 4-second delay to have run out.
        // The deadline is not cleared by Reset.
        SbBehaviour.SetEnabled(EmptyQueryWarning, Time.time >= this._showEmptyWarningTime && !(drawCount > 0));

        for (; drawCount < this._buttons.Count; drawCount++)
        {
            this._buttons[drawCount].Disable();
        }
    }


    public void OnClick_PageBack()
    {
        // Also cancels any pending forward request.
        this._tryPageForward = false;
        if (this._activePage <= 0)
        {
            return;
        }

        this._activePage--;
        this.ListScroll.verticalNormalizedPosition = 1.0f;
    }

    public void OnClick_PageForward()
    {
        this._tryPageForward = true;
    }

    public void OnClick_MailEveryone()
    {
        CreateMailPanel panel = PanelManager.ShowPanel<CreateMailPanel>();
        panel.SetMailEveryone();
    }

    public void OnClick_MailMyself()
    {
        CreateMailPanel panel = PanelManager.ShowPanel<CreateMailPanel>();
        panel.Set(ClientManager.MyPlayer);
    }
}
