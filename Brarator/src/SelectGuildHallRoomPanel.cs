/*
 * Shows a scrollable list of twelve guild hall room types and reports the chosen type to a caller.
 * For each room it shows how many the selected dungeon's guild has built against the cap, the
 * silver cost for the current count, and a description. A caller opens the panel and passes its
 * handler through Set. Each room button's click handler funnels into OnSelect, which hides the
 * panel and then invokes that handler. OnPanelUpdate walks _mapTypes and uses three switch lookups
 * to find each type's text fields, so the array, the lookups and the serialized fields must stay
 * in step.
 */
using System;
using ThePit.Logic;
using ThePit.Logic.Battles;
using TMPro;
using NUtility.Shared;
using UnityEngine;
using UnityEngine.UI;

public class SelectGuildHallRoomPanel : DirePanelBase {
    /// <summary>
    /// These are the room types refreshed by OnPanelUpdate. Every entry needs a case in
    /// GetPriceText, GetInfoText and GetMaxRoomText, or the default branch throws
    /// EnumValueException during the update.
    /// </summary>
    private static readonly MapType[] _mapTypes = new [] {
        MapType.GuildHallBarracks,
        MapType.GuildHallCorridor,
        MapType.GuildHallReliquary,
        MapType.GuildHallForge,
        MapType.GuildHallLibrary,
        MapType.GuildHallGallery,
        MapType.GuildHallCasino,
        MapType.GuildHallArena,
        MapType.GuildHallPrison,
        MapType.GuildHallShrine,
        MapType.GuildHallGauntlet,
        MapType.GuildHallVault };

    /// <summary>
    /// Reset to the top (normalized position 1) each time the panel is shown, so the list does not
    /// reopen scrolled part way down.
    /// </summary>
    public ScrollRect ListScroll;

    /* Map Type Prices */
    public TextMeshProUGUI PriceGuildHallBarracks;
    /// <summary>
    /// Each text field in these groups is looked up by map type in a helper switch and written on
    /// every update, so all of them must be assigned on the panel.
    /// </summary>
    public TextMeshProUGUI PriceGuildHallCorridor;
    public TextMeshProUGUI PriceGuildHallReliquary;
    public TextMeshProUGUI PriceGuildHallForge;
    public TextMeshProUGUI PriceGuildHallLibrary;
    public TextMeshProUGUI PriceGuildHallGallery;
    public TextMeshProUGUI PriceGuildHallCasino;
    public TextMeshProUGUI PriceGuildHallArena;
    public TextMeshProUGUI PriceGuildHallPrison;
    public TextMeshProUGUI PriceGuildHallShrine;
    public TextMeshProUGUI PriceGuildHallGauntlet;
    public TextMeshProUGUI PriceGuildHallVault;

    /* Map Type Info */
    public TextMeshProUGUI InfoGuildHallBarracks;
    public TextMeshProUGUI InfoGuildHallCorridor;
    public TextMeshProUGUI InfoGuildHallReliquary;
    public TextMeshProUGUI InfoGuildHallForge;
    public TextMeshProUGUI InfoGuildHallLibrary;
    public TextMeshProUGUI InfoGuildHallGallery;
    public TextMeshProUGUI InfoGuildHallCasino;
    public TextMeshProUGUI InfoGuildHallArena;
    public TextMeshProUGUI InfoGuildHallPrison;
    public TextMeshProUGUI InfoGuildHallShrine;
    public TextMeshProUGUI InfoGuildHallGauntlet;
    public TextMeshProUGUI InfoGuildHallVault;

    /* Max Counts */
    public TextMeshProUGUI MaxRoomGuildHallBarracks;
    public TextMeshProUGUI MaxRoomGuildHallCorridor;
    public TextMeshProUGUI MaxRoomGuildHallReliquary;
    public TextMeshProUGUI MaxRoomGuildHallForge;
    public TextMeshProUGUI MaxRoomGuildHallLibrary;
    public TextMeshProUGUI MaxRoomGuildHallGallery;
    public TextMeshProUGUI MaxRoomGuildHallCasino;
    public TextMeshProUGUI MaxRoomGuildHallArena;
    public TextMeshProUGUI MaxRoomGuildHallPrison;
    public TextMeshProUGUI MaxRoomGuildHallShrine;
    public TextMeshProUGUI MaxRoomGuildHallGauntlet;
    public TextMeshProUGUI MaxRoomGuildHallVault;

    /// <summary>
    /// This is the handler from Set. It is cleared in OnPanelHide, so Set has to be called again
    /// each time the panel is reopened, or a selection is reported to no one.
    /// </summary>
    private Action<MapType> _onSelectCallback;

    public void Set(Action<MapType> onSelectCallback) {
        _onSelectCallback = onSelectCallback;
    }

