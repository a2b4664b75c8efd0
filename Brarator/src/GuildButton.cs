/*
 * Shows one guild as a clickable list entry: its name, level and member count, its relic, treasure
 * and conquest totals, a pinned marker and its banner. Set binds a guild and a callback and
 * enables the button, and Unity's per-frame Update then redraws the entry from the guild.
 * Disabling the button unbinds both and blanks the text.
 */
using System;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Guilds;
using UnityEngine;


public class GuildButton : SbBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI GuildInfo;
    public GameObject PinnedGraphic;
    public GuildBannerGraphic BannerGraphic;
    
    private PitGuild _guild;
    private Action<PitGuild> _onClickCallback;

    private void Awake()
    {
        Clear();
    }
    private void OnDisable()
    {
        _onClickCallback = null;
        _guild = null;
        Clear();
    }

    private void Clear()
    {
        Title.text = string.Empty;
        Level.text = string.Empty;
        GuildInfo.text = string.Empty;
        PinnedGraphic.Disable();
    }

    /// <summary>
    /// When isUpdateThread is false the fields are filled right away instead of waiting for the
    /// next frame's Update.
    /// </summary>
    public void Set(PitGuild guild, Action<PitGuild> onClickCallback, bool showInspectButton, bool isUpdateThread)
    {
        this.Enable();
        _guild = guild;
        _onClickCallback = onClickCallback;

        if (!isUpdateThread)
        {
            Update();
        }
    }

    private void Update()
    {
        // A guild that is not loaded shows a blank button. It and its callback stay bound, so the
        // button fills in once the guild loads.
        if (_guild == null || !_guild.IsLoaded)
        {
            Clear();
            return;
        }

        Title.text = _guild.Name;

        var stats = _guild.Stats;
        var memberCount = stats.MemberCount;
        // Singular or plural wording follows the count, giving "Level 3 Guild - 1 Member" or
        // "Level 3 Guild - 12 Members"; GuildInfo reads like "2 Relics - 1 Treasure - 5 Conquest".
        Level.text = "Level " + stats.Level + " Guild - " + ((memberCount == 1) ? "1 Member" : (memberCount + " Members"));

        var relicCount = stats.RelicCount;
        var treasureCount = stats.TreasureCount;
        GuildInfo.text = ((relicCount == 1) ? "1 Relic - " : (relicCount + " Relics - ")) +
                          ((treasureCount == 1) ? "1 Treasure - " : (treasureCount + " Treasures - ")) +
                         _guild.Conquest.TileCount + " Conquest";

        PinnedGraphic.SetEnabled(_guild.PinnedOrder > 0);
        BannerGraphic.Set(_guild.Banner);
    }

    /// <summary>
    /// Without a callback, a click opens the inspector for the guild.
    /// </summary>
    public void OnClick()
    {
        if (_onClickCallback != null)
        {
            _onClickCallback(_guild);
        }
        else
        {
            UiManager.Inspect(_guild);
        }
    }
    public void OnClick_Inspect()
    {
        UiManager.Inspect(_guild);
    }
    public void OnClick_Pin()
    {
        // Toggles the pin: a pinned guild (order above 0) is unpinned by setting 0, and an
        // unpinned one takes the next pin sort value.
        _guild.PinnedOrder = (_guild.PinnedOrder > 0) ? 0 : PitConstants.GetNextPinSortValue();
    }
}
