/*
 * Shows one guild's summary panel. Set stores the guild and runs OnPanelUpdate at once. The update
 * hides the panel unless both that guild and the local player are loaded. Otherwise it turns
 * role-gated objects on or off and rewrites the banner, counts, location, lockdown, notes and stat
 * text. The gating follows three things: whether the viewed guild is the player's own, the
 * player's rank and the super-user flag. Click handlers send client requests or open other panels,
 * mostly acting on the stored _guild; OnPanelHide clears it, so later updates hide the panel until
 * Set runs again.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using NUtility.Shared;

using Brarator.Unity;

using ThePit.Logic;
using ThePit.Logic.Players;
using ThePit.Logic.Guilds;

public class GuildActionsPanel : DirePanelBase
{
    public GuildBannerGraphic BannerGraphicLeft;
    public GuildBannerGraphic BannerGraphicRight;

    // my guild stuff
    public GameObject[] MyGuildObjects;
    /// <summary>
    /// Enabled only when the viewed guild is the player's own and the player's rank is Commander or
    /// above.
    /// </summary>
    public GameObject[] MyGuildLeaderObjects;
    /// <summary>
    /// Enabled only for super users, whichever guild is being viewed.
    /// </summary>
    public GameObject[] SuperObjects;

    // common stuff
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextLevel;
    public TextMeshProUGUI TextCounts;
    public TextMeshProUGUI BankInfo;
    public TextMeshProUGUI TextLocation;
    public TextMeshProUGUI TextStatMods;

    public TextMeshProUGUI PublicMotd;
    public TextMeshProUGUI PrivateMotd;

    public TextMeshProUGUI MemberCountText;

    public TextMeshProUGUI LockdownButtonText;
    public Image LockdownButtonForeground;
    public TextMeshProUGUI LockdownStatusText;

    public GameObject GuildBannerButton;

    /// <summary>
    /// The guild being shown. It is null before Set and again after hide, and a null value makes
    /// OnPanelUpdate hide the panel.
    /// </summary>
    private PitGuild _guild;

    public GuildActionsPanel()
    {

    }

    /// <summary>
    /// Updating right away makes the panel reflect the new guild without waiting for the next
    /// update. A guild that isn't loaded yet hides the panel immediately.
    /// </summary>
    public void Set(PitGuild guild)
    {
        _guild = guild;
        OnPanelUpdate();
    }

    /// <summary>
    /// Blanks every text and disables all three gated groups, so no old or placeholder content
    /// shows before the first update decides what is visible.
    /// </summary>
    protected override void OnPanelAwake()
    {
        TextTitle.text = string.Empty;
        TextLevel.text = string.Empty;
        TextCounts.text = string.Empty;
        BankInfo.text = string.Empty;
        TextLocation.text = string.Empty;
        TextStatMods.text = string.Empty;
        PublicMotd.text = string.Empty;
        PrivateMotd.text = string.Empty;
        MemberCountText.text = string.Empty;
        LockdownStatusText.text = string.Empty;

        foreach (GameObject obj in MyGuildObjects)
        {
            obj.Disable();
        }

        foreach (GameObject obj in MyGuildLeaderObjects)
        {
            obj.Disable();
        }

        foreach (GameObject obj in SuperObjects)
        {
            obj.Disable();
        }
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
        // Dropping the reference makes any later update hide the panel until Set supplies a guild
        // again.
        _guild = null;
    }

    protected override void OnPanelUpdate()
    {
        // Both checks come before the reads below, which dereference guild and player data with no
        // further null tests.
        if (_guild == null || !_guild.IsLoaded)
        {
            Hide();
            return;
        }

        var me = ClientManager.MyPlayer;
        if (me == null || !me.IsLoaded)
        {
            Hide();
            return;
        }

        BannerGraphicLeft.Set(_guild.Banner);
        BannerGraphicRight.Set(_guild.Banner);

        var stats = _guild.Stats;

        // Ownership is a comparison against the player's guild. Leading needs ownership plus a
        // rank ordered at or above Commander, so a Commander of another guild gets no leader
        // controls.
        var mine = me.Guild == _guild;
        var canLead = mine && me.GuildRank >= GuildRankType.Commander;

        // first update activations...

        foreach (GameObject obj in MyGuildObjects)
        {
            obj.SetEnabled(mine);
        }

        foreach (var obj in MyGuildLeaderObjects)
        {
            obj.SetEnabled(canLead);
        }

        foreach (var obj in SuperObjects)
        {
            obj.SetEnabled(me.SuperUser);
        }

        // The banner button opens for members or super users, while each group above follows a
        // single condition.
        GuildBannerButton.SetEnabled(mine || me.SuperUser);

        // then update UI...

        TextTitle.text = "<" + _guild.Name + ">";

        TextLevel.text = "Level " + stats.Level + " Guild";

        BankInfo.text = _guild.Money.Value.ToString("#,0") + " Guild Bank Silvers";

        // The entrance node's name wins over the deployed dungeon's name, which wins over the
        // fallback text.
        if (_guild.EntranceNode != null)
        {
            TextLocation.text = "- " + _guild.EntranceNode.FullName + " -";
        }
        else if (_guild.DeployDungeon != null)
        {
            TextLocation.text = "- " + _guild.DeployDungeon.Name + " -";
        }
        else
        {
            TextLocation.text = "- Location Uknown -";
        }

        // first line
        TextCounts.text =
            (stats.RelicCount == 1 ? "1 Relic - " : stats.RelicCount + " Relics - ") +
            // treasures always show, we always have at least 1
            (stats.TreasureCount == 1 ? "1 Treasure - " : stats.TreasureCount + " Treasures - ") +
            // this is_always technically known, at least as a value
            _guild.Conquest.TileCount + " Conquest"
        ;

        MemberCountText.text = _guild.Stats.MemberCount + " / " + _guild.MemberMax;

        // lockdown settings

        var pendingMins = _guild.PendingLockdownMinutes;
        var lockedMins = _guild.LockdownMinutes;

        // A pending lockdown takes precedence over an active one in the status text. Cooldown text
        // appears only when neither value is positive.
        if (pendingMins > 0.0 || lockedMins > 0.0)
        {
            UiManager.SetUiToggleButton(LockdownButtonForeground, LockdownButtonText, true, true);

            if (pendingMins > 0.0)
            {
                LockdownStatusText.text = "pending\n" + pendingMins.ToString("0.0") + " Minutes";
            }
            else
            {
                // Durations over 90 minutes switch to hours: 150 minutes shows "2.5 Hours", while
                // exactly 90 shows "90.0 Minutes".
                if (lockedMins > 90.0)
                {
                    LockdownStatusText.text = "locked\n" + (lockedMins / 60.0).ToString("0.0") + " Hours";
                }
                else
                {
                    LockdownStatusText.text = "locked\n" + lockedMins.ToString("0.0") + " Minutes";
                }
            }
        }
        else
        {
            UiManager.SetUiToggleButton(LockdownButtonForeground, LockdownButtonText, false, false);

            var cdMins = _guild.NextLockdownMinutes;

            if (cdMins > 0.0)
            {
                // Same 90-minute threshold as the lock display: 120 minutes of cooldown reads "2.0
                // Hours".
                if (cdMins > 90.0)
                {
                    LockdownStatusText.text = "cooldown\n" + (cdMins / 60.0).ToString("0.0") + " Hours";
                }
                else
                {
                    LockdownStatusText.text = "cooldown\n" + cdMins.ToString("0.0") + " Minutes";
                }
            }
            else
            {
                LockdownStatusText.text = "ready";
            }
        }

        PublicMotd.text = "-=[ Public Note ]=-\n" + _guild.PublicMotd;
        
        // An empty private note blanks the whole block, heading included. The public heading
        // always shows, even when its note is empty.
        if (!string.IsNullOrEmpty(_guild.PrivateMotd))
        {
            PrivateMotd.text = "-=[ Private MOTD ]=-\n" + _guild.PrivateMotd;
        }
        else
        {
            PrivateMotd.text = string.Empty;
        }

        // only show 'global' stats, not resists, etc...

        var sb = StringBuilderPool.Pop(256);
        // The builder comes from a pool, and the finally block returns it even if a stat lookup
        // throws.
        try
        {
            foreach (var stat in PitConstants.NonResistStats)
            {
                var value = stats.Get(stat);

                // Values near zero are skipped so that float residue never prints as "+0.0".
                if (NFloat.IsNearZero(value))
                {
                    continue;
                }

                // Negative values already get their minus sign from ToString, so only positive
                // ones need an explicit "+".
                if (value > 0.0f)
                {
                    sb.Append("+");
                }
                
                // MaxHealth is printed as a grouped whole number. Other stats get one decimal place.
                sb.Append(value.ToString(stat == StatType.MaxHealth ? "#,0" : "0.0"));
                sb.Append(" ");
                sb.Append(stat.GetName());
                sb.AppendLine();
            }

            // Trim strips the newline left by the last AppendLine. If every stat was skipped, the
            // string is empty and "No Bonus!" is shown instead.
            var output = sb.ToString().Trim();
            TextStatMods.text = !string.IsNullOrEmpty(output) ? output : "No Bonus!";
        }
        finally
        {
            StringBuilderPool.Recycle(sb);
        }
    }

    public void OnClick_Lockdown()
    {
        // DoGuildLockdown takes no guild, so this check keeps it from firing while another guild's
        // panel is open.
        if (ClientManager.MyGuild == _guild)
        {
            // 'lockdown' mechanic toggles both lockdown state and pending
            ClientManager.Client.DoGuildLockdown();
        }
    }

    public void OnClick_SuperChangeName()
    {
        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        // The callback reads _guild when the name is submitted, not when the entry panel opens.
        panel.SetGuildName("Set Guild Name", "Enter Guild Name", delegate (string newName) { ClientManager.Client.DoSuperSetName(_guild, newName); });
    }

    public void OnClick_SuperClearMOTD()
    {
        ClientManager.Client.DoSuperClearMotd(_guild);
    }

    public void OnClick_Members()
    {
        var panel = PanelManager.ShowPanel<PlayerListPanel>();
        panel.SetGuild(_guild);
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_guild);
        // Hides the panel after the guild link is posted.
        Hide();
    }

    public void OnClick_RecallGuildHall()
    {
        ClientManager.Client.DoGuildHallRecall();
    }

    public void OnClick_LeaveGuild()
    {
        ClientManager.Client.DoGuildLeave();
    }

    public void OnClick_MailGuild()
    {
        var panel = PanelManager.ShowPanel<CreateMailPanel>();
        panel.Set(_guild);
    }

    public void OnClick_SuperJoinGuild()
    {
        ThePit.Logic.Client.IPitClient client = ClientManager.Client;
        // Rechecks the super-user flag on the client's own player before sending the join.
        if (client.MyPlayer.SuperUser)
        {
            client.DoSuperJoinGuild(_guild);
        }
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_guild);
    }

    public void OnClick_DonateSilvers()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        // Entry is capped at 999999999 silvers, and the deposit call takes only the amount.
        panel.Set("Donate Silvers", (int silvers) => { ClientManager.Client.DoGuildDeposit(silvers); }, 999999999);
    }

    public void OnClick_WorldMap()
    {
        // The map opens only for a guild with a deployed dungeon; otherwise a popup explains why.
        if (_guild.DeployDungeon != null)
        {
            WorldMapManager.ShowWorldMap(_guild, true);
        }
        else
        {
            PopupManager.Show("Guild Hall Location", "This guild hasn't deployed a Guild Hall!");
        }
    }

    public void OnClick_SetPublicMotd()
    {
        // Acts on the player's own guild rather than the displayed one, and does nothing when the
        // player has none. DoGuildSetMotd takes both notes, so the private note is read when the
        // text is submitted and sent back unchanged.
        var client = ClientManager.Client;
        var myGuild = client.MyPlayer?.Guild;
        if (myGuild == null)
        {
            return;
        }

        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetGuildMotd("Set Public MOTD", "Public MOTD", delegate (string motd) { client.DoGuildSetMotd(motd, myGuild.PrivateMotd); });
    }

    public void OnClick_SetPrivateMotd()
    {
        var client = ClientManager.Client;
        var myGuild = client.MyPlayer?.Guild;
        if (myGuild == null)
        {
            return;
        }

        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        // Mirror of the public case: the current public note is read at submit time and resent
        // alongside the new private one.
        panel.SetGuildMotd("Set Private MOTD", "Private MOTD", delegate (string motd) { client.DoGuildSetMotd(myGuild.PublicMotd, motd); });
    }

    public void OnClick_PurgeInactive()
    {
        var client = ClientManager.Client;

        // Sends one kick request per member ranked at or below Member whose LastOnlineDays is 7 or
        // more. A Member last online 7 days ago is kicked, one at 6 days is kept, and higher ranks
        // are never touched here.
        foreach (var player in _guild.Members.Values)
        {
            if (player.GuildRank <= GuildRankType.Member)
            {
                var days = player.Stats.LastOnlineDays;
                if (days >= 7)
                {
                    client.DoGuildKick(player);
                }
            }
        }
    }

    public void OnClick_DesignBanner()
    {
        var panel = PanelManager.ShowPanel<GuildBannerPanel>();
        panel.Set(_guild);
    }
}