    protected override void OnPanelAwake() {}

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {
        ListScroll.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Dropping the handler on hide keeps a later opening from reporting to a caller that set it up
    /// for an earlier one.
    /// </summary>
    protected override void OnPanelHide() {
        _onSelectCallback = null;
    }
    
    protected override void OnPanelUpdate() {
        // With no selected dungeon, guild or stats, the null-conditional chain leaves guildStats
        // null and every room is shown as 0 built.
        var dungeon = ClientManager.SelectedDungeon;
        var guildStats = dungeon?.Guild?.Stats;

        foreach (MapType type in _mapTypes) {
            int guildRoomCount = (guildStats?.GetGuildHallRoomCount(type) ?? 0);
            int maxGuildHallCount = type.GetGuildHallCountMax();
            // The cap is raised to the built count so the label never shows more built than
            // allowed; for example, 3 built with a cap of 2 shows "3 / 3 Built".
            if (maxGuildHallCount < guildRoomCount) {
                maxGuildHallCount = guildRoomCount;
            }
            GetMaxRoomText(type).text = $"{guildRoomCount} / {maxGuildHallCount} Built";

            // The cost is looked up from the number already built. A cost of zero or less leaves
            // the price label blank. Otherwise the "#,0" format adds group separators, so 12500
            // shows as "12,500 Silvers".
            int buildCostInSilvers = SilverCost.GetGuildHallBuildCost(type, guildRoomCount);
            GetPriceText(type).text = buildCostInSilvers <= 0 ? string.Empty : $"{buildCostInSilvers:#,0} Silvers";
            GetInfoText(type).text = type.GetGuildHallRoomDescription();
        }
    }

    #region Click Methods
    /// <summary>
    /// These click handlers take no parameters so they can be bound to each room's button; each one
    /// forwards its fixed type to OnSelect.
    /// </summary>
    public void OnClick_GuildHallBarracks() {
        OnSelect(MapType.GuildHallBarracks);
    }

    public void OnClick_GuildHallCorridor() {
        OnSelect(MapType.GuildHallCorridor);
    }

    public void OnClick_GuildHallReliquary() {
        OnSelect(MapType.GuildHallReliquary);
    }

    public void OnClick_GuildHallForge() {
        OnSelect(MapType.GuildHallForge);
    }

    public void OnClick_GuildHallLibrary() {
        OnSelect(MapType.GuildHallLibrary);
    }

    public void OnClick_GuildHallGallery() {
        OnSelect(MapType.GuildHallGallery);
    }

    public void OnClick_GuildHallCasino() {
        OnSelect(MapType.GuildHallCasino);
    }

    public void OnClick_GuildHallArena() {
        OnSelect(MapType.GuildHallArena);
    }

    public void OnClick_GuildHallPrison() {
        OnSelect(MapType.GuildHallPrison);
    }

    public void OnClick_GuildHallShrine() {
        OnSelect(MapType.GuildHallShrine);
    }

    public void OnClick_GuildHallGauntlet() {
        OnSelect(MapType.GuildHallGauntlet);
    }

    public void OnClick_GuildHallVault() {
        OnSelect(MapType.GuildHallVault);
    }
    #endregion


    #region Private Methods
    /// <summary>
    /// The handler is copied to a local before Hide because OnPanelHide clears _onSelectCallback,
    /// and reading the field after hiding could find it null and lose the choice. Invoking it last
    /// means the panel is already hidden when the handler runs.
    /// </summary>
    private void OnSelect(MapType map) {
        var callback = _onSelectCallback;
        Hide();
        callback?.Invoke(map);
    }
    #endregion

    #region Helper Functions
    /// <summary>
    /// Maps a room type to its price label; any type outside the twelve listed in _mapTypes throws
    /// EnumValueException.
    /// </summary>
    private TextMeshProUGUI GetPriceText(MapType map) {
        switch (map) {
            case MapType.GuildHallBarracks:
                return PriceGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return PriceGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return PriceGuildHallReliquary;
            case MapType.GuildHallForge:
                return PriceGuildHallForge;
            case MapType.GuildHallLibrary:
                return PriceGuildHallLibrary;
            case MapType.GuildHallGallery:
                return PriceGuildHallGallery;
            case MapType.GuildHallCasino:
                return PriceGuildHallCasino;
            case MapType.GuildHallArena:
                return PriceGuildHallArena;
            case MapType.GuildHallPrison:
                return PriceGuildHallPrison;
            case MapType.GuildHallShrine:
                return PriceGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return PriceGuildHallGauntlet;
            case MapType.GuildHallVault:
                return PriceGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Same mapping for the description labels, with the same throw for unlisted types.
    /// </summary>
    private TextMeshProUGUI GetInfoText(MapType map) {
        switch (map) {
            case MapType.GuildHallBarracks:
                return InfoGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return InfoGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return InfoGuildHallReliquary;
            case MapType.GuildHallForge:
                return InfoGuildHallForge;
            case MapType.GuildHallLibrary:
                return InfoGuildHallLibrary;
            case MapType.GuildHallGallery:
                return InfoGuildHallGallery;
            case MapType.GuildHallCasino:
                return InfoGuildHallCasino;
            case MapType.GuildHallArena:
                return InfoGuildHallArena;
            case MapType.GuildHallPrison:
                return InfoGuildHallPrison;
            case MapType.GuildHallShrine:
                return InfoGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return InfoGuildHallGauntlet;
            case MapType.GuildHallVault:
                return InfoGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Same mapping for the "built / max" labels, with the same throw for unlisted types.
    /// </summary>
    private TextMeshProUGUI GetMaxRoomText(MapType map) {
        switch (map) {
            case MapType.GuildHallBarracks:
                return MaxRoomGuildHallBarracks;
            case MapType.GuildHallCorridor:
                return MaxRoomGuildHallCorridor;
            case MapType.GuildHallReliquary:
                return MaxRoomGuildHallReliquary;
            case MapType.GuildHallForge:
                return MaxRoomGuildHallForge;
            case MapType.GuildHallLibrary:
                return MaxRoomGuildHallLibrary;
            case MapType.GuildHallGallery:
                return MaxRoomGuildHallGallery;
            case MapType.GuildHallCasino:
                return MaxRoomGuildHallCasino;
            case MapType.GuildHallArena:
                return MaxRoomGuildHallArena;
            case MapType.GuildHallPrison:
                return MaxRoomGuildHallPrison;
            case MapType.GuildHallShrine:
                return MaxRoomGuildHallShrine;
            case MapType.GuildHallGauntlet:
                return MaxRoomGuildHallGauntlet;
            case MapType.GuildHallVault:
                return MaxRoomGuildHallVault;
            default:
                throw new EnumValueException();
        }
    }
    #endregion
}
