/*
 * Builds an outgoing mail in one of three modes: to one player, to a guild, or to all players. The
 * mode depends on which Set call ran last, because each one starts with Reset. OnPanelUpdate
 * redraws the title, target controls, silvers and item from the private fields, and hides the
 * panel when no mode is set or the local player is not loaded. Clicks change those fields, mostly
 * through callbacks from other panels. Submit sends player mail straight away, but guild and
 * everyone mail first ask for an expiry in days and are sent from that callback.
 */
using Brarator;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class CreateMailPanel : DirePanelBase
{
    // ------------------------------------------------------------------------
    // Inspector Properties:
    // ------------------------------------------------------------------------
    public TextMeshProUGUI AttachedItemNameText;
    public TextMeshProUGUI AttachedItemSubtitleText;
    public TextMeshProUGUI AttachedItemLevelText;
    public TextMeshProUGUI AttachedItemRarityText;
    public Image AttachedItemButtonForeground;
    public GameObject AttachAnItemLabel;

    public GameObject TargetPlayerControls;
    public GameObject TargetGuildControls;

    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI SilversButtonText;
    public TextMeshProUGUI MinGuildRankText;
    public Image SilversButtonForeground;
    public TextMeshProUGUI BodyCharacterCountText;
    public SbTextInput SbInputSubject;
    public SbTextInput SbInputBody;

    // ------------------------------------------------------------------------
    // Member Fields:
    // ------------------------------------------------------------------------
    private PitPlayer _targetPlayer; // Set for sending mail to a player.
    private PitGuild _targetGuild;   // Set for sending mail to a guild.
    /// <summary>
    /// Zero means no silvers are attached. OnClick_Silvers switches between asking for an amount
    /// and clearing it.
    /// </summary>
    private int _silvers;
    /// <summary>
    /// Null means no item is attached. An item is only stored after CanAttachItemToMail accepts it.
    /// </summary>
    private PitItem _item;
    /// <summary>
    /// Sets the lowest guild rank that receives guild mail. OnPanelUpdate forces it to Leader
    /// whenever the target guild is not the sender's own.
    /// </summary>
    private GuildRankType _minGuildRank;
    /// <summary>
    /// Takes priority over both targets in OnPanelUpdate and in the submit paths.
    /// </summary>
    private bool _mailEveryone;

    // ------------------------------------------------------------------------
    // Member Properties:
    // ------------------------------------------------------------------------
    public string SubjectText
    {
        // Reads and writes the subject input directly, so Reset clearing it also empties the field
        // on screen.
        get { return SbInputSubject.Text; }
        set { SbInputSubject.Text = value; }
    }

    public string BodyText
    {
        get { return SbInputBody.Text; }
        set { SbInputBody.Text = value; }
    }

    // ------------------------------------------------------------------------
    // < SbTabWatcher >
    // ------------------------------------------------------------------------
    internal override void OnTabPressed(SbTextInput activeInput)
    {
        // This is controlled by input fields on this panel. We swap between them:
        if (activeInput == SbInputSubject)
        {
            // With only two inputs, Tab from the subject moves to the body, and Tab from anywhere
            // else moves back to the subject.
            SbInputBody.ActivateInput();
        }
        else
        {
            SbInputSubject.ActivateInput();
        }
    }

    // ------------------------------------------------------------------------
    // < Panel Management >
    // ------------------------------------------------------------------------

    public void Set(PitPlayer receiver)
    {
        // Reset clears the other targets and the everyone flag first, so only one mode is ever
        // active.
        Reset();
        _targetPlayer = receiver;
        OnPanelUpdate();
    }

    public void Set(PitGuild guild)
    {
        Reset();
        _targetGuild = guild;
        OnPanelUpdate();
    }

    public void SetMailEveryone()
    {
        Reset();
        _mailEveryone = true;
        OnPanelUpdate();
    }

    private void Reset()
    {
        // Clears all displayed text, attachments and targets. Left this way, the next
        // OnPanelUpdate hides the panel until a Set call picks a mode.
        AttachedItemNameText.text = string.Empty;
        AttachedItemSubtitleText.text = string.Empty;
        AttachedItemLevelText.text = string.Empty;
        AttachedItemRarityText.text = string.Empty;
        BodyCharacterCountText.text = string.Empty;
        TitleText.text = string.Empty;
        SilversButtonText.text = string.Empty;
        SubjectText = string.Empty;
        BodyText = string.Empty;
        MinGuildRankText.text = string.Empty;
        TargetPlayerControls.Disable();
        TargetGuildControls.Disable();
        AttachAnItemLabel.Disable();
        _item = null;
        _targetPlayer = null;
        _targetGuild = null;
        _silvers = 0;
        // NULL is the widest guild audience and includes recruits.
        _minGuildRank = GuildRankType.NULL;
        // Defaults to the narrowest mode state. SetMailEveryone turns it on after Reset has run.
        _mailEveryone = false;
    }

    // ------------------------------------------------------------------------
    // < DirePanelBase >
    // ------------------------------------------------------------------------

    protected override void OnPanelAwake()
    {
        Reset();
        // The input fields themselves enforce the shared subject and body length limits.
        SbInputSubject.Input.characterLimit = PitConstants.MAIL_MAX_SUBJECT_LENGTH;
        SbInputBody.Input.characterLimit = PitConstants.MAIL_MAX_BODY_LENGTH;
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
        // Hiding drops any unsent draft, attachments and target.
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        // Checks the local sender, not the recipient. Without a loaded sender nothing can be sent,
        // so the panel hides.
        PitPlayer myPlayer = ClientManager.MyPlayer;
        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            Hide();
            return;
        }

        // Refresh:
        BodyCharacterCountText.text = BodyText.Length + "/" + 500;

        // Everyone mail is checked first, then guild, then player. If none is set, the panel
        // hides.
        if (_mailEveryone)
        {
            TitleText.text = "!! Send Mail To All Players !!";
            TargetGuildControls.Disable();
            TargetPlayerControls.Disable();
        }
        // Guild mail target:
        else if (_targetGuild != null)
        {
            // Outsiders can only send mail to guild leaders:
            if (!ReferenceEquals(_targetGuild, myPlayer.Guild))
            {
                // The guilds are compared by object identity. Because this runs on every update,
                // an outside guild stays limited to leaders even if the rank was changed
                // elsewhere.
                _minGuildRank = GuildRankType.Leader;
            }

            TargetGuildControls.Enable();
            TargetPlayerControls.Disable();
            TitleText.text = "Guild Mail To: <" + _targetGuild.Name + ">";
            // Shows the current rank limit, for example "To: Guild Leaders" for an outside guild.
            MinGuildRankText.text = "To: " + GetRankLimitDescription(_minGuildRank);
        }
        // Player mail target:
        else if (_targetPlayer != null)
        {
            TargetGuildControls.Disable();
            TargetPlayerControls.Enable();

            TitleText.text = "Send Mail To: " + _targetPlayer.Name;

            // Silvers:
            if (_silvers <= 0)
            {
                // With no silvers, the button is drawn in its off state with the prompt text.
                UiManager.SetUiToggleButton(
                    SilversButtonForeground, SilversButtonText, false, false);
                SilversButtonText.text = "Attach Silvers";
            }
            else
            {
                UiManager.SetUiToggleButton(
                    SilversButtonForeground, null, true, false);
                // No text object is passed to the toggle helper here, and the label is given the
                // money colour directly.
                SilversButtonText.color = UiManager.Instance.UiButtonTextMoney;
                // For example, 1500 silvers shows as "Sending" with "1,500 Silvers" on the next
                // line.
                SilversButtonText.text = "Sending\n" + _silvers.ToString("#,0") + " Silvers";
            }

            // Item:
            if (_item == null)
            {
                AttachAnItemLabel.Enable(false);
                AttachedItemButtonForeground.color =
                    UiManager.Instance.UiForegroundTogglesOff;
                AttachedItemNameText.text = string.Empty;
                AttachedItemSubtitleText.text = string.Empty;
                AttachedItemLevelText.text = string.Empty;
                AttachedItemRarityText.text = string.Empty;
            }
            else
            {
                AttachAnItemLabel.Disable();
                AttachedItemButtonForeground.color = Color.white;
                // The name and rarity labels share one rarity colour.
                Color32 rarityColor = UiManager.GetColor(_item);
                AttachedItemNameText.text = _item.Name;
                AttachedItemNameText.color = rarityColor;
                AttachedItemSubtitleText.text = _item.GetCategoryDescription();
                AttachedItemLevelText.text = "Level " + _item.Level;
                AttachedItemRarityText.text =
                    _item.Rarity.GetItemName() + " (" + _item.Rarity + ")";
                AttachedItemRarityText.color = rarityColor;
            }
        }
        else
        {
            // Reached when no mode is set, for example right after Reset.
            Hide();
        }
    }

    // ------------------------------------------------------------------------
    // < OnClick Methods >
    // ------------------------------------------------------------------------
    public void OnClick_Silvers()
    {
        // Each click toggles. With no silvers it opens number entry, capped at 999,999,999, and
        // the callback stores whatever value comes back. With silvers already set, the click
        // clears them to zero.
        if (_silvers <= 0)
        {
            NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
            panel.Set("Silvers to Send", value =>
            {
                _silvers = value;
            }, 999999999);
        }
        else
        {
            _silvers = 0;
        }
    }

    public void OnClick_Item()
    {
        if (_item == null)
        {
            // The item list opens with the local player's items, and OnSelectItemCallback decides
            // whether the chosen item is accepted.
            ItemListPanel panel = PanelManager.ShowPanel<ItemListPanel>();

            panel.SetMyItems(
                null,
                OnSelectItemCallback);
        }
        else
        {
            // Clicking again while an item is attached removes it.
            _item = null;
        }
    }

    private void OnSelectItemCallback(PitItem item, ItemListPanel panel)
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        string reason;
        // CanAttachItemToMail decides whether the item may go to this recipient and fills in a
        // reason when it may not.
        if (myPlayer.CanAttachItemToMail(_targetPlayer, item, out reason))
        {
            string msg = "Sending item to " + _targetPlayer.Name + ":\n" +
                "[" + item.Name + "]\n" +
                "Level " + item.Level + " " + item.Rarity.GetItemName() +
                " (" + item.Rarity + ")\n" + item.GetCategoryDescription();
            // Confirms the attachment with a summary of the item's name, level, rarity and
            // category.
            PopupManager.Show("Item Attached", msg);
            _item = item;
            // The list only closes on success. After a refusal it stays open so another item can
            // be picked.
            panel.Hide();
        }
        else
        {
            PopupManager.Show("Attach Item Failed", reason);
        }
    }

    public void OnClick_MinGuildRank()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;

        // Target for own guild:
        if (ReferenceEquals(myPlayer.Guild, _targetGuild))
        {
            // Only the sender's own guild can choose a limit. The options run from widest to
            // narrowest, and each carries its rank as State for the callback.
            ISelectTextOption[] options = new ISelectTextOption[]
            {
                new SelectTextOption(
                    GetRankLimitDescription(GuildRankType.NULL),
                    "Include Recruits",
                    GuildRankType.NULL,
                    false),
                new SelectTextOption(
                    GetRankLimitDescription(GuildRankType.Member),
                    "Not Recruits",
                    GuildRankType.Member,
                    false),
                new SelectTextOption(
                    GetRankLimitDescription(GuildRankType.Officer),
                    "Not Regular Members",
                    GuildRankType.Officer,
                    false),
                new SelectTextOption(
                    GetRankLimitDescription(GuildRankType.Leader),
                    "Only Guild Leadership",
                    GuildRankType.Leader,
                    false),
            };

            SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();

            panel.Set("Select Guild Members", options, o =>
            {
                // Casts the chosen option's State back to the rank stored when the options were
                // built.
                _minGuildRank = (GuildRankType)o.State;
            }, null);
        }
        // Restrict outsider guild emails to leadership:
        else
        {
            // For any other guild, the click just resets the limit to leaders, the only audience
            // outsiders may reach.
            _minGuildRank = GuildRankType.Leader;
        }
    }

    public void OnClick_Submit()
    {
        // Mail everyone or a guild (requires a "how many days to expire" second-step):
        if (_mailEveryone || _targetGuild != null)
        {
            // Guild and everyone mail need an expiry before sending, so submitting only opens the
            // day picker. The actual send happens in OnSelectExpireDaysCallback.
            SelectNumberPanel panel = PanelManager.ShowPanel<SelectNumberPanel>();
            panel.Set("Expire Mail in Days", OnSelectExpireDaysCallback, null);
            PopupManager.Show("Expire in Days",
                "How many days until this mail expires?");
        }
        // Mail to a player:
        else if (
            _targetPlayer != null &&
            ClientManager.Client.DoMailSend(
                _targetPlayer, SubjectText, BodyText, _silvers, _item))
        {
            // The panel closes only when DoMailSend returns true. Otherwise the draft stays open.
            Hide();
        }
    }

    private void OnSelectExpireDaysCallback(int expireInDays, object state)
    {
        // Checks the mode again with the same priority as submit, everyone mail before guild mail.
        if (_mailEveryone)
        {
            if (ClientManager.Client.DoMailSendEveryone(
                SubjectText, BodyText, expireInDays))
            {
                // Closes only after a successful send.
                Hide();
            }
        }
        else if (_targetGuild != null)
        {
            if (ClientManager.Client.DoMailSendGuild(
                _targetGuild, SubjectText, BodyText, _minGuildRank, expireInDays))
            {
                // Sends with the stored minimum rank, which is forced to Leader when the guild is
                // not the sender's own.
                Hide();
            }
        }
    }

    // ------------------------------------------------------------------------
    // < Helpers >
    // ------------------------------------------------------------------------
    private static string GetRankLimitDescription(GuildRankType rank)
    {
        // NULL and any rank without its own case fall through to "All Guild Members".
        switch (rank)
        {
            case GuildRankType.Member: return "All Full Members";
            case GuildRankType.Officer: return "Guild Officers";
            case GuildRankType.Leader: return "Guild Leaders";
            default: return "All Guild Members";
        }
    }
} // End Class
