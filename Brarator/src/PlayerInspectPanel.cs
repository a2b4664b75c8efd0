/*
 * Shows one player's profile: name, title, guild, online and battle status, portrait and, for
 * staff viewers, a line about the player's account. Set stores the player and redraws at once.
 * OnPanelUpdate hides the panel while either the viewer or the target isn't loaded. Otherwise it
 * refreshes the text and picks which buttons appear by comparing the viewer with the target and
 * checking the viewer's rank and super-user flag. The click handlers pass actions about the stored
 * player to the client or open other panels for it.
 */
#region

using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class PlayerInspectPanel : DirePanelBase
{
    public TextMeshProUGUI PlayerName;
    public TextMeshProUGUI GuildTitle;
    public TextMeshProUGUI GuildSubtitle;
    public TextMeshProUGUI Subtitle;
    public TextMeshProUGUI SuperStatusText;
    public TextMeshProUGUI OnlineStatusText;
    public GuildBannerGraphic BannerGraphic;
    public GameObject GuildButton;
    public GameObject WatchBattleButton;
    public GameObject GuildKickButton;
    public GameObject GuildPromoteButton;
    public GameObject GuildDemoteButton;
    public GameObject GuildInviteButton;
    public GameObject SuperUserButton;
    public GameObject WatchButton;
    public GameObject IgnoreButton;
    public GameObject MySquadsButton;
    public GameObject BuySilversButton;
    public GameObject QuestsButton;
    public GameObject PvPIcon;
    public GameObject PinnedGraphic;

    public TextMeshProUGUI IgnoreToggleText;
    public Image IgnoreToggleForeground;
    public TextMeshProUGUI WatchToggleText;
    public Image WatchToggleForeground;
    public GameObject SuperUserStatus;
    public Image GuildRankIcon;

    public Image Portrait;

    /// <summary>
    /// Only Set assigns this field. While it is null, OnPanelUpdate hides the panel.
    /// </summary>
    private PitPlayer _player;

    public void Set(PitPlayer player)
    {
        _player = player;
        OnPanelUpdate();
    }

    /// <summary>
    /// The panel starts with blank text and its optional buttons hidden, so nothing shows before
    /// the first Set.
    /// </summary>
    protected override void OnPanelAwake()
    {
        PlayerName.text = string.Empty;
        GuildTitle.text = string.Empty;
        GuildSubtitle.text = string.Empty;
        Subtitle.text = string.Empty;
        SuperStatusText.text = string.Empty;
        OnlineStatusText.text = string.Empty;

        SbBehaviour.Disable(GuildButton);
        SbBehaviour.Disable(WatchBattleButton);
        SbBehaviour.Disable(GuildKickButton);
        SbBehaviour.Disable(GuildPromoteButton);
        SbBehaviour.Disable(GuildDemoteButton);
        SbBehaviour.Disable(GuildInviteButton);
        SbBehaviour.Disable(SuperUserButton);
        SbBehaviour.Disable(WatchButton);
        SbBehaviour.Disable(IgnoreButton);
        SbBehaviour.Disable(MySquadsButton);
        SbBehaviour.Disable(BuySilversButton);
        SbBehaviour.Disable(QuestsButton);
        SbBehaviour.Disable(PvPIcon);
        SbBehaviour.Disable(PinnedGraphic);
        SbBehaviour.Disable(BannerGraphic.gameObject);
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
    }

    protected override void OnPanelUpdate()
    {
        var myPlayer = ClientManager.MyPlayer;
        // This check comes before any field of either player is read. Hiding here stops the
        // refresh from working on a half-loaded player.
        if (myPlayer == null || !myPlayer.IsLoaded ||
            _player == null || !_player.IsLoaded)
        {
            Hide();
            return;
        }

        PlayerName.text = _player.Name;
        Subtitle.text = _player.MyTitle;

        RefreshGuildInfo();
        RefeshStatus(myPlayer);

        SbBehaviour.SetEnabled(SuperUserButton, myPlayer.SuperUser);
        SbBehaviour.SetEnabled(SuperUserStatus, _player.StaffMember);
        SbBehaviour.SetEnabled(PvPIcon, _player.PvP);
        SbBehaviour.SetEnabled(PinnedGraphic, _player.PinnedOrder > 0);

        // On your own profile the watch and ignore buttons go away and the squads and quests
        // buttons appear; buying silvers also depends on the client flag. On anyone else's profile
        // it is the other way round.
        if (myPlayer == _player)
        {
            SbBehaviour.Disable(WatchButton);
            SbBehaviour.Disable(IgnoreButton);
            SbBehaviour.Enable(MySquadsButton, false);
            SbBehaviour.Enable(QuestsButton, false);

            SbBehaviour.SetEnabled(BuySilversButton, ClientManager.ShowBuySilvers);
        }
        else
        {
            SbBehaviour.Enable(WatchButton, true);
            SbBehaviour.Enable(IgnoreButton, false);
            SbBehaviour.Disable(MySquadsButton);
            SbBehaviour.Disable(BuySilversButton);
            SbBehaviour.Disable(QuestsButton);
        }

        Portrait.sprite = DirePortraitManager.Get(_player);

        // Only staff viewers see this line. For a banned player with 1234567 silvers, 40 of 100
        // items and 5 of 10 fighters, it reads " BANNED - 1,234,567 Silvers - 40/100 Items - 5/10
        // Fighters - " in an English culture. The reward tier is added only when it is above NULL.
        if (myPlayer.StaffMember)
        {
            SbBehaviour.Enable(SuperStatusText.gameObject, false);

            // The builder comes from a pool, and the finally block returns it even if reading a
            // property throws.
            var sb = StringBuilderPool.Pop(256);

            try
            {
                var modStatus = _player.ModStatus;
                if (modStatus.Banned) sb.Append(" BANNED - ");

                if (modStatus.Echoed) sb.Append(" ECHOED - ");

                var money = _player.Money;
                var caps = _player.Caps;

                sb.Append(money.Value.ToString("#,0"));
                sb.Append(" Silvers - ");

                sb.Append(_player.Items.Count);
                sb.Append("/");
                sb.Append(caps.Items);
                sb.Append(" Items - ");

                sb.Append(_player.Fighters.Count);
                sb.Append("/");
                sb.Append(caps.Fighters);
                sb.Append(" Fighters - ");

                if (modStatus.RewardTier > DireRewardTier.NULL) sb.Append(modStatus.RewardTier);

                SuperStatusText.text = sb.ToString();
            }
            finally
            {
                sb.Recycle();
            }
        }
        else
        {
            SbBehaviour.Disable(SuperStatusText.gameObject);
        }

        // These run last so that, for the viewer's own profile, they settle the guild and social
        // buttons after the fields above.
        RefreshGuildButtons(myPlayer);
        RefreshSocialButtons(myPlayer);
    }

    private void RefreshSocialButtons(PitPlayer myPlayer)
    {
        var social = myPlayer.Social;

        UiManager.SetUiToggleButton(WatchToggleForeground, WatchToggleText, social.IsFriend(_player));
        UiManager.SetUiToggleButton(IgnoreToggleForeground, IgnoreToggleText, social.IsIgnored(_player), true);
    }

    private void RefreshGuildInfo()
    {
        // With no guild the button, banner and rank icon are hidden and the guild title and
        // subtitle are cleared.
        if (_player.Guild != null)
        {
            SbBehaviour.Enable(GuildButton, false);
            SbBehaviour.Enable(BannerGraphic.gameObject, false);

            BannerGraphic.Set(_player.Guild.Banner);

            GuildTitle.text = $"<{_player.Guild.Name}>";
            GuildTitle.color = UiManager.GetColor(_player.Guild);

            GuildSubtitle.text = $"{_player.GuildRank} of Guild";

            GuildRankIcon.sprite = DireSpriteManager.Get(_player.GuildRank);
            SbBehaviour.SetEnabled(GuildRankIcon.gameObject, true);
        }
        else
        {
            SbBehaviour.Disable(GuildButton);
            SbBehaviour.Disable(BannerGraphic.gameObject);
            SbBehaviour.Disable(GuildRankIcon.gameObject);

            GuildTitle.text = string.Empty;
            GuildSubtitle.text = string.Empty;
        }
    }

    private void RefeshStatus(PitPlayer myPlayer)
    {
        if (_player == myPlayer)
        {
            SbBehaviour.Disable(WatchBattleButton);

            OnlineStatusText.text = "Online";
        }
        else
        {
            var battleStatus = _player.BattleStatus;
            var battle = ClientManager.Battle;
            // The watch-battle button shows only when the target is in a battle the viewer isn't
            // already in, because there is no current battle or its id differs.
            if (battleStatus.InBattle && (battle == null || battle.Id != battleStatus.BattleId))
                SbBehaviour.Enable(WatchBattleButton, true);
            else
                SbBehaviour.Disable(WatchBattleButton);

            // AI players always show as online in green. An offline human shows BANNED if banned,
            // or else the last-online text, in the "off" toggle colour.
            if (!_player.IsAI && !_player.OnlineStatus.IsOnline)
            {
                if (_player.ModStatus.Banned)
                    OnlineStatusText.text = "BANNED";
                else
                    OnlineStatusText.text = "Offline (" + _player.Stats.LastOnlineDisplay + ")";

                OnlineStatusText.color = UiManager.Instance.UiForegroundTogglesOff;
            }
            else
            {
                OnlineStatusText.text = _player.IsAI ? "Online (AI)" : "Online";
                OnlineStatusText.color = UiManager.Instance.UiButtonForegroundGreen;
            }
        }
    }

    /// <summary>
    /// The guild buttons depend on whose profile it is and on the viewer's rank.
    /// </summary>
    private void RefreshGuildButtons(PitPlayer myPlayer)
    {
        // On your own profile, promote and demote need a guild and super-user rights, and kick and
        // invite never show.
        if (_player == myPlayer)
        {
            SbBehaviour.Disable(GuildKickButton);

            SbBehaviour.SetEnabled(GuildPromoteButton, _player.Guild != null && myPlayer.SuperUser);
            SbBehaviour.SetEnabled(GuildDemoteButton, _player.Guild != null && myPlayer.SuperUser);

            SbBehaviour.Disable(GuildInviteButton);
        }
        else if (myPlayer.GuildRank >= ThePit.Logic.Guilds.GuildRankType.Officer || myPlayer.SuperUser)
        {
            // Kick, promote and demote show when both players are in the same guild, or, for a
            // super user, whenever the target has any guild.
            SbBehaviour.SetEnabled(GuildKickButton, _player.Guild == myPlayer.Guild ||
                                                    _player.Guild != null && myPlayer.SuperUser);
            SbBehaviour.SetEnabled(GuildPromoteButton, _player.Guild == myPlayer.Guild ||
                                                       _player.Guild != null && myPlayer.SuperUser);
            SbBehaviour.SetEnabled(GuildDemoteButton, _player.Guild == myPlayer.Guild ||
                                                      _player.Guild != null && myPlayer.SuperUser);
            // Invite needs the target to have no guild and the viewer to have one.
            SbBehaviour.SetEnabled(GuildInviteButton, _player.Guild == null && myPlayer.Guild != null);
        }
        else
        {
            SbBehaviour.Disable(GuildKickButton);
            SbBehaviour.Disable(GuildPromoteButton);
            SbBehaviour.Disable(GuildDemoteButton);
            SbBehaviour.Disable(GuildInviteButton);
        }
    }

    #region Guis

    public void OnClick_Crafting()
    {
        // InspectPlayer is sent before the panel opens, as it is for titles and the keychain.
        ClientManager.Client.InspectPlayer(_player);
        var panel = PanelManager.ShowPanel<CraftingPanel>();
        panel.Set(_player);
    }

    public void OnClick_Squads()
    {
        UiManager.ShowSelectSquad(_player, null);
    }

    public void OnClick_SuperUserActions()
    {
        var panel = PanelManager.ShowPanel<PlayerSuperUserPanel>();
        panel.Set(_player);
    }

    public void OnClick_WatchBattle()
    {
        // If the player is no longer in a battle, the click does nothing.
        if (_player.BattleStatus.InBattle)
        {
            ClientManager.Client.DoBattleJoin(_player.BattleStatus.BattleId);
            PanelManager.HideNonCriticalPanels();
        }
    }

    public void OnClick_Guild()
    {
        if (_player.Guild != null) UiManager.Inspect(_player.Guild);
    }

    public void OnClick_Fighters()
    {
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetPlayerFighters(_player, null);
    }

    public void OnClick_Items()
    {
        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.SetPlayerItems(_player, null, null);
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_player);
    }

    public void OnClick_Titles()
    {
        ClientManager.Client.InspectPlayer(_player);
        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        // Picking a title sends DoSetTitle for this player with the option's text.
        panel.Set(_player.Name + "'s Titles",
            GetPlayerTitles(),
            o => { ClientManager.Client.DoSetTitle(_player, o.Text); });
    }

    public void OnClick_Keychain()
    {
        var myPlayer = ClientManager.MyPlayer;
        ClientManager.Client.InspectPlayer(_player);
        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        // Only your own keychain gets the delete callback; another player's list is for viewing.
        if (myPlayer == _player)
            panel.Set("My Keychain",
                GetPlayerKeychain(),
                null,
                OnDeleteGateKeyCallback);
        else
            panel.Set(_player.Name + "'s Keychain",
                GetPlayerKeychain(), null);
    }

    public void OnClick_MagicalSpell()
    {
        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetPromoCode("Enter a Magical Spell", "Magical Spell", input =>
        {
            ClientManager.Client.DoMagicalSpell(input);
        });
    }

    private IEnumerable<ISelectTextOption> GetPlayerTitles()
    {
        foreach (var title in _player.Titles.Values)
            yield return new SelectTextOption(
                title,
                null,
                title,
                title == _player.MyTitle);
    }

    private IEnumerable<ISelectTextOption> GetPlayerKeychain()
    {
        // The values are copied to a list and sorted with their default comparison, so the
        // keychain lists in a stable order each time.
        var keychain = _player.Keychain.Values.ToList();
        keychain.Sort();

        foreach (var text in keychain)
            yield return new SelectTextOption(
                text,
                null,
                text);
    }

    public void OnClick_InviteToGuild()
    {
        ClientManager.Client.DoGuildInvite(_player);
    }

    public void OnClick_ToggleWatched()
    {
        ClientManager.Client.ToggleFriend(_player);
    }

    public void OnClick_ToggleIgnore()
    {
        ClientManager.Client.ToggleIgnore(_player);
    }

    public void OnClick_ToggleSeeGuildInvites()
    {
        ClientManager.Client.DoGuildToggleSeeInvites();
    }

    public void OnClick_GuildPromote()
    {
        ClientManager.Client.DoGuildPromote(_player);
    }

    public void OnClick_GuildDemote()
    {
        ClientManager.Client.DoGuildDemote(_player);
    }

    public void OnClick_GuildKick()
    {
        ClientManager.Client.DoGuildKick(_player);
    }

    public void OnClick_Chat()
    {
        UiManager.BeginPrivateChat(_player);
        Hide();
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_player);
        Hide();
    }

    public void OnClick_SendMail()
    {
        // Mailing yourself opens your own mailbox instead of a new message.
        if (_player != ClientManager.MyPlayer)
        {
            var panel = PanelManager.ShowPanel<CreateMailPanel>();
            panel.Set(_player);
        }
        else
        {
            DirePanelBase_MyMailbox(true);
        }
    }

    public void OnClick_Pin()
    {
        // A pin order of zero or less takes the next pin sort value, and a positive one goes back
        // to 0. PinnedGraphic shows only while the order is above zero.
        _player.PinnedOrder = _player.PinnedOrder <= 0 ? PitConstants.GetNextPinSortValue() : 0;
    }

    /// <summary>
    /// The option's text names the key to delete.
    /// </summary>
    private static void OnDeleteGateKeyCallback(ISelectTextOption option)
    {
        ClientManager.Client.DoDeleteGateKey(option.Text);
    }

    #endregion Guis
}
