/*
 * Shows one mail message with its sender, a text body and any attached silvers or item, and offers
 * reply, delete, take-attachment, inspect and pin actions. Set clears the panel, stores the mail
 * and redraws. Each update swaps in the mailbox's current copy of the mail by Id, so later changes
 * to that copy show without calling Set again. Hiding runs Reset, which clears the mail, and the
 * next update with no mail hides the panel.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;

public class ReadMailPanel : DirePanelBase
{
    public UnityEngine.UI.ScrollRect BodyScroll;
    public GameObject AttachedSilversContainer;
    public GameObject AttachedItemContainer;
    public GameObject AttachedItemMasterworkLabel;
    public GameObject AttachedItemBoundToAccountIcon;
    public GameObject AttachedItemPinnedGraphic;
    public GameObject AttachedItemBrokenIcon;
    public GameObject AttachmentContainer;
    public TMPro.TextMeshProUGUI AttachedSilversText;
    public TMPro.TextMeshProUGUI AttachedItemNameText;
    public TMPro.TextMeshProUGUI AttachedItemSubtitleText;
    public TMPro.TextMeshProUGUI AttachedItemLevelText;
    public TMPro.TextMeshProUGUI AttachedItemRarityText;
    public TMPro.TextMeshProUGUI SenderNameText;
    public TMPro.TextMeshProUGUI BodyText;
    public UnityEngine.UI.Image AttachedItemIcon;
    private MailItem _mail;

    public void Set(MailItem mail)
    {
        Reset();
        _mail = mail;
        OnPanelUpdate();
    }

    private void Reset()
    {
        BodyScroll.verticalNormalizedPosition = 1f;

        Disable(AttachmentContainer);
        Disable(AttachedSilversContainer);
        Disable(AttachedItemContainer);
        Disable(AttachedItemBoundToAccountIcon);
        Disable(AttachedItemPinnedGraphic);
        Disable(AttachedItemBrokenIcon);
        AttachedSilversText.text = string.Empty;
        AttachedItemNameText.text = string.Empty;
        AttachedItemSubtitleText.text = string.Empty;
        AttachedItemLevelText.text = string.Empty;
        AttachedItemRarityText.text = string.Empty;
        SenderNameText.text = string.Empty;
        BodyText.text = string.Empty;
        AttachedItemIcon.sprite = null;

        _mail = null;
    }

    protected override void OnPanelAwake()
    {
        Reset();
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
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var me = ClientManager.MyPlayer;
        if (_mail == null || me == null)
        {
            Hide();
            return;
        }

        // If the mailbox no longer holds this Id, the last copy is kept and still drawn.
        var refresh = me.ClientMailbox.Get(_mail.Id);
        if (refresh != null)
        {
            _mail = refresh;
        }
                
        SenderNameText.text = _mail.Sender == null ? "- No Sender -" : _mail.Sender.Name;

        BodyText.text = BuildContents(_mail);

        if (_mail.HasAttachment)
        {
            // Silvers and item are checked separately, so a mail can show either one, both, or an
            // empty attachment area when HasAttachment is set with neither.
            Enable(AttachmentContainer, false);
                    
            if (_mail.Silvers > 0)
            {
                Enable(AttachedSilversContainer, false);
                AttachedSilversText.text = _mail.Silvers.ToString("#,0") + " Silvers";
            }
            else
            {
                Disable(AttachedSilversContainer);
            }

            var attachedItem = _mail.AttachedItem;
            if (attachedItem != null)
            {
                SetEnabled(AttachedItemMasterworkLabel, attachedItem.IsMasterwork);
                SetEnabled(AttachedItemBoundToAccountIcon, attachedItem.NoDrop || attachedItem.BasicItem);
                // Pinned means PinnedOrder above zero and broken means durability at or below
                // zero; OnClick_PinItem uses the same pinned test.
                SetEnabled(AttachedItemPinnedGraphic, attachedItem.PinnedOrder > 0);
                SetEnabled(AttachedItemBrokenIcon, attachedItem.Durability <= 0);
                Enable(AttachedItemContainer, false);
                
                var itemColor = UiManager.GetColor(attachedItem);
                AttachedItemNameText.text = attachedItem.Name;
                AttachedItemNameText.color = itemColor;

                AttachedItemSubtitleText.text = attachedItem.GetCategoryDescription();
                AttachedItemLevelText.text = "Level " + attachedItem.Level;
                // The rarity line pairs the rarity's item name with the enum name in brackets, the
                // same form BuildContents writes.
                AttachedItemRarityText.text = attachedItem.Rarity.GetItemName() + " (" + attachedItem.Rarity + ")";
                AttachedItemRarityText.color = itemColor;

                AttachedItemIcon.sprite = DireSpriteManager.Get(attachedItem);
                AttachedItemIcon.color = itemColor;
            }
            else
            {
                Disable(AttachedItemContainer);
            }
        }
        else
        {
            Disable(AttachmentContainer);
        }
    }

    public void OnClick_Sender()
    {
        UiManager.Inspect(_mail.Sender);
    }

    public void OnClick_Reply()
    {
        if (_mail.Sender != null)
        {
            var panel = PanelManager.ShowPanel<CreateMailPanel>();
            panel.Set(_mail.Sender);
            // The prefix is added only once: Hello becomes "Re: Hello", while "Re: Hello" stays as
            // it is. The check is case-sensitive, so "re: Hello" becomes "Re: re: Hello".
            if (_mail.Subject.StartsWith("Re: "))
            {
                panel.SubjectText = _mail.Subject;
            }
            else
            {
                panel.SubjectText = "Re: " + _mail.Subject;
            }
        }
        else
        {
            // Mail with no sender, drawn as "- No Sender -", cannot be replied to.
            PopupManager.Show("Reply Failed", "Mail was not sent by anyone to reply to!");
        }
    }

    public void OnClick_Delete()
    {
        ClientManager.Client.DoMailDelete(_mail);
        // The panel closes right after DoMailDelete returns.
        Hide();
    }

    public void OnClick_TakeAttached()
    {
        ClientManager.Client.DoMailTakeAttachment(_mail);
    }

    public void OnClick_InspectItem()
    {
        UiManager.Inspect(_mail.AttachedItem);
    }

    public void OnClick_PinItem()
    {
        var item = _mail.AttachedItem;
        if (item == null)
        {
            return;
        }

        // A PinnedOrder of zero or below means unpinned, so the click pins; otherwise it unpins.
        if (item.PinnedOrder <= 0)
        {
            ClientManager.Client.PinItem(item);
        }
        else
        {
            ClientManager.Client.UnPinItem(item);
        }
    }

    private static String BuildContents(MailItem mail)
    {
        // This relies on OnPanelUpdate, its only caller, having already returned when MyPlayer is
        // null.
        var me = ClientManager.MyPlayer;
        // The From line is left out for mail with no sender. For example, sender A to player B
        // gives the lines From: A, To: B, the long send time and Subject:, then a blank line, then
        // the body.
        var body = (mail.Sender == null ? String.Empty : "From: " + mail.Sender.Name + "\n") +
                                                          "To: " + me.Name + "\n" +
                                                          TimeHelper.GetLongDisplayTime(mail.SendTimeUtc) + "\n" +
                                                          "Subject: " + mail.Subject + "\n\n" +
                                                          mail.BodyTemp;
        if (mail.HasAttachment)
        {
            body += "\n\nAttached:";

            if (mail.Silvers > 0)
            {
                // 1500 silvers are written as "1,500 Silvers" under a comma-grouping culture.
                body += "\n" + mail.Silvers.ToString("#,0") + " Silvers\n";
            }

            var item = mail.AttachedItem;
            if (item != null)
            {
                // Durability is written as a percent, so a value of 75 reads "75% Item
                // Durability".
                body += "\n[" + item.Name + "]\n" +
                        "Level " + item.Level + " " + item.Rarity.GetItemName() + " (" + item.Rarity + ")\n" +
                        item.GetCategoryDescription() + "\n" +
                        item.Durability + "% Item Durability";
            }
        }

        return body;
    }
}
