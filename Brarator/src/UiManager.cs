/*
 * Maps game objects to the colours configured on this component, decides which display mode the
 * client is in (message of the day, main menu, dungeon, battle or fighter editing), and loads the
 * matching scene and HUD panel. It also runs the UI's per-frame work: the toast queue, the status
 * bar, the network, inactivity and debug overlays, the battle report queue and canvas scaling. A
 * mode change is requested through SetUpdateGameMode, which raises a pending flag and a short time
 * gate. UpdateGameMode runs from that call and on every frame, and applies the change only once no
 * scene load is pending. Keyboard shortcuts are read from config into static KeyCode fields by
 * RebuildKeybinds and polled through a callback handed to PanelManager along with the top panel.
 * The remaining static methods open inspection panels, chat, popups and panel toggles for the rest
 * of the client.
 */
using System;
using NUtility.Shared;
using System.Linq;
using Brarator;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Players;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Events;
using ThePit.Logic.Crafting;
using ThePit.Logic.Quests;

#region MAIN CLASS

/// <summary>
/// Most members are static and reach the colour fields through Instance, which comes from the
/// SbManager base. That base also drives the OnManagerAwake, OnManagerStart and OnManagerUpdate
/// hooks overridden below. Each colour lookup checks Instance for null first, so it returns white
/// instead of failing when no manager exists in the scene.
/// </summary>
public class UiManager : SbManager<UiManager>
{
    /// <summary>
    /// Any Time.Time update in the future disables _modeChangeEndTime
    /// </summary>
    private static float _modeChangeEndTime;

    /// <summary>
    /// Hack! ClientManager  normally sends UpdateMode method when it receives new information.
    /// The problem gets forces early by scene changes / temporary resource loads. We then have to check again.
    /// </summary>
    private static bool _pendingUpdateGameMode = true;

    /// <summary>
    /// What sort of game mode / game data may be displayed right now? Is it map, battle, motd, etc.
    /// </summary>
    public static ClientGameMode Mode { get; private set; }



    // @@@ COLORS

    // @@@@ Unity's preset colors are being terrible (not saturated enough). I'm overriding all.
    public Color32 UiButtonForegroundWhite = Color.white;

    // General UI
    public Color32 UrlColor;
    /// <summary>
    /// SetUiToggleButton reads these four toggle colours: the text colours for the active and
    /// inactive states, and the foreground image colours for the same two states.
    /// </summary>
    public Color32 UiTextTogglesOn;
    public Color32 UiTextTogglesOff;
    public Color32 UiForegroundTogglesOn;
    public Color32 UiForegroundTogglesOff;
    public Color32 UiButtonTextMoney;
    /// <summary>
    /// Besides serving as a plain button colour, this red replaces UiForegroundTogglesOn in
    /// SetUiToggleButton when the caller asks for a red active foreground.
    /// </summary>
    public Color32 UiButtonForegroundRed;
    public Color32 UiButtonForegroundYellow;
    public Color32 UiButtonForegroundGreen;
    public Color32 UiButtonForegroundBlue;
    public Color32 UiStatLabelOn;
    public Color32 UiStatLabelOff;
    public Color32 UiStatLabelNegative;
    public Color32 UiStatLabelPositive;

    public Color32 UiEmptyIconColor;
    public Color32 UiDurabilityDamagedColor;
    public Color32 UiDurabilityNormalColor;

    /// <summary>
    /// GetPercentColor treats these as inclusive upper bounds of 10, 25, 40, 60, 75, 90 and above.
    /// The first bound at or above the percent wins, so 33 picks Condition40Color and 91 picks
    /// Condition100Color.
    /// </summary>
    public Color32 Condition10Color;
    public Color32 Condition25Color;
    public Color32 Condition40Color;
    public Color32 Condition60Color;
    public Color32 Condition75Color;
    public Color32 Condition90Color;
    public Color32 Condition100Color;

    /// <summary>
    /// Indexed by RarityType R1 to R6 in GetColor(RarityType). Items, non-crafting recipes, quests
    /// and non-hero player fighters all end up here through that method.
    /// </summary>
    public Color32 ItemRarity1;
    public Color32 ItemRarity2;
    public Color32 ItemRarity3;
    public Color32 ItemRarity4;
    public Color32 ItemRarity5;
    public Color32 ItemRarity6;
    public Color32 SpecialAbilityColor;

    /// <summary>
    /// GetColor(DamageType) picks these by name. DamagePhysical is also the fallback for any damage
    /// type without its own case, so an unknown type never comes back white.
    /// </summary>
    public Color32 DamagePhysical;
    public Color32 DamageFire;
    public Color32 DamageFrost;
    public Color32 DamageLightning;
    public Color32 DamagePoison;
    public Color32 DamageDisease;
    public Color32 DamageHealing;
    public Color32 DamageHoly;

    // Chat
    public Color32 ChatTypeDungeon;
    /// <summary>
    /// GetColor(ChatFilterType) returns ChatTypeDungeon, declared just above, for the Map filter.
    /// The filters below match by name. Filters with no case, such as World, come back white.
    /// </summary>
    public Color32 ChatTypeBattle;
    public Color32 ChatTypeTeam;
    public Color32 ChatTypeServer;
    public Color32 ChatTypeGuild;
    public Color32 ChatTypeMarket;
    public Color32 ChatTypePrivate;

    // Squad Listing
    public Color32 PlayerSelf;
    /// <summary>
    /// GetColor(PitPlayer) picks among these. PlayerSelf is the local player. PlayerFriend is a
    /// guildmate who is also on the social friend list, PlayerAlly is any other guildmate, and
    /// PlayerWatched is a friend outside the guild. PlayerEnemy is any AI player, and PlayerOther
    /// covers everyone else.
    /// </summary>
    public Color32 PlayerAlly;
    public Color32 PlayerFriend;
    public Color32 PlayerWatched;
    public Color32 PlayerOther;
    public Color32 PlayerEnemy;

    /// <summary>
    /// GetColor(PitGuild) returns GuildSelf when the guild equals the local player's guild, and
    /// GuildOther in every other case.
    /// </summary>
    public Color32 GuildSelf;
    public Color32 GuildOther;

    /// <summary>
    /// GetColor(PitDungeon) returns this single colour for every dungeon, whatever its data.
    /// </summary>
    public Color32 DungeonTextColor;

    // Fighters in battle from inspector or battle view
    public Color32 FighterHero;
    /// <summary>
    /// GetUiColor returns FighterHero for heroes. GetBattleColor chooses a Friend or Enemy colour
    /// by the fighter's team id and by whether it belongs to the local player's alliance, so the
    /// numbers follow team slots rather than fixed sides.
    /// </summary>
    public Color32 FighterFriendTeam1;
    public Color32 FighterFriendTeam2;
    public Color32 FighterFriendTeam3;
    public Color32 FighterFriendTeam4;
    public Color32 FighterEnemyTeam1;
    public Color32 FighterEnemyTeam2;
    public Color32 FighterEnemyTeam3;
    public Color32 FighterEnemyTeam4;

    // Squads on the world map and in selection
    public Color32 SquadSelfLeader;
    /// <summary>
    /// GetColor(PitSquad) picks among these by checking, in order: ownership, friendliness, whether
    /// the owner is AI, and finally the owner's PvP flag.
    /// </summary>
    public Color32 SquadAlly;
    public Color32 SquadEnemyNeutral;
    public Color32 SquadEnemyNpc;
    public Color32 SquadEnemyPvP;

    // Fighter Icons in Battle
    public Color32 TargetFighterIconHeal;
    public Color32 TargetFighterIconBuff;
    public Color32 TargetFighterIconAttack;

    // Crafting resources
    public Color32 CraftingWood;
    /// <summary>
    /// GetColor(CraftingMaterial) maps each material to one of these in three groups of five, four
    /// and four. Skull has no field of its own and is always drawn white.
    /// </summary>
    public Color32 CraftingMetal;
    public Color32 CraftingLeather;
    public Color32 CraftingWater;
    public Color32 CraftingStone;
    public Color32 CraftingParchment;
    public Color32 CraftingCloth;
    public Color32 CraftingCrystal;
    public Color32 CraftingFire;
    public Color32 CraftingIce;
    public Color32 CraftingVoltic;
    public Color32 CraftingIchor;
    public Color32 CraftingBlood;
    public Color32 CraftingSpirit;

    // @@@ Scene Names

    public const string SCENE_DUNGEON = "DungeonScene_General";
    /// <summary>
    /// SetMode loads SCENE_DUNGEON when leaving the NULL, Motd, Battle or EditFighter modes.
    /// SetModeMotd loads SCENE_MOTD only when it is not already the active scene.
    /// </summary>
    public const string SCENE_MOTD = "MotdEmptyScene";
    public const string SCENE_BATTLE_EMPTY = "EmptyBattleScene";

    // @@@ Layers / LayerId / LayerMask

    public const string LAYER_NAME_Characters = "Characters";
    /// <summary>
    /// OnManagerAwake turns these names into ids and masks with LayerMask.NameToLayer, so they must
    /// match the layer names set up in the project.
    /// </summary>
    public const string LAYER_NAME_WorldMap = "WorldMap";
    public const string LAYER_NAME_DungeonNodes = "DungeonNodes";
    public const string LAYER_NAME_BattleGrid = "BattleGrid";

    /// <summary>
    /// These stay at their default of 0 until OnManagerAwake fills them. Code that reads them
    /// earlier sees layer 0.
    /// </summary>
    public static int LAYER_ID_Characters;
    public static int LAYER_ID_WorldMap;
    public static int LAYER_ID_DungeonNodes;
    public static int LAYER_ID_BattleGrid;

    /// <summary>
    /// Each mask has exactly one bit set, one shifted left by the layer id, so layer 9 gives a mask
    /// of 512. Masks for different layers can be combined with a bitwise or.
    /// </summary>
    public static LayerMask LAYER_MASK_Characters;
    public static LayerMask LAYER_MASK_WorldMap;
    public static LayerMask LAYER_MASK_DungeonNodes;
    public static LayerMask LAYER_MASK_BattleGrid;

    // @@@ Get Colors

    public static Color32 GetPercentColor(int percent0to100)
    {
        // With no manager instance the inspector colours don't exist, so white is the neutral
        // fallback. Every lookup below uses the same guard.
        if (Instance == null) return Color.white;

        // Values below 0 fall into this first band and values above 100 fall through to
        // Condition100Color, so callers need not clamp. For example, 60 still gives
        // Condition60Color, while 61 moves to Condition75Color.
        if (percent0to100 <= 10)
            return Instance.Condition10Color;

        if (percent0to100 <= 25)
            return Instance.Condition25Color;

        if (percent0to100 <= 40)
            return Instance.Condition40Color;

        if (percent0to100 <= 60)
            return Instance.Condition60Color;

        if (percent0to100 <= 75)
            return Instance.Condition75Color;

        if (percent0to100 <= 90)
            return Instance.Condition90Color;

        return Instance.Condition100Color;
    }

    public static Color32 GetColor(PitItem value)
    {
        // A null item gives white rather than a rarity colour, so empty slots can be drawn without
        // a special case.
        if (Instance == null || value == null) return Color.white;

        // Crafting consumables are coloured by their crafting material rather than their rarity.
        if (value.ItemType == PitItemType.Consumable)
        {
            // The as-cast keeps an item whose ItemType says Consumable but which is not a
            // ConsumableItem from throwing. Such an item, and any consumable other than a crafting
            // one, falls through to its rarity colour.
            var asCon = value as ConsumableItem;
            if (asCon != null && asCon.Type == ConsumableType.Crafting)
                return GetColor(asCon.CraftingMeta);
        }

        // Every item not handled above is coloured by rarity, including non-crafting consumables.
        return GetColor(value.Rarity);
    }

    /// <summary>
    /// Works like GetColor(PitItem). A recipe whose ConsumableMeta is Crafting takes the colour of
    /// its CraftingMeta material; any other recipe takes its rarity colour.
    /// </summary>
    public static Color32 GetColor(ItemRecipe value)
    {
        if (Instance == null || value == null) return Color.white;

        if (value.ConsumableMeta == ConsumableType.Crafting)
            return GetColor(value.CraftingMeta);

        return GetColor(value.Rarity);
    }

    /// <summary>
    /// Has no Instance guard of its own, because GetColor(CraftingMaterial) performs that check and
    /// returns white.
    /// </summary>
    public static Color32 GetColor(DungeonResource value) 
    {
        return GetColor(value.Material);
    }

    /// <summary>
    /// RarityType values outside R1 to R6 give white instead of borrowing a neighbouring rarity
    /// colour.
    /// </summary>
    public static Color32 GetColor(RarityType value)
    {
        if (Instance == null) return Color.white;

        switch (value)
        {
            case RarityType.R1: return Instance.ItemRarity1;
            case RarityType.R2: return Instance.ItemRarity2;
            case RarityType.R3: return Instance.ItemRarity3;
            case RarityType.R4: return Instance.ItemRarity4;
            case RarityType.R5: return Instance.ItemRarity5;
            case RarityType.R6: return Instance.ItemRarity6;
            default: return Color.white;
        }
    }

    /// <summary>
    /// Converts the enchantment to a damage type with ThePit.Logic.Extensions.GetDamage, then
    /// reuses the damage colour table. Enchantments therefore always match the colour of their
    /// damage element.
    /// </summary>
    public static Color32 GetColor(EnchantType value)
    {
        return GetColor(ThePit.Logic.Extensions.GetDamage(value));
    }

    public static Color32 GetColor(ThePit.Logic.Items.DamageType value)
    {
        if (Instance == null) return Color.white;

        // Unlike the other lookups, the default here is DamagePhysical rather than white.
        switch (value)
        {
            case ThePit.Logic.Items.DamageType.Physical: return Instance.DamagePhysical;
            case ThePit.Logic.Items.DamageType.Fire: return Instance.DamageFire;
            case ThePit.Logic.Items.DamageType.Frost: return Instance.DamageFrost;
            case ThePit.Logic.Items.DamageType.Lightning: return Instance.DamageLightning;
            case ThePit.Logic.Items.DamageType.Poison: return Instance.DamagePoison;
            case ThePit.Logic.Items.DamageType.Disease: return Instance.DamageDisease;
            case ThePit.Logic.Items.DamageType.Holy: return Instance.DamageHoly;
            default: return Instance.DamagePhysical;
        }
    }

    /// <summary>
    /// Not every ChatFilterType has a case. A filter without one, such as World, which BeginChat
    /// uses for world chat, falls to white.
    /// </summary>
    public static Color32 GetColor(ChatFilterType value)
    {
        if (Instance == null) return Color.white;

        switch (value)
        {

            case ChatFilterType.Map: return Instance.ChatTypeDungeon;
            case ChatFilterType.Battle: return Instance.ChatTypeBattle;
            case ChatFilterType.Team: return Instance.ChatTypeTeam;
            case ChatFilterType.Server: return Instance.ChatTypeServer;
            case ChatFilterType.Guild: return Instance.ChatTypeGuild;
            case ChatFilterType.Market: return Instance.ChatTypeMarket;
            case ChatFilterType.Private: return Instance.ChatTypePrivate;
            default: return Color.white;
        }
    }

    /// <summary>
    /// The checks run in order: no local player or no squad owner gives SquadEnemyPvP; an owner
    /// equal to the local player gives SquadSelfLeader; IsFriend gives SquadAlly; an AI owner gives
    /// SquadEnemyNpc. Otherwise the owner's PvP flag decides, so a human stranger with PvP off gets
    /// SquadEnemyNeutral.
    /// </summary>
    public static Color32 GetColor(PitSquad value)
    {
        if (Instance == null) return Color.white;
        var myPlayer = ClientManager.MyPlayer;
        var otherPlayer = value.Player;
        if (myPlayer == null || otherPlayer == null) return Instance.SquadEnemyPvP;
        if (otherPlayer == myPlayer) return Instance.SquadSelfLeader;
        // Friendliness is tested before AI ownership, so an AI squad that IsFriend accepts is
        // drawn as an ally and not as an NPC enemy.
        if (value.IsFriend(myPlayer)) return Instance.SquadAlly;
        if (otherPlayer.IsAI) return Instance.SquadEnemyNpc;
        return otherPlayer.PvP ? Instance.SquadEnemyPvP : Instance.SquadEnemyNeutral;
    }

    /// <summary>
    /// A null player gets PlayerOther. AI players get PlayerEnemy before the local player is even
    /// looked up, so AI colouring works while disconnected.
    /// </summary>
    public static Color32 GetColor(PitPlayer value)
    {
        if (Instance == null) return Color.white;
        if (value == null) return Instance.PlayerOther;
        if (value.IsAI) return Instance.PlayerEnemy;
        var myPlayer = ClientManager.MyPlayer;

        if (myPlayer == null) return Instance.PlayerOther;
        if (myPlayer == value) return Instance.PlayerSelf;

        // Checking that the local player has a guild at all stops two guildless players, whose
        // Guild values are both null, from counting as guildmates.
        if (myPlayer.Guild != null && myPlayer.Guild == value.Guild)
        {
            if (myPlayer.Social.IsFriend(value))
                return Instance.PlayerFriend;
            return Instance.PlayerAlly;
        }

        // Outside the guild, a friend-list entry gives PlayerWatched instead of PlayerFriend. The
        // same person can therefore change colour when they join or leave the local player's
        // guild.
        return myPlayer.Social.IsFriend(value) ? Instance.PlayerWatched : Instance.PlayerOther;
    }

    public static Color32 GetColor(PitGuild value)
    {
        if (Instance == null) return Color.white;
        var myPlayer = ClientManager.MyPlayer;
        // With no local player every guild is GuildOther. Otherwise the guild is compared with the
        // local player's guild using ==.
        return myPlayer != null && myPlayer.Guild == value ? Instance.GuildSelf : Instance.GuildOther;
    }

    public static Color32 GetColor(PitDungeon value)
    {
        if (Instance == null) return Color.white;
        return Instance.DungeonTextColor;
    }

    public static Color32 GetColor(PitQuest value)
    {
        if (Instance == null) return Color.white;
        return GetColor(value.Rarity);
    }

    /// <summary>
    /// Uses the fighter record behind the battle instance, so team placement plays no part in this
    /// colour; GetBattleColor is the version that uses it.
    /// </summary>
    public static Color32 GetUiColor(FighterInstance value)
    {
        return GetUiColor(value.MyFighter);
    }

    public static Color32 GetUiColor(PitFighter value)
    {
        if (Instance == null) return Color.white;
        // Any positive AiType takes precedence over the hero check and the rarity, and always
        // gives FighterEnemyTeam1.
        if (value.AiType > 0) return Instance.FighterEnemyTeam1; // Arena Monster
        if (value.Type == FighterType.Hero) return Instance.FighterHero;
        return GetColor(value.Rarity);
    }

    public static Color32 GetBattleColor(FighterInstance value)
    {
        return GetBattleColor(value.MyFighter);
    }

    /// <summary>
    /// Works outside battle as well. With no client or no local player it returns white. If there
    /// is no current battle, or the fighter is not found in it, it falls back to GetUiColor.
    /// </summary>
    public static Color32 GetBattleColor(PitFighter value)
    {
        if (Instance == null) return Color.white;
        var client = ClientManager.Client;
        if (client == null) return Color.white;
        var myPlayer = client.MyPlayer;
        if (myPlayer == null) return Color.white;
        var battle = client.MyBattle;
        // The fighter is found by Id in the current battle's Fighters, which provides the TeamId
        // that every branch below depends on.
        var fighterInst = battle == null ? null : battle.Fighters.Get(value.Id);
        if (fighterInst == null) return GetUiColor(value);

        // We need to know: Is this fighter OURS or is our squad given control right now?

        if (fighterInst.TeamId == battle.MyTeamId)
            return Instance.FighterFriendTeam1;

        // A fighter counts as allied when its player is the local player, or shares the local
        // player's guild where that guild is not null.
        var player = value.Player;
        var myAlliance = player != null && (player == myPlayer || (player.Guild != null && player.Guild == myPlayer.Guild));

        // If we're looking at an enemy now....

        switch (fighterInst.TeamId)
        {
            case 1: return myAlliance ? Instance.FighterFriendTeam2 : battle.MyTeamId == 0 ? Instance.FighterEnemyTeam1 : Instance.FighterEnemyTeam2;
            case 2: return myAlliance ? Instance.FighterFriendTeam3 : Instance.FighterEnemyTeam3;
            case 3: return myAlliance ? Instance.FighterFriendTeam4 : Instance.FighterEnemyTeam4;
            default: return myAlliance ? Instance.FighterFriendTeam1 : battle.MyTeamId == 0 ? Instance.FighterEnemyTeam2 : Instance.FighterEnemyTeam1;
        }
    }


    /// <summary>
    /// @@@ UTILITY
    /// If button is set up with only text color, this will change it to white.
    /// </summary>
    public static void SetUiToggleButton(Image foregroundImg, TextMeshProUGUI text, bool isActive, bool useRedForActiveForeground=false)
    {
        // Does nothing without an instance. The image and the text are each optional, so a caller
        // can pass null for whichever part its button lacks.
        if (Instance == null) return;

        if (foregroundImg != null)
        {
            if (isActive)
            {
                // The red flag changes only the active foreground. The inactive foreground and
                // both text colours ignore it.
                foregroundImg.color = useRedForActiveForeground 
                    ? Instance.UiButtonForegroundRed
                    : Instance.UiForegroundTogglesOn;
            }
            else
                foregroundImg.color = Instance.UiForegroundTogglesOff;
        }

        if (text != null)
            text.color = isActive ? Instance.UiTextTogglesOn : Instance.UiTextTogglesOff;
    }

    /// <summary>
    /// @@@@@ COLOR FOR CRAFTING MATERIALS 
    /// </summary>
    public static Color GetColor(CraftingMaterial material)
    {
        // The return type is Color, not Color32. GetColor(PitItem) and GetColor(ItemRecipe) return
        // this value as Color32 through Unity's implicit conversion between the two types.
        if (Instance == null) return Color.white;

        switch (material)
        {
            case CraftingMaterial.Skull: return Color.white;

            // Row 1
            case CraftingMaterial.Wood: return Instance.CraftingWood;
            case CraftingMaterial.Metal: return Instance.CraftingMetal;
            case CraftingMaterial.Leather: return Instance.CraftingLeather;
            case CraftingMaterial.Water: return Instance.CraftingWater;
            case CraftingMaterial.Stone: return Instance.CraftingStone;

            // Row 2
            case CraftingMaterial.Parchment: return Instance.CraftingParchment;
            case CraftingMaterial.Cloth: return Instance.CraftingCloth;
            case CraftingMaterial.Crystal: return Instance.CraftingCrystal;
            case CraftingMaterial.Fire: return Instance.CraftingFire;
            case CraftingMaterial.Ice: return Instance.CraftingIce;

            // Row 3
            case CraftingMaterial.Voltic: return Instance.CraftingVoltic;
            case CraftingMaterial.Ichor: return Instance.CraftingIchor;
            case CraftingMaterial.Blood: return Instance.CraftingBlood;
            case CraftingMaterial.Spirit: return Instance.CraftingSpirit;

            default: return Color.white;
        }
    }

    #endregion

    #region METHODS : Changing game modes

    public static void SetUpdateGameMode()
    {
        // The immediate UpdateGameMode call below always returns at its IsLoadPending check,
        // because Time.time stays below this new end time for the rest of the frame. The change is
        // therefore applied by OnManagerUpdate on a later frame, at least 0.05 s later and only
        // once no scene load is pending.
        _modeChangeEndTime = Time.time + 0.05f;
        _pendingUpdateGameMode = true;
        UpdateGameMode(ClientManager.Client);
    }


    /// <summary>
    /// While loading new scene assets / clearing memory / pausing... certain UI things can't happen.
    /// If this returns true, further changes in UI and views are paused.
    /// </summary>
    public static bool IsLoadPending
    {
        // Combines the short gate set by SetUpdateGameMode with DireSceneManager's own
        // pending-load state. Toasts, mode updates, battle reports, the quality check and keyboard
        // shortcuts all wait on it.
        get { return Time.time < _modeChangeEndTime || DireSceneManager.IsLoadPending; }
    }

    /// <summary>
    /// We sometimes need to wait (hack) between two scene changes 
    /// </summary>
    public static bool IsModeChangePending
    {
        // Unlike IsLoadPending, this includes the pending-update flag but not DireSceneManager's
        // loading. It stays true from a mode request until UpdateGameMode has cleared the flag.
        get { return Time.time < _modeChangeEndTime || _pendingUpdateGameMode;  }
    }

    private static void UpdateGameMode(ThePit.Logic.Client.IPitClient client)
    {
        // Without a request this returns at once. That keeps the per-frame call from
        // OnManagerUpdate cheap and stops it from resetting panels on every frame.
        if (!_pendingUpdateGameMode) return;

        if (IsLoadPending)
            return;

        // The flag is cleared before the new mode is applied, so each request is handled once. A
        // new request made while this runs raises the flag again for a later frame.
        _pendingUpdateGameMode = false;

        // Update the UI objects for this state

        PanelManager.UnhideAllTemporaryHidden();
        // The canvas may have been turned off by the hide-interface key in TestTopPanelKeyInputs,
        // so each applied mode change turns it back on.
        PopupManager.UnblockUi();

        var canvas = Instance.MyCanvas;
        if (!canvas.enabled)
            canvas.enabled = true;

        // @@@ EXPAND SET MODE HERE

        if (client == null || !client.IsConnected)
            SetModeMotd();
        else
        {
            // A battle takes priority over squad selection. A connected client with no battle goes
            // to the dungeon when a squad is selected, and to the main menu otherwise. A
            // disconnected or missing client has already been sent to the message of the day.
            var battle = client.MyBattle;
            if (battle == null)
            {
                if (client.SelectedSquad != null)
                    SetModeDungeon(client);
                else
                    SetModeMainMenu(client);
            }
            else
            {
                SetModeBattle(battle);
            }
        }
    }

    /// <summary>
    /// Check that hero isn't in battle / etc. before attempting scene change to Edit Fighter panel.
    /// For example, client may have started a battle right before this.
    /// </summary>
    public static void TryEditFighter(PitFighter fighter)
    {
        // Checks both Mode and ClientManager.Battle because mode changes are deferred. A battle
        // that has just started can exist while Mode still shows the previous state.
        if (Mode == ClientGameMode.Battle || ClientManager.Battle != null)
        {
            PopupManager.Show("Inspect Fighter Failed", "You may not inspect fighters during battle!");
            return;
        }

        SetModeEditFighter(fighter);
    }

    /// <summary>
    /// Rejects NULL with an ArgumentNullException even though it is an enum value. Mode is updated
    /// before any scene load, so code that runs during the load already sees the new mode.
    /// </summary>
    private static void SetMode(ThePit.Logic.Client.IPitClient client, ClientGameMode newMode)
    {
        if (newMode == ClientGameMode.NULL)
            throw new ArgumentNullException("newMode");

        var oldMode = Mode;
        Mode = newMode;

        // The scene to load depends on the old mode. Leaving Battle first calls
        // DireBattleManager.OnBattleEnd and then reloads the dungeon scene. Leaving Dungeon or
        // MainMenu loads nothing, so switching between those two keeps the current scene. The NULL
        // case passes false as the last argument and the other cases pass true.
        switch (oldMode)
        {
            case ClientGameMode.NULL:
                DireSceneManager.Load(SCENE_DUNGEON, null, null, false);
                break;

            case ClientGameMode.Motd:
                DireSceneManager.Load(SCENE_DUNGEON, null, null, true);
                break;

            case ClientGameMode.Battle:
                DireBattleManager.OnBattleEnd();
                DireSceneManager.Load(SCENE_DUNGEON, null, null, true);
                break;

            case ClientGameMode.EditFighter:
                DireSceneManager.Load(SCENE_DUNGEON, null, null, true);
                break;

            case ClientGameMode.Dungeon:
                break;
        }
    }

    /// <summary>
    /// Sets Mode directly instead of going through SetMode, so no dungeon scene load and no
    /// OnBattleEnd call happen here. A later SetMode call sees Motd as the old mode and loads the
    /// dungeon scene.
    /// </summary>
    private static void SetModeMotd()
    {
        Mode = ClientGameMode.Motd;

        var motdPanel = PanelManager.GetPanel<MotdPanel>();
        // The panel is shown, and the other HUDs hidden, only when it is not already active.
        // Repeated disconnect updates therefore don't reshow it.
        if (motdPanel == null || !motdPanel.gameObject.activeSelf)
        {
            var shownMotdPanel = PanelManager.ShowPanel<MotdPanel>();
            HideAllHuds(shownMotdPanel);
        }

        if (SceneManager.GetActiveScene().name != SCENE_MOTD)
            DireSceneManager.Load(SCENE_MOTD, null, null, true);

        // The panel list is copied into an array first, so Hide calls made inside the loop can't
        // change the sequence being walked. Only panels flagged CloseOnDisconnect are closed.
        var panels = SbManager<PanelManager>.Instance.GetAllPanels(false).ToArray();
        foreach (var panel in panels)
        {
            if (panel.CloseOnDisconnect)
                panel.Hide();
        }
    }

    /// <summary>
    /// Going through SetMode means leaving Battle, Motd or EditFighter loads the dungeon scene
    /// underneath the main menu panel.
    /// </summary>
    private static void SetModeMainMenu(ThePit.Logic.Client.IPitClient client)
    {
        SetMode(client, ClientGameMode.MainMenu);
        var panel = PanelManager.ShowPanel<MainMenuPanel>();
        HideAllHuds(panel);
    }

    private static void SetModeDungeon(ThePit.Logic.Client.IPitClient client)
    {
        // Lazy!
        SetMode(client, ClientGameMode.Dungeon);
        // Shown after SetMode so the HUD exists on top of any dungeon scene load that SetMode has
        // just started.
        var panel = PanelManager.ShowPanel<DungeonHudPanel>();
        HideAllHuds(panel);
    }

    private static void SetModeBattle(PitBattle battle)
    {
        // Bypasses SetMode, so entering a battle loads no scene here;
        // DireBattleManager.OnBattleBegin receives the battle instead. The matching OnBattleEnd
        // runs in SetMode when the next mode change leaves Battle.
        Mode = ClientGameMode.Battle;
        DireBattleManager.OnBattleBegin(battle);
        var panel = PanelManager.ShowPanel<BattleHudPanel>();
        HideAllHuds(panel);
    }

    private static void SetModeEditFighter(PitFighter fighter)
    {
        // Requires a fighter, since the editor panel is filled from it right after it is shown.
        if (fighter == null)
            throw new ArgumentNullException("fighter");

        Mode = ClientGameMode.EditFighter;
        // Other panels are only hidden temporarily. UpdateGameMode shows them again through
        // UnhideAllTemporaryHidden on the next applied mode change.
        PanelManager.TemporaryHideAll(null);

        var panel = PanelManager.ShowPanel<EditFighterHudPanel>();
        panel.Set(fighter);
        HideAllHuds(panel);
    }

    private static void HideAllHuds(SbPanel exclude)
    {
        // Each of the five mode panels is hidden only when it exists, is active, and is not the
        // panel passed in as exclude. That leaves exactly one of them visible after each mode
        // switch.
        var battleHud = PanelManager.GetPanel<BattleHudPanel>();
        if (exclude != battleHud && battleHud != null && battleHud.gameObject.activeSelf)
            battleHud.Hide();

        var dungeonHud = PanelManager.GetPanel<DungeonHudPanel>();
        if (exclude != dungeonHud && dungeonHud != null && dungeonHud.gameObject.activeSelf)
            dungeonHud.Hide();

        var editFighterHud = PanelManager.GetPanel<EditFighterHudPanel>();
        if (exclude != editFighterHud && editFighterHud != null && editFighterHud.gameObject.activeSelf)
            editFighterHud.Hide();

        var motdPanel = PanelManager.GetPanel<MotdPanel>();
        if (exclude != motdPanel && motdPanel != null && motdPanel.gameObject.activeSelf)
            motdPanel.Hide();

        var mainMenuPanel = PanelManager.GetPanel<MainMenuPanel>();
        if (exclude != mainMenuPanel && mainMenuPanel != null && mainMenuPanel.gameObject.activeSelf)
            mainMenuPanel.Hide();
    }

    #endregion

    #region METHODS : Main Unity Event Handlers

    protected override void OnManagerAwake()
    {
        // The canvas scaler is cached once here because OnManagerUpdate writes its reference
        // resolution on every frame.
        _canvasScaler = MyCanvas.gameObject.GetComponent<CanvasScaler>();

        // @@@ LAYERS

        LAYER_ID_Characters = LayerMask.NameToLayer(LAYER_NAME_Characters);
        LAYER_ID_WorldMap = LayerMask.NameToLayer(LAYER_NAME_WorldMap);
        LAYER_ID_DungeonNodes = LayerMask.NameToLayer(LAYER_NAME_DungeonNodes);
        LAYER_ID_BattleGrid = LayerMask.NameToLayer(LAYER_NAME_BattleGrid);

        // Shifting by the layer id gives a single-bit mask, so a layer with id 8 gives 256.
        LAYER_MASK_Characters = 1 << LAYER_ID_Characters;
        LAYER_MASK_WorldMap = 1 << LAYER_ID_WorldMap;
        LAYER_MASK_DungeonNodes = 1 << LAYER_ID_DungeonNodes;
        LAYER_MASK_BattleGrid = 1 << LAYER_ID_BattleGrid;



        // All four enter and exit events only request an update. UpdateGameMode then works out the
        // mode from the client's current state, so the event payloads are ignored and events that
        // arrive close together collapse into one change.
        MessageManager.Subscribe<BattleEnterEventArgs>(this, (e) => SetUpdateGameMode());
        MessageManager.Subscribe<BattleExitEventArgs>(this, (e) => SetUpdateGameMode());
        MessageManager.Subscribe<DungeonEnterEventArgs>(this, (e) => SetUpdateGameMode());
        MessageManager.Subscribe<DungeonExitEventArgs>(this, (e) => SetUpdateGameMode());
        // Fighter editor requests go through TryEditFighter, so they are refused while a battle
        // exists.
        MessageManager.Subscribe<ShowFighterEditorEventArgs>(this, (e) => TryEditFighter(e.Fighter));
        MessageManager.Subscribe<ShowQuestStoryEventArgs>(this, (e) => PanelManager.ShowPanel<StoryPanel>().Set(e.Story));
        MessageManager.Subscribe<ShowMailEventArgs>(this, (e) => Inspect(e.Mail));
        // Battle reports are only queued here. ShowNextBattleReport shows them one at a time,
        // oldest first, from OnManagerUpdate.
        MessageManager.Subscribe<ShowBattleReportEventArgs>(this, (e) => _pendingBattleReports.Add(e.Report));
        // Each event overwrites the remaining seconds rather than adding to them.
        // RefreshJimmyStatus counts the value down and shows the overlay while it is running.
        MessageManager.Subscribe<ShowJimmyEventArgs>(this, (e) => _jimmySeconds = e.Seconds);
    }

    protected override void OnManagerStart()
    {
        // Requests the first mode so the client reaches the message of the day, the main menu, a
        // dungeon or a battle. Because of the time gate the actual change happens on a later
        // frame.
        SetUpdateGameMode();
        DebugText.text = string.Empty;

        BadNetworkText.text = string.Empty;
        InactiveText.text = string.Empty;
        StatusBarSilversText.text = string.Empty;
        StatusBarSkullsText.text = string.Empty;
        StatusBarLocationText.text = string.Empty;
        JimmyStatusText.text = string.Empty;
        ToastTitle.text = string.Empty;
        ToastBody.text = string.Empty;
        // The toast starts hidden and empty. OnManagerUpdate enables it when the queue has an
        // entry.
        SbBehaviour.Disable(Toast.gameObject);
        // Keybinds must be loaded before the input callback below can do anything useful. Until
        // then every KeyCode field is 0, which is KeyCode.None, and so counts as unbound.
        RebuildKeybinds();
        // Keyboard handling is handed to PanelManager, which calls this method with its top panel
        // so that shortcuts can act on the panel in front.
        SbManager<PanelManager>.Instance.OnTestTopPanelKeyInputs = TestTopPanelKeyInputs; 

        // Mobile Settings
        if (SbConfigManager.IS_MOBILE)
        {
            var conf = SbConfigManager.GetConfig();
            // Only mobile builds apply the full-screen setting from config here.
            Screen.fullScreen = conf.MobileFullScreen;
        }
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        if (!IsLoadPending && !IsModeChangePending)
        {
            // Anything below 0.01 s counts as finished, so the next queued toast starts without
            // waiting for float drift to reach exactly zero.
            if (_toastFadeTime < 0.01f)
            {
                // See if we have any toasts to display
                if (_nextToastTitle.Count > 0)
                {
                    // A new toast lasts 3.5 s. The alpha formula below keeps it fully opaque until
                    // 1 s remains, then fades it linearly, so 0.4 s left gives alpha 0.4.
                    _toastFadeTime = 3.5f;
                    ToastTitle.text = _nextToastTitle[0];
                    ToastBody.text = _nextToastBody[0];
                    // Titles and bodies are parallel lists and are removed together at index 0, so
                    // the two stay aligned and toasts show in the order they were queued.
                    _nextToastTitle.RemoveAt(0);
                    _nextToastBody.RemoveAt(0);
                    SbBehaviour.Enable(Toast.gameObject, false);
                }
                else
                {
                    SbBehaviour.Disable(Toast.gameObject);
                }
            }
            else
            {
                _toastFadeTime -= Time.deltaTime;
                SbBehaviour.Enable(Toast.gameObject, false);
                Toast.alpha = _toastFadeTime >= 1f ? 1f : (_toastFadeTime <= 0f ? 0f : _toastFadeTime);
            }
        }

        // These refreshers run every frame, even during loads. Each applies its own guards, and
        // the UpdateGameMode call here is what finally applies deferred mode requests.
        var client = ClientManager.Client;
        RefreshJimmyStatus();
        RefreshNetworkInfo(client);
        RefreshDebugInfo();
        UpdateGameMode(client);
        UpdateStatusBar(client);
        RefreshInactiveInfo(); 
        ShowNextBattleReport();

        // Canvas Size
        var customSize = CanvasResolutionDefault * SbConfigManager.GetCanvasScale();
        // The default resolution is scaled by the user's canvas scale. A scale of 0.5 gives 960 by
        // 540, which is accepted. A scale of 0.2 gives 384 by 216, which is rejected: the previous
        // reference resolution stays and an error is logged on every frame it stays too small.
        if (customSize.x >= 400 && customSize.y >= 300)
        {
            _canvasScaler.referenceResolution = customSize;
        }
        else
        {
            Debug.LogError("UiManager.OnManagerUpdate: BAD CANVAS SIZE! "+ customSize);
        }
    }

    private void RefreshJimmyStatus()
    {
        var cm = ClientManager.Instance;
        // While the app is paused, nothing changes here. The countdown freezes and the overlay
        // stays in whatever state it was in.
        if (cm == null || cm.IsAppPaused) return;

        // The countdown is shown to one decimal place and stops at 0.1 s instead of 0, so it never
        // shows zero or a negative value before the overlay is hidden.
        if (_jimmySeconds > 0.1f)
        { 
            _jimmySeconds -= Time.deltaTime;
            SbBehaviour.Enable(JimmyOverlay, false);
            JimmyStatusText.text = "Shhh... No tears. Only dreams now.\n\nJimmies rustled...\n\n" + _jimmySeconds.ToString("0.0") + " Remaining";
        }
        else
        {
            SbBehaviour.Disable(JimmyOverlay); 
        }
    }

    private void ShowNextBattleReport()
    {
        // Reports wait while a load is pending, so a report panel is never opened in the middle of
        // a scene change.
        if (IsLoadPending) 
            return;

        if (_pendingBattleReports.Count <= 0) 
            return;

        var current = PanelManager.GetPanel<BattleReportPanel>();
        // Only one report is shown at a time. The next one waits until the report panel is closed
        // or holds no active report.
        if (current != null && current.gameObject.activeSelf && current.ActiveReport != null)
            return;

        // Removing the report from the queue before showing it means a report is shown once, even
        // if the panel fails to display it.
        var nextReport = _pendingBattleReports[0];
        _pendingBattleReports.RemoveAt(0);

        var panel = PanelManager.ShowPanel<BattleReportPanel>();
        panel.Set(nextReport);
    }

    private void UpdateStatusBar(ThePit.Logic.Client.IPitClient client)
    {
        if (client == null)
        {
            SbBehaviour.Disable(StatusBar);
            return;
        }
        var panel = PanelManager.GetTopPanel(false);
        // The panel currently on top decides whether the status bar shows. With no top panel, or
        // one flagged HideStatusBar, the bar is hidden.
        if (panel == null || panel.HideStatusBar)
        {
            SbBehaviour.Disable(StatusBar);
            return;
        }

        SbBehaviour.Enable(StatusBar, false);

        var myPlayer = client.MyPlayer;
        if (myPlayer == null)
        {
            StatusBarLocationText.text = string.Empty;
            StatusBarSilversText.text = string.Empty;
            StatusBarSkullsText.text = string.Empty;
        }
        else
        {
            // The format "#,0" adds digit grouping, so 12345 is shown as 12,345 under an English
            // culture. The separator follows the current culture.
            StatusBarSilversText.text = myPlayer.Money.Value.ToString("#,0") + " Silvers";
            StatusBarSkullsText.text = myPlayer.Crafting.Skull.ToString("#,0") + " Skulls";

            var battle = client.MyBattle;
            var node = client.SelectedNode;
            var dungeon = client.SelectedDungeon;
            // The location text prefers the battle name, then the selected dungeon node, then the
            // dungeon's name alone.
            if (battle != null)
            {
                StatusBarLocationText.text = battle.Name;
            }
            else if (node != null)
            {
                // Try to be descriptive, e.g.:   Catacombs [5,3] - Level 2 Map - Graveyard
                if (dungeon.Level <= 30 && dungeon.Level > 0)
                {
                    // Dungeon levels 1 to 30 get the extra "Level N Map" part. Any other level,
                    // including 0, shows only the dungeon name, the grid text and the node name.
                    StatusBarLocationText.text = dungeon.Name +  " " + node.GridDisplayText + " - Level "+ dungeon.Level+" Map - " + node.Name;
                }
                else
                {
                    StatusBarLocationText.text = dungeon.Name + " " + node.GridDisplayText + " - " + node.Name;
                }
            }
            else
            {
                StatusBarLocationText.text = dungeon == null ? string.Empty : dungeon.Name;
            }
        }
    }

    // TIMERS
    private float _badNetworkTimeout = -1f;
    /// <summary>
    /// A value of -1 means no ping has been read yet. The warning text reports that case as no
    /// network.
    /// </summary>
    private int _lastPing = -1;

    private void ClearBadNetwork()
    {
        // Turning the overlay off also removes the deadline, so the next bad stretch waits the
        // full grace period again.
        SbBehaviour.Disable(BadNetworkContainer);
        _badNetworkTimeout = -1f;
    }

    private void RefreshInactiveInfo()
    {
        var cm = ClientManager.Instance;
        if (cm == null) return;

        // InactiveDisconnectTime is shown while it is above zero. Once it reaches zero the exit
        // countdown is shown instead. The "0" format rounds both to whole seconds.
        if (cm.IsAppPaused)
        {
            SbBehaviour.Enable(InactiveContainer, false);
            if (cm.InactiveDisconnectTime > 0f)
            {
                InactiveText.text = "! INACTIVE " + cm.InactiveDisconnectTime.ToString("0") + " !";
            }
            else
            {
                InactiveText.text = "! INACTIVE EXIT " + cm.InactiveExitTime.ToString("0") + " !";
            }
        }
        else
        {
            SbBehaviour.Disable(InactiveContainer);
        }
    }

    private SbDebugInfo _debugInfo;

    private void RefreshDebugInfo()
    {
        // The debug info component is added to this object the first time it is needed, and cached
        // from then on.
        if (_debugInfo == null)
            _debugInfo = gameObject.GetOrAddComponent<SbDebugInfo>();

        var conf = SbConfigManager.GetConfig();
        if (!IsLoadPending)
        { 
            // Check if we're BOTTLENECKED and we should reduce quality settings.
            var quality = conf.Quality;
            // The quality drop happens at most once, because BottleneckTriggered is saved with the
            // config. It lowers MAX to MID and never raises the level.
            if (!quality.BottleneckTriggered && _debugInfo.IsBottlenecked)
            {
                quality.BottleneckTriggered = true;     // only once
                quality.Shadows = false;                // big CPU
                quality.CameraEffects = false;          // big CPU
                if (quality.Value >= SbQualityLevel.MAX)
                    quality.Value = SbQualityLevel.MID;

                SbConfigManager.Save();
                SbConfigManager.ApplyQualitySettings();
                PopupManager.Show("Quality Settings Changed", "Quality settings reduced to improve performance!\n\nMore options under Settings Menu -> Graphics");
            }
        }
        else
        {
            // While a load is pending the bottleneck test is reset, so the check above only judges
            // frames that fall outside loads.
            _debugInfo.ResetBottleneckTest();
        }

        if (conf.ShowDebugInfo)
        {
            SbBehaviour.Enable(DebugText.gameObject, false);
            // The ping shown is the last one read and is -1 until the first ping arrives. FPS is
            // rounded to a whole number.
            DebugText.text = _lastPing + " PING - " + _debugInfo.AverageFps.ToString("0") + " FPS - " + _debugInfo.MemoryUsed + " MEM";
        }        
        else
        {
            SbBehaviour.Disable(DebugText.gameObject);
        }
    }

    private void RefreshNetworkInfo(ThePit.Logic.Client.IPitClient client)
    {
        // Mot-D doesn't need network!
        if (Mode == ClientGameMode.Motd || client == null)
        {
            ClearBadNetwork();
        }
        else
        {
            if (client.IsConnected)
                _lastPing = client.Net.Ping;

            // Everything is fine!
            if (_lastPing >= 0 && _lastPing < 3000)
            {
                ClearBadNetwork();
            }
            else if (_badNetworkTimeout < 0f)
            {
                // Give client a chance to play with UI before we assume bad news bears
                _badNetworkTimeout = Time.time + 8f;
            }
            else if (Time.time >= _badNetworkTimeout)
            {
                SbBehaviour.Enable(BadNetworkContainer, false);

                BadNetworkText.text = _lastPing <= -1 ? "! NO NETWORK !" : "! NETWORK " + _lastPing + " PING !"; 
            }                        
        }
    }

    public static void ShowToast(string title, string body)
    {
        // Only toasts still in the queue are checked for duplicates. A toast identical to the one
        // currently shown can therefore be queued again. Both title and body must match for a
        // toast to be skipped.
        for (var i = 0; i < _nextToastTitle.Count; ++i)
        {
            if (_nextToastTitle[i] == title && _nextToastBody[i] == body)
                return; // Don't allow duplicates
        }

        _nextToastTitle.Add(title);
        _nextToastBody.Add(body);
    }
    /// <summary>
    /// These lists are static, so ShowToast can queue toasts before the manager instance exists.
    /// OnManagerUpdate takes items from index 0 of both lists together.
    /// </summary>
    private static readonly System.Collections.Generic.List<string> _nextToastTitle = new System.Collections.Generic.List<string>();
    private static readonly System.Collections.Generic.List<string> _nextToastBody = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Captures screenshot sometime between now and the next frame, saves to local device.
    /// Screenshot capture has been unoptimized on iOS and Android since Unity 4.3
    /// </summary>
    public static void TakeScreenshot()
    {
        // The file goes into Application.persistentDataPath and its name comes from
        // TimeHelper.GetFileNameTime, so captures taken at different times don't overwrite each
        // other.
        var filePath = System.IO.Path.Combine(Application.persistentDataPath, "screenshot_" + TimeHelper.GetFileNameTime() + ".png");
        Application.CaptureScreenshot(filePath);
    }

    #endregion

    #region PUBLIC METHODS : Scene and Data Change

    // @@@@

    public UnityEngine.Vector2 CanvasResolutionDefault = new UnityEngine.Vector2(1920, 1080);

    /// <summary>
    /// These inspector references are written to by OnManagerStart and the per-frame refreshers
    /// without null checks, so each must be assigned in the scene.
    /// </summary>
    public TextMeshProUGUI DebugText;

    public GameObject BadNetworkContainer;
    public TextMeshProUGUI BadNetworkText;

    public GameObject InactiveContainer;
    public TextMeshProUGUI InactiveText;

    public TextMeshProUGUI StatusBarSilversText;
    public TextMeshProUGUI StatusBarSkullsText;
    public TextMeshProUGUI StatusBarLocationText;
    public GameObject StatusBar;

    /// <summary>
    /// RefreshJimmyStatus shows this overlay while more than 0.1 s of _jimmySeconds remain, and
    /// writes the countdown text into JimmyStatusText.
    /// </summary>
    public GameObject JimmyOverlay;
    public TextMeshProUGUI JimmyStatusText;

    /// <summary>
    /// OnManagerUpdate enables this group and sets its alpha from _toastFadeTime. ToastTitle and
    /// ToastBody hold the toast currently shown.
    /// </summary>
    public CanvasGroup Toast;
    public TextMeshProUGUI ToastTitle;
    public TextMeshProUGUI ToastBody;

    /// <summary>
    /// Battle reports waiting to be displayed
    /// </summary>
    private readonly System.Collections.Generic.List<BattleReport> _pendingBattleReports = new System.Collections.Generic.List<BattleReport>();

    /// <summary>
    /// Seconds left before the current toast fades out
    /// </summary>
    private static float _toastFadeTime;

    /// <summary>
    /// UpdateGameMode reads this canvas. TestTopPanelKeyInputs turns it off while the
    /// hide-interface key is held, and UpdateGameMode turns it back on.
    /// </summary>
    public Canvas MyCanvas;

    private CanvasScaler _canvasScaler;
    /// <summary>
    /// Set by the ShowJimmyEventArgs subscription and reduced by deltaTime in RefreshJimmyStatus.
    /// Nothing else changes it.
    /// </summary>
    private float _jimmySeconds;

    #endregion

    #region KEYBOARD SHORTCUTS

// ReSharper disable InconsistentNaming
    static KeyCode KeyUiClosePanel2;                // Escape (Secondary)
    static KeyCode KeyUiMainMenu2;                  // Main Menu (Secondary)
    static KeyCode KeyUiWorldChat;                  // Quick Chat
    static KeyCode KeyUiChatReply;                  // Chat - Reply to Private conversation
    /// <summary>
    /// Each field holds whatever key RebuildKeybinds got from the config. KeyCode.None disables a
    /// shortcut, because every poll checks for None before calling Input.
    /// </summary>
    static KeyCode KeyUiChatBattle;
    static KeyCode KeyUiChatTeam;
    static KeyCode KeyUiChatGuild;
    static KeyCode KeyUiMySquads;
    static KeyCode KeyUiMyFighters;
    static KeyCode KeyUiMyItems;
    static KeyCode KeyUiMyPlayer;
    static KeyCode KeyUiMyCrafting;
    static KeyCode KeyUiSearchMenu;
    static KeyCode KeyUiTheMarket;
    static KeyCode KeyUiTheWorldMap;
    static KeyCode KeyUiTerritoryLeaderboard;
    static KeyCode KeyUiTournament;
    static KeyCode KeyUiQuests;
    static KeyCode KeyUiMyGuild;
    static KeyCode KeyUiHelp;
    static KeyCode KeyUiScreenshot;
    static KeyCode KeyUiHideInterface;

    /// <summary>
    /// Each zoom direction has two keys, and holding either one counts, through IsPressingZoomIn
    /// and IsPressingZoomOut.
    /// </summary>
    static KeyCode KeyZoomIn;
    static KeyCode KeyZoomIn2;
    static KeyCode KeyZoomOut;
    static KeyCode KeyZoomOut2;

    /// <summary>
    /// The map keys share defaults with the battle keys, such as W, A, S, D and Alpha1, without
    /// clashing. TestTopPanelKeyInputs polls only one of the two sets, chosen by Mode, and each set
    /// also requires its own HUD to be on top.
    /// </summary>
    static KeyCode KeyMapNorth;
    static KeyCode KeyMapSouth;
    static KeyCode KeyMapWest;
    static KeyCode KeyMapEast;
    static KeyCode KeyMapActiveSquadMenu;
    static KeyCode KeyMapSquadSearch;
    static KeyCode KeyMapSquadGuard;
    static KeyCode KeyMapSquadFighters;
    static KeyCode KeyMapSquadCaptureTerritory;
    static KeyCode KeyMapCancelSquadAction;
    static KeyCode KeyMapSelectSquad1;
    static KeyCode KeyMapSelectSquad2;
    static KeyCode KeyMapSelectSquad3;
    static KeyCode KeyMapSelectSquad4;
    static KeyCode KeyMapSelectSquad5;
    static KeyCode KeyMapSelectSquad6;
    static KeyCode KeyMapSelectSquad7;
    static KeyCode KeyMapSelectSquad8;

    static KeyCode KeyBattleForward;
    static KeyCode KeyBattleBackward;
    static KeyCode KeyBattleLeft;
    static KeyCode KeyBattleRight;
    static KeyCode KeyBattleTurnLeft;
    static KeyCode KeyBattleTurnRight;
    static KeyCode KeyBattleDash2;
    static KeyCode KeyBattleDash3;
    static KeyCode KeyBattleDash4;
    static KeyCode KeyBattleDash5;
    static KeyCode KeyBattleAttackMainhand;
    static KeyCode KeyBattleAttackOffhand;
    static KeyCode KeyBattleAttackOnlyMainhand;
    static KeyCode KeyBattleAttackOnlyOffhand;
    static KeyCode KeyBattleOpenRestPanel;
    static KeyCode KeyBattleWait1;
    static KeyCode KeyBattleWait3;
    static KeyCode KeyBattleRest5;
    static KeyCode KeyBattleRest10;
    static KeyCode KeyBattleGuard5;
    static KeyCode KeyBattleGuard10;
    static KeyCode KeyBattleCameraMode;


    /// <summary>
    /// Full Screen Chat Mode: chat opens in the chat panel instead of the quick chat bar
    /// </summary>
    public static bool FullScreenChat { get; set; }

    /// <summary>
    /// True for any frame that the player is zooming in with keyboard
    /// </summary>
    public static bool IsPressingZoomIn()
    {
        // Uses GetKey rather than GetKeyDown, so this is true on every frame the key is held. The
        // zoom callers multiply by deltaTime or zoom continuously.
        return (KeyZoomIn != KeyCode.None && Input.GetKey(KeyZoomIn))
            || (KeyZoomIn2 != KeyCode.None && Input.GetKey(KeyZoomIn2));
    }

    /// <summary>
    /// True for any frame that the player is zooming out with the keyboard
    /// </summary>
    public static bool IsPressingZoomOut()
    {
        return (KeyZoomOut != KeyCode.None && Input.GetKey(KeyZoomOut))
            || (KeyZoomOut2 != KeyCode.None && Input.GetKey(KeyZoomOut2));
    }

// ReSharper restore InconsistentNaming


    /// <summary>
    /// Invoked each frame to see any buttons were pressed!
    /// </summary>
    /// <param name="topPanel"></param>
    private static void TestTopPanelKeyInputs(SbPanel topPanel)
    {
        // A number entry panel on top gets the keys first. If it handles them, this frame does
        // nothing more, not even the hide-interface check.
        var numPad = topPanel as NumberEntryPanel;
        if (numPad != null)
        {
            if (numPad.TestKeyInputs())
                return;
        }
        
        // PRESSING THE BATON
        var canvas = Instance == null ? null : Instance.MyCanvas;
        // The interface is hidden only while the key is held. Releasing it turns the canvas on
        // again, and this part runs even during loads.
        var isCanvasOn = (KeyUiHideInterface == KeyCode.None || !Input.GetKey(KeyUiHideInterface));
        if (canvas != null && canvas.enabled != isCanvasOn)
        {
            canvas.enabled = isCanvasOn;
        }

        // All shortcuts below are ignored while a load or mode change is pending, so a key can't
        // open panels on top of a scene that is being replaced.
        if (IsLoadPending || IsModeChangePending) return;

        // ---------------

        // 0.  Check for general CLOSE and MAIN MENU even if popups are hidden.
        if (KeyUiClosePanel2 != KeyCode.None && Input.GetKeyDown(KeyUiClosePanel2))
        {
            topPanel.OnEscapePressed();
        }
        else if (KeyUiMainMenu2 != KeyCode.None && Input.GetKeyDown(KeyUiMainMenu2))
        {
            ToggleMainMenuPanel();
        }

        // Generic Control +++++++++++++++++++++

        else if (KeyUiWorldChat != KeyCode.None && Input.GetKeyDown(KeyUiWorldChat))
        {
            // The global shortcuts form one if-else chain, so only one of them fires per frame. If
            // Space and X go down on the same frame, only world chat opens.
            BeginChat(ChatFilterType.World);
        }
        else if (KeyUiChatReply != KeyCode.None && Input.GetKeyDown(KeyUiChatReply))
        {
            ReplyLastPrivateChat();
        }
        else if (KeyUiChatBattle != KeyCode.None && Input.GetKeyDown(KeyUiChatBattle))
        {
            BeginChat(ChatFilterType.Battle);
        }
        else if (KeyUiChatTeam != KeyCode.None && Input.GetKeyDown(KeyUiChatTeam))
        {
            BeginChat(ChatFilterType.Team);
        }
        else if (KeyUiChatGuild != KeyCode.None && Input.GetKeyDown(KeyUiChatGuild))
        {
            BeginChat(ChatFilterType.Guild);
        }
        else if (KeyUiMySquads != KeyCode.None && Input.GetKeyDown(KeyUiMySquads))
        {
            ToggleMySquadsPanel();
        }
        else if (KeyUiMyFighters != KeyCode.None && Input.GetKeyDown(KeyUiMyFighters))
        {
            ToggleMyFightersPanel();
        }
        else if (KeyUiMyItems != KeyCode.None && Input.GetKeyDown(KeyUiMyItems))
        {
            ToggleMyItemsPanel();
        }
        else if (KeyUiMyPlayer != KeyCode.None && Input.GetKeyDown(KeyUiMyPlayer))
        {
            ToggleMyPlayerPanel();
        }
        else if (KeyUiMyCrafting != KeyCode.None && Input.GetKeyDown(KeyUiMyCrafting))
        {
            ToggleMyCraftingPanel();
        }
        else if (KeyUiMyGuild != KeyCode.None && Input.GetKeyDown(KeyUiMyGuild))
        {
            ToggleMyGuildPanel();
        }
        else if (KeyUiTheMarket != KeyCode.None && Input.GetKeyDown(KeyUiTheMarket))
        {
            ToggleMarketPanel();
        }
        else if (KeyUiTheWorldMap != KeyCode.None && Input.GetKeyDown(KeyUiTheWorldMap))
        {
            // The world map opens centred on the selected dungeon, or closes if it is already
            // visible.
            ToggleWorldMap(ClientManager.SelectedDungeon);
        }
        else if (KeyUiTerritoryLeaderboard != KeyCode.None && Input.GetKeyDown(KeyUiTerritoryLeaderboard))
        {
            ToggleTerritoryLeaderboardPanel();
        }
        else if (KeyUiTournament != KeyCode.None && Input.GetKeyDown(KeyUiTournament))
        {
            ToggleTournamentPanel();
        }
        else if (KeyUiQuests != KeyCode.None && Input.GetKeyDown(KeyUiQuests))
        {
            ToggleQuestPanel();
        }
        else if (KeyUiSearchMenu != KeyCode.None && Input.GetKeyDown(KeyUiSearchMenu))
        {
            ToggleSearchPanel();
        }
        else if (KeyUiHelp != KeyCode.None && Input.GetKeyDown(KeyUiHelp))
        {
            ToggleHelpPanel();
        }
        else if (KeyUiScreenshot != KeyCode.None && Input.GetKeyDown(KeyUiScreenshot))
        {
            TakeScreenshot();
        }

        // Generic Map Control (Also arrow keys) +++++++++++++
        else if (KeyMapActiveSquadMenu != KeyCode.None && Input.GetKeyDown(KeyMapActiveSquadMenu))
        {
            // The map-only shortcuts here act on ClientManager.SelectedSquad. The inspect toggles
            // ignore a null squad.
            ToggleInspectSquad(ClientManager.SelectedSquad);
        }
        else if (KeyMapSquadFighters != KeyCode.None && Input.GetKeyDown(KeyMapSquadFighters))
        {
            ToggleInspectSquadFighters(ClientManager.SelectedSquad);
        }
        else if (KeyMapSquadCaptureTerritory != KeyCode.None && Input.GetKeyDown(KeyMapSquadCaptureTerritory))
        {
            ClientManager.Client.DoSquadCaptureTerritory(ClientManager.SelectedSquad, true);
        }

        // The mode-specific keys are checked after the global chain and regardless of its result.
        // A key bound in both places can therefore fire a global shortcut and a mode action on the
        // same frame.
        switch (Mode)
        {
            case ClientGameMode.Battle:
                {
                    ProcessBattleKeys(topPanel);
                    break;
                }

            case ClientGameMode.Dungeon:
            {
                ProcessMapKeys(topPanel);
                break;
            }
        }
    }

    private static void ProcessBattleKeys(SbPanel topPanel)
    {
        var panel = topPanel as BattleHudPanel;
        // Battle keys act only when the battle HUD is the top panel, so any panel opened over it
        // blocks movement and attack keys.
        if (panel == null)
            return;
        if (KeyBattleForward != KeyCode.None && Input.GetKeyDown(KeyBattleForward))
        {
            panel.OnClick_Forward();
        }
        else if (KeyBattleBackward != KeyCode.None && Input.GetKeyDown(KeyBattleBackward))
        {
            panel.OnClick_Backward();
        }
        else if (KeyBattleLeft != KeyCode.None && Input.GetKeyDown(KeyBattleLeft))
        {
            panel.OnClick_Left();
        }
        else if (KeyBattleRight != KeyCode.None && Input.GetKeyDown(KeyBattleRight))
        {
            panel.OnClick_Right();
        }
        else if (KeyBattleTurnLeft != KeyCode.None && Input.GetKeyDown(KeyBattleTurnLeft))
        {
            panel.OnClick_TurnLeft();
        }
        else if (KeyBattleTurnRight != KeyCode.None && Input.GetKeyDown(KeyBattleTurnRight))
        {
            panel.OnClick_TurnRight();
        }
        else if (KeyBattleDash2 != KeyCode.None && Input.GetKeyDown(KeyBattleDash2))
        {
            panel.OnClick_Dash2();
        }
        else if (KeyBattleDash3 != KeyCode.None && Input.GetKeyDown(KeyBattleDash3))
        {
            panel.OnClick_Dash3();
        }
        else if (KeyBattleDash4 != KeyCode.None && Input.GetKeyDown(KeyBattleDash4))
        {
            panel.OnClick_Dash4();
        }
        else if (KeyBattleDash5 != KeyCode.None && Input.GetKeyDown(KeyBattleDash5))
        {
            panel.OnClick_Dash5();
        }
        else if (KeyBattleAttackMainhand != KeyCode.None && Input.GetKeyDown(KeyBattleAttackMainhand))
        {
            panel.OnClick_Weapon1();
        }
        else if (KeyBattleAttackOffhand != KeyCode.None && Input.GetKeyDown(KeyBattleAttackOffhand))
        {
            panel.OnClick_Weapon2();
        }
        else if (KeyBattleAttackOnlyMainhand != KeyCode.None && Input.GetKeyDown(KeyBattleAttackOnlyMainhand))
        {
            // The two "ONLY" attack keys call DoAction with the Alt variants of the hand actions
            // directly, instead of going through the panel's weapon click handlers.
            panel.DoAction(FighterAction.UseMainHand_Alt);
        }
        else if (KeyBattleAttackOnlyOffhand != KeyCode.None && Input.GetKeyDown(KeyBattleAttackOnlyOffhand))
        {
            panel.DoAction(FighterAction.UseOffhand_Alt);
        }
        else if (KeyBattleOpenRestPanel != KeyCode.None && Input.GetKeyDown(KeyBattleOpenRestPanel))
        {
            panel.ToggleRestDialog();
        }
        else if (KeyBattleWait1 != KeyCode.None && Input.GetKeyDown(KeyBattleWait1))
        {
            panel.OnClick_Wait1();
        }
        else if (KeyBattleWait3 != KeyCode.None && Input.GetKeyDown(KeyBattleWait3))
        {
            panel.OnClick_Wait3();
        }
        else if (KeyBattleRest5 != KeyCode.None && Input.GetKeyDown(KeyBattleRest5))
        {
            panel.OnClick_Rest5();
        }
        else if (KeyBattleRest10 != KeyCode.None && Input.GetKeyDown(KeyBattleRest10))
        {
            panel.OnClick_Rest10();
        }
        else if (KeyBattleGuard5 != KeyCode.None && Input.GetKeyDown(KeyBattleGuard5))
        {
            panel.OnClick_Guard5();
        }
        else if (KeyBattleGuard10 != KeyCode.None && Input.GetKeyDown(KeyBattleGuard10))
        {
            panel.OnClick_Guard10();
        }
        else if (KeyBattleCameraMode != KeyCode.None && Input.GetKeyDown(KeyBattleCameraMode))
        {
            panel.OnClick_CameraMode();
        }

        // Zooming is checked separately from the action chain, so zoom and an action can happen on
        // the same frame. If both zoom keys are held, zoom in wins.
        if (IsPressingZoomIn())
        {
            DireCameraManager.ZoomBattleCam(Time.deltaTime);
        }
        else if (IsPressingZoomOut())
        {
            DireCameraManager.ZoomBattleCam(-Time.deltaTime);
        }
    }

    /// <summary>
    /// Remembers whether a keyboard zoom was active on the last map frame, so DungeonStopZoom is
    /// called only once, on the first frame after both zoom keys are released.
    /// </summary>
    private static bool _wasZoomingDungeon;
        
    private static void ProcessMapKeys(SbPanel topPanel)
    {
        var squad = ClientManager.SelectedSquad;
        // Map keys need a selected squad and the dungeon HUD on top. Otherwise the method returns
        // before polling anything, zoom included.
        if (squad == null)
            return;

        var panel = topPanel as DungeonHudPanel;
        if (panel == null)
            return;

        if (KeyMapNorth != KeyCode.None && Input.GetKeyDown(KeyMapNorth))
        {
            panel.OnClick_North();
        }
        else if (KeyMapSouth != KeyCode.None && Input.GetKeyDown(KeyMapSouth))
        {
            panel.OnClick_South();
        }
        else if (KeyMapWest != KeyCode.None && Input.GetKeyDown(KeyMapWest))
        {
            panel.OnClick_West();
        }
        else if (KeyMapEast != KeyCode.None && Input.GetKeyDown(KeyMapEast))
        {
            panel.OnClick_East();
        }
        else if (KeyMapSquadSearch != KeyCode.None && Input.GetKeyDown(KeyMapSquadSearch))
        {
            DireDungeonManager.DoSquadSearch(squad);
        }
        else if (KeyMapSquadGuard != KeyCode.None && Input.GetKeyDown(KeyMapSquadGuard))
        {
            DireDungeonManager.DoSquadGuard(squad);
        }
        else if (KeyMapCancelSquadAction != KeyCode.None && Input.GetKeyDown(KeyMapCancelSquadAction))
        {
            DireDungeonManager.DoSquadCancelActions(squad);
        }
        else if (KeyMapSelectSquad1 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad1))
        {
            // The squad keys 1 to 8 pass the indices 0 to 7 to TrySelectMySquad.
            panel.TrySelectMySquad(0);
        }
        else if (KeyMapSelectSquad2 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad2))
        {
            panel.TrySelectMySquad(1);
        }
        else if (KeyMapSelectSquad3 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad3))
        {
            panel.TrySelectMySquad(2);
        }
        else if (KeyMapSelectSquad4 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad4))
        {
            panel.TrySelectMySquad(3);
        }
        else if (KeyMapSelectSquad5 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad5))
        {
            panel.TrySelectMySquad(4);
        }
        else if (KeyMapSelectSquad6 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad6))
        {
            panel.TrySelectMySquad(5);
        }
        else if (KeyMapSelectSquad7 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad7))
        {
            panel.TrySelectMySquad(6);
        }
        else if (KeyMapSelectSquad8 != KeyCode.None && Input.GetKeyDown(KeyMapSelectSquad8))
        {
            panel.TrySelectMySquad(7);
        }

        if (IsPressingZoomIn())
        {
            _wasZoomingDungeon = true;
            DireCameraManager.DungeonZoomIn();
        }
        else if (IsPressingZoomOut())
        {
            _wasZoomingDungeon = true;
            DireCameraManager.DungeonZoomOut();
        }
        else if (_wasZoomingDungeon)
        {
            _wasZoomingDungeon = false;
            DireCameraManager.DungeonStopZoom();
        }
    }

    /// <summary>
    /// Update Keys
    /// </summary>
    private static void RebuildKeybinds()
    {
        // Without a keybinding config the fields keep their previous values and no shortcut
        // changes.
        var keybinds = SbConfigManager.GetKeybinds();
        if (keybinds == null)
        {
            Debug.LogError("UiManager.RebuildKeybinds -- KeyBindingConfig was NULL!");
            return;
        }

        // The sortOrder counter gives each binding its sort order in declaration order, and the list is
        // sorted by it at the end. Inserting a line renumbers every binding after it.
        var sortOrder = 0;
        KeyUiHelp               = keybinds.TryInit(null, "Help", sortOrder++, KeyCode.F1, false);
        // Calls whose result is discarded, such as this one, give no field here to poll. They
        // still use up a sortOrder value, so they keep their place in the ordered list.
        keybinds.TryInit(null,  "Main Menu", sortOrder++, KeyCode.Tab, true);
        KeyUiMainMenu2          = keybinds.TryInit(null, "Main Menu (2)", sortOrder++, KeyCode.Mouse4, false);
        keybinds.TryInit(null,  "Settings / Close Panel", sortOrder++, KeyCode.Escape, true);
        KeyUiClosePanel2        = keybinds.TryInit(null, "Settings / Close Panel (2)", sortOrder++, KeyCode.Mouse3, false);
        keybinds.TryInit(null,  "Quick Chat", sortOrder++, KeyCode.KeypadEnter, true);
        KeyUiWorldChat          = keybinds.TryInit(null, "Chat: World", sortOrder++, KeyCode.Space, false);
        keybinds.TryInit(null,  "Move Squad", sortOrder++, KeyCode.Mouse0, true);
        keybinds.TryInit(null,  "Move All Squads", sortOrder++, KeyCode.Mouse1, true);
        KeyZoomIn               = keybinds.TryInit(null, "Zoom In", sortOrder++, KeyCode.KeypadPlus, false);
        KeyZoomIn2              = keybinds.TryInit(null, "Zoom In (2)", sortOrder++, KeyCode.Equals, false);
        KeyZoomOut              = keybinds.TryInit(null, "Zoom Out", sortOrder++, KeyCode.KeypadMinus, false);
        KeyZoomOut2             = keybinds.TryInit(null, "Zoom Out (2)", sortOrder++, KeyCode.Minus, false);
        KeyUiMySquads           = keybinds.TryInit(null, "My Squads", sortOrder++, KeyCode.X, false);
        KeyUiMyFighters         = keybinds.TryInit(null, "My Fighters", sortOrder++, KeyCode.F, false);
        KeyUiMyItems            = keybinds.TryInit(null, "My Items", sortOrder++, KeyCode.I, false);
        KeyUiMyPlayer           = keybinds.TryInit(null, "My Player", sortOrder++, KeyCode.P, false);
        KeyUiMyCrafting         = keybinds.TryInit(null, "My Crafting", sortOrder++, KeyCode.C, false);
        KeyUiMyGuild            = keybinds.TryInit(null, "My Guild", sortOrder++, KeyCode.G, false);
        KeyUiSearchMenu         = keybinds.TryInit(null, "Find Players", sortOrder++, KeyCode.L, false);
        KeyUiTheMarket          = keybinds.TryInit(null, "The Market", sortOrder++, KeyCode.K, false);
        KeyUiTheWorldMap        = keybinds.TryInit(null, "The World Map", sortOrder++, KeyCode.M, false);
        KeyUiTerritoryLeaderboard = keybinds.TryInit(null, "Territory Leaderboard", sortOrder++, KeyCode.H, false);
        KeyUiTournament         = keybinds.TryInit(null, "Tournaments", sortOrder++, KeyCode.Z, false);
        KeyUiQuests             = keybinds.TryInit(null, "My Quests", sortOrder++, KeyCode.J, false);
        KeyUiChatReply          = keybinds.TryInit(null, "Chat: Reply to Private", sortOrder++, KeyCode.R, false);
        KeyUiChatBattle         = keybinds.TryInit(null, "Chat: Battle", sortOrder++, KeyCode.Y, false);
        KeyUiChatTeam           = keybinds.TryInit(null, "Chat: Team", sortOrder++, KeyCode.T, false);
        KeyUiChatGuild          = keybinds.TryInit(null, "Chat: Guild", sortOrder++, KeyCode.U, false);
        KeyUiScreenshot         = keybinds.TryInit(null, "Take Screenshot", sortOrder++, KeyCode.F12, false);
        KeyUiHideInterface      = keybinds.TryInit(null, "Hide Interface", sortOrder++, KeyCode.F11, false);

        KeyMapNorth             = keybinds.TryInit("Map", "Move Squad North", sortOrder++, KeyCode.W, false);
        KeyMapSouth             = keybinds.TryInit("Map", "Move Squad South", sortOrder++, KeyCode.S, false);
        KeyMapWest              = keybinds.TryInit("Map", "Move Squad West", sortOrder++, KeyCode.A, false);
        KeyMapEast              = keybinds.TryInit("Map", "Move Squad East", sortOrder++, KeyCode.D, false);
        KeyMapActiveSquadMenu   = keybinds.TryInit("Map", "Active Squad Menu", sortOrder++, KeyCode.O, false);
        KeyMapSquadSearch       = keybinds.TryInit("Map", "Active Squad Search", sortOrder++, KeyCode.V, false);
        KeyMapSquadGuard        = keybinds.TryInit("Map", "Active Squad Guard", sortOrder++, KeyCode.B, false);
        KeyMapSquadFighters     = keybinds.TryInit("Map", "Active Squad Fighters", sortOrder++, KeyCode.N, false);
        KeyMapSquadCaptureTerritory = keybinds.TryInit("Map", "Active Squad Territory", sortOrder++, KeyCode.Comma, false);
        KeyMapCancelSquadAction = keybinds.TryInit("Map", "Squad Cancel Action", sortOrder++, KeyCode.Backspace, false);
        KeyMapSelectSquad1      = keybinds.TryInit("Map", "Select Squad 1", sortOrder++, KeyCode.Alpha1, false);
        KeyMapSelectSquad2      = keybinds.TryInit("Map", "Select Squad 2", sortOrder++, KeyCode.Alpha2, false);
        KeyMapSelectSquad3      = keybinds.TryInit("Map", "Select Squad 3", sortOrder++, KeyCode.Alpha3, false);
        KeyMapSelectSquad4      = keybinds.TryInit("Map", "Select Squad 4", sortOrder++, KeyCode.Alpha4, false);
        KeyMapSelectSquad5      = keybinds.TryInit("Map", "Select Squad 5", sortOrder++, KeyCode.Alpha5, false);
        KeyMapSelectSquad6      = keybinds.TryInit("Map", "Select Squad 6", sortOrder++, KeyCode.Alpha6, false);
        KeyMapSelectSquad7      = keybinds.TryInit("Map", "Select Squad 7", sortOrder++, KeyCode.Alpha7, false);
        KeyMapSelectSquad8      = keybinds.TryInit("Map", "Select Squad 8", sortOrder++, KeyCode.Alpha8, false);

        KeyBattleForward        = keybinds.TryInit("Battle", "Forward", sortOrder++, KeyCode.W, false);
        KeyBattleBackward       = keybinds.TryInit("Battle", "Backward", sortOrder++, KeyCode.S, false);
        KeyBattleLeft           = keybinds.TryInit("Battle", "Left", sortOrder++, KeyCode.A, false);
        KeyBattleRight          = keybinds.TryInit("Battle", "Right", sortOrder++, KeyCode.D, false);
        KeyBattleTurnLeft       = keybinds.TryInit("Battle", "Turn Left", sortOrder++, KeyCode.Q, false);
        KeyBattleTurnRight      = keybinds.TryInit("Battle", "Turn Right", sortOrder++, KeyCode.E, false);
        KeyBattleDash2          = keybinds.TryInit("Battle", "Dash 2", sortOrder++, KeyCode.F5, false);
        KeyBattleDash3          = keybinds.TryInit("Battle", "Dash 3", sortOrder++, KeyCode.F6, false);
        KeyBattleDash4          = keybinds.TryInit("Battle", "Dash 4", sortOrder++, KeyCode.F7, false);
        KeyBattleDash5          = keybinds.TryInit("Battle", "Dash 5", sortOrder++, KeyCode.F8, false);
        KeyBattleAttackMainhand = keybinds.TryInit("Battle", "Attack Main Hand", sortOrder++, KeyCode.Alpha1, false);
        KeyBattleAttackOffhand  = keybinds.TryInit("Battle", "Attack Offhand", sortOrder++, KeyCode.Alpha2, false);
        KeyBattleAttackOnlyMainhand = keybinds.TryInit("Battle", "Attack Main Hand ONLY", sortOrder++, KeyCode.Alpha9, false);
        KeyBattleAttackOnlyOffhand  = keybinds.TryInit("Battle", "Attack Offhand ONLY", sortOrder++, KeyCode.Alpha0, false);
        KeyBattleOpenRestPanel  = keybinds.TryInit("Battle", "Open Rest Dialog", sortOrder++, KeyCode.Keypad0, false);
        KeyBattleWait1          = keybinds.TryInit("Battle", "Wait 1 Turn", sortOrder++, KeyCode.Keypad3, false);
        KeyBattleWait3          = keybinds.TryInit("Battle", "Wait 3 Turns", sortOrder++, KeyCode.Keypad1, false);
        KeyBattleRest5          = keybinds.TryInit("Battle", "Rest 5 Turns", sortOrder++, KeyCode.Keypad9, false);
        KeyBattleRest10         = keybinds.TryInit("Battle", "Rest 10 Turns", sortOrder++, KeyCode.Keypad7, false);
        KeyBattleGuard5         = keybinds.TryInit("Battle", "Guard 5 Turns", sortOrder++, KeyCode.Keypad6, false);
        KeyBattleGuard10        = keybinds.TryInit("Battle", "Guard 10 Turns", sortOrder++, KeyCode.Keypad4, false);
        KeyBattleCameraMode     = keybinds.TryInit("Battle", "Next Camera Mode", sortOrder++, KeyCode.Period, false);

        // Values are reordered by SortOrder on every rebuild. OrderBy is stable, so equal orders
        // keep their previous relative positions.
        keybinds.Values = keybinds.Values.OrderBy(o1 => o1.SortOrder).ToArray();

        if (keybinds.HasChanged)
        {
            // The changed flag is cleared before saving, and the config is saved only when a
            // TryInit call or an earlier Set marked it as changed.
            keybinds.SetHasChanged(false);
            SbConfigManager.Save();
        }
    }

    public static void ChangeKeybind(KeyBinding binding, KeyCode key)
    {
        // Any failure while setting or rebuilding is logged and swallowed, so a bad binding can't
        // break the settings UI that calls this.
        try
        {
            var keyBindings = SbConfigManager.GetKeybinds();
            keyBindings.Set(binding, key);
            // Rebuilding copies the new key into the static fields, so it takes effect on the next
            // frame's poll.
            RebuildKeybinds();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public static void ResetKeybinds()
    {
        var keyBindings = SbConfigManager.GetKeybinds();
        // After clearing, the rebuild passes the default keys listed in RebuildKeybinds to TryInit
        // for every entry.
        keyBindings.Clear();
        RebuildKeybinds();
    }

    #endregion

    #region METHODS : General Purpose

    public static void Inspect(DungeonRelic relic)
    {
        // Every Inspect overload follows the same pattern: ignore null, show the matching panel,
        // and pass it the value through Set.
        if (relic == null) return;
        var panel = PanelManager.ShowPanel<RelicActionsPanel>();
        panel.Set(relic);
    }

    public static void Inspect(DungeonResource resource)
    {
        if (resource == null) return;
        var panel = PanelManager.ShowPanel<ResourceActionsPanel>();
        panel.Set(resource);
    }

    /// <summary>
    /// When user clicks on a store item, inventory item, chat link to an item, etc.
    /// </summary>
    public static void Inspect(PitItem value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<ItemInspectPanel>();
        panel.Set(value);
    }

    /// <summary>
    /// When user clicks on a chat link to a gate, wormhole, guild HQ, etc.
    /// </summary>
    public static void Inspect(PitDungeon value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<DungeonActionsPanel>();
        panel.Set(value);
    }

    /// <summary>
    /// When user clicks on a store fighter, inventory fighter, chat link to a fighter, etc.
    /// </summary>
    public static void Inspect(PitFighter value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<FighterInspectPanel>();
        panel.Set(value);
    }

    public static void InspectFighters(PitSquad squad)
    {
        if (squad == null) return;
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetSquad(squad);
    }

    public static void ToggleInspectSquadFighters(PitSquad squad)
    {
        if (squad == null) return;

        // If the panel is already on top, this closes it and shows nothing else. If it is open
        // below other panels, it is shown again for the given squad.
        if (PanelManager.TryHideIfOnTop<FighterListPanel>())
            return;

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetSquad(squad);
    }

    /// <summary>
    /// When user clicks on an external HTTPS Url chat link
    /// </summary>
    public static void Inspect(UrlChatLink value)
    {
        if (value == null) return;
        SbConfigManager.ShowUrl(value.Url);
    }
    
    /// <summary>
    /// Searches for an associated UI method for a given object.
    /// </summary>
    public static bool Inspect(object obj)
    {
        if (obj == null)
            return false;

        // The type checks run in order and the first match wins. An object of any type not listed
        // returns false so the caller can fall back to other handling.
        if (obj is UrlChatLink)
            Inspect((UrlChatLink) obj);
        else if (obj is PitFighter) Inspect((PitFighter)obj);
        else if (obj is PitItem) Inspect((PitItem)obj);
        else if (obj is PitPlayer) Inspect((PitPlayer)obj);
        else if (obj is PitGuild) Inspect((PitGuild)obj);
        else if (obj is PitSquad) Inspect((PitSquad)obj);
        else if (obj is PitDungeon) Inspect((PitDungeon)obj);
        else if (obj is PitQuest) Inspect((PitQuest)obj);
        else if (obj is DungeonRelic) Inspect((DungeonRelic)obj);
        else if (obj is DungeonResource) Inspect((DungeonResource)obj);
        else return false;

        return true;
    }

    /// <summary>
    /// Show chat panel/box on the given channel
    /// </summary>
    public static void BeginChat(ChatFilterType channel)
    {
        // The chat box is opened with the input focused, and the channel is set only when ShowChat
        // returned an input. With no client or player nothing happens.
        var input = ShowChat(true);
        if (input != null)
            input.Channel = channel;
    }

    /// <summary>
    /// Opens chat prepared for a private message to the given player
    /// </summary>
    public static void BeginPrivateChat(PitPlayer player)
    {
        if (player == null) return;
        // Opens chat without focusing it first. PreparePrivate then sets the chat up for the
        // chosen player.
        var input = ShowChat(false);
        if (input != null)
            input.PreparePrivate(player);
    }

    /// <summary>
    /// Invoked by the chat reply shortcut
    /// </summary>
    public static void ReplyLastPrivateChat()
    {
        // The reply shortcut leaves it to the chat input's own reply handler to pick the
        // conversation.
        var input = ShowChat(false);
        if (input != null)
            input.OnClick_Reply();
    }

    /// <summary>
    /// Input linkable object to chat; returns true if it was handled
    /// </summary>
    public static bool LinkInChat(object obj)
    {
        // Each as-cast gives null for the wrong type, and every overload returns false on null, so
        // the chain falls through until one type matches. A URL link opens in the browser instead
        // of being inserted into chat.
        if (LinkInChat(obj as UrlChatLink))
            return true;
        if (LinkInChat(obj as PitObject))
            return true;
        if (LinkInChat(obj as DungeonRelic))
            return true;
        if (LinkInChat(obj as DungeonResource))
            return true;

        return false;
    }

    /// <summary>
    /// Opens the web URL and returns true
    /// </summary>
    public static bool LinkInChat(UrlChatLink value)
    {
        if (value == null)
            return false;

        Inspect(value);
        return true;
    }

    /// <summary>
    /// Adds the object's link code into the chat bar and returns true
    /// </summary>
    public static bool LinkInChat(PitObject value)
    {
        if (value == null)
            return false;

        var input = ShowChat(false);
        if (input == null)
            return false;

        // The object's chat link code is inserted into the chat input. The true argument is passed
        // to ActivateInput with the text.
        input.InputControl.ActivateInput(value.ChatLink, true);
        return true;
    }

    /// <summary>
    /// Adds relic [@R0001] code into the chat bar and returns true
    /// </summary>
    public static bool LinkInChat(DungeonRelic value)
    {
        if (value == null)
            return false;

        var input = ShowChat(false);
        if (input == null)
            return false;

        input.InputControl.ActivateInput(value.ChatLink, true);
        return true;
    }

    /// <summary>
    /// Adds resource [@C0001] code into the chat bar and returns true
    /// </summary>
    public static bool LinkInChat(DungeonResource value)
    {
        if (value == null)
            return false;

        var input = ShowChat(false);
        if (input == null)
            return false;

        input.InputControl.ActivateInput(value.ChatLink, true);
        return true;
    }

    public static void Inspect(PitQuest value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<QuestInspectPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitPlayer value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<PlayerInspectPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitGuild value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<GuildActionsPanel>();
        panel.Set(value);
    }

    public static void Inspect(PitSquad value)
    {
        if (value == null) return;
        var panel = PanelManager.ShowPanel<SquadActionsPanel>();
        panel.Set(value);
    }

    public static void ToggleInspectSquad(PitSquad value)
    {
        if (value == null) return;

        // Works like ToggleInspectSquadFighters. If the squad actions panel is on top it is
        // closed, whichever squad it shows.
        if (PanelManager.TryHideIfOnTop<SquadActionsPanel>())
            return;

        var panel = PanelManager.ShowPanel<SquadActionsPanel>();
        panel.Set(value);
    }

    public static void Inspect(MailItem mail)
    {
        if (mail == null) return;
        var panel = PanelManager.ShowPanel<ReadMailPanel>();
        panel.Set(mail);
    }

    public static void ShowArmory(PitObject value)
    {
        var asFighter = value as PitFighter;
        // A fighter owned by an AI player is sent to its owner's armory page rather than its own.
        if (asFighter != null && asFighter.Player != null && asFighter.Player.IsAI)
        {
            value = asFighter.Player;
        }

        // With no object, or an object whose ArmoryUrl is empty, the local player's armory page
        // opens instead.
        if (value != null && !string.IsNullOrEmpty(value.ArmoryUrl))
            SbConfigManager.ShowUrl(value.ArmoryUrl);
        else
            ShowArmory();
    }

    public static void ToggleMyCraftingPanel()
    {
        var myInfo = ClientManager.MyPlayer;
        // The player-based toggles do nothing without a local player. Each closes its panel if
        // that panel is already on top, and otherwise shows it filled with the local player's
        // data.
        if (myInfo == null) return;

        if (PanelManager.TryHideIfOnTop<CraftingPanel>())
            return;

        var panel = PanelManager.ShowPanel<CraftingPanel>();
        panel.Set(myInfo);
    }

    public static void ToggleMySquadsPanel()
    {
        var myInfo = ClientManager.MyPlayer;
        if (myInfo == null) return;

        if (PanelManager.TryHideIfOnTop<SquadListPanel>())
            return;

        ShowSelectSquad(myInfo, null);
    }

    public static void ToggleMyPlayerPanel()
    {
        if (PanelManager.TryHideIfOnTop<PlayerInspectPanel>())
            return;

        // Unlike the other toggles, this one has no local player check before TryHideIfOnTop. A
        // null player is then ignored by Inspect.
        Inspect(ClientManager.Client.MyPlayer);
    }

    public static ChatInputBar ShowChat(bool focusInput)
    {
        var client = ClientManager.Client;
        // Returns null with no client or no local player. Every chat caller checks for null, so
        // shortcuts and links simply do nothing while logged out.
        if (client == null || client.MyPlayer == null)
            return null;

        var topPanel = PanelManager.GetTopPanel(false);

        ChatInputBar input;
        // FullScreenChat picks the chat panel or the quick chat bar, and the other one is hidden.
        // The chosen one is shown again when it is missing, hidden, or covered by another top
        // panel, so the input that is returned is always in front.
        if (FullScreenChat)
        {
            // Hide quick chat
            var panelQuick = PanelManager.GetPanel<QuickChatPanel>();
            if (panelQuick != null && panelQuick.IsVisible)
                panelQuick.Hide();

            // Show panel chat
            var panel = PanelManager.GetPanel<ChatPanel>();
            if (panel == null || !panel.IsVisible || (topPanel != null && panel != topPanel))
                panel = PanelManager.ShowPanel<ChatPanel>();

            input = panel.Input;
        }
        else
        {
            // Hide panel chat
            var panel = PanelManager.GetPanel<ChatPanel>();
            if (panel != null && panel.IsVisible)
                panel.Hide();

            // Show quick chat
            var panelQuick = PanelManager.GetPanel<QuickChatPanel>();
            if (panelQuick == null || !panelQuick.IsVisible || (topPanel != null && panelQuick != topPanel))
                panelQuick = PanelManager.ShowPanel<QuickChatPanel>();

            input = panelQuick.Input;
        }

        // Focus is optional, because link insertion and private chat activate the input
        // themselves.
        if (input != null && focusInput)
            input.InputControl.ActivateInput();

        return input;
    }

    public static void ToggleMyGuildPanel()
    {
        if (PanelManager.TryHideIfOnTop<GuildActionsPanel>())
            return;

        var player = ClientManager.MyPlayer;
        // A guildless player has a null Guild, which Inspect ignores, so the key does nothing for
        // them.
        if (player != null)
            Inspect(player.Guild);
    }

    public static void ToggleMyItemsPanel()
    {
        var player = ClientManager.MyPlayer;
        if (player == null) return;

        if (PanelManager.TryHideIfOnTop<ItemListPanel>())
            return;

        var panel = PanelManager.ShowPanel<ItemListPanel>();
        // Both arguments are null when the player's own items are opened from the shortcut.
        panel.SetMyItems(null, null);
    }

    public static void ToggleMyFightersPanel()
    {
        var player = ClientManager.MyPlayer;
        if (player == null) return;

        if (PanelManager.TryHideIfOnTop<FighterListPanel>())
            return;

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.SetMyFighters(null);
    }

    public static void ToggleHelpPanel()
    {
        if (PanelManager.TryHideIfOnTop<HelpPanel>())
            return;

        PanelManager.ShowPanel<HelpPanel>();
    }


    public static void ToggleWorldMap(PitObject target)
    {
        // The world map is toggled through WorldMapManager rather than PanelManager, so
        // TryHideIfOnTop plays no part here.
        if (WorldMapManager.WorldMapIsVisible)
            WorldMapManager.HideWorldMap();
        else
            WorldMapManager.ShowWorldMap(target, true);
    }

    /// <summary>
    /// Top 100 of players with the most territories owned
    /// </summary>
    public static void ToggleTerritoryLeaderboardPanel()
    {
        if (PanelManager.TryHideIfOnTop<ConquestLeaderboardPanel>())
            return;

        PanelManager.ShowPanel<ConquestLeaderboardPanel>();
    }
    
    public static void ToggleTournamentPanel()
    {
        // No panel is opened; the key only shows a popup.
        PopupManager.Show("Coming Soon", "Tournaments coming soon!");
    }
    
    public static void ToggleMarketPanel()
    {
        if (PanelManager.TryHideIfOnTop<AuctionSearchPanel>())
            return;

        // Market, search and quest panels open only when logged in, but they can be closed when
        // already on top even without a player.
        if (ClientManager.MyPlayer != null)
            PanelManager.ShowPanel<AuctionSearchPanel>();
    }

    public static void ToggleSearchPanel()
    {
        if (PanelManager.TryHideIfOnTop<SearchPanel>())
            return;

        if (ClientManager.MyPlayer != null)
            PanelManager.ShowPanel<SearchPanel>();
    }

    public static void ToggleQuestPanel()
    {
        if (PanelManager.TryHideIfOnTop<QuestListPanel>())
            return;

        if (ClientManager.MyPlayer != null)
            PanelManager.ShowPanel<QuestListPanel>();
    }

    /// <summary>
    /// Opens my character in Armory (web browser) 
    /// </summary>
    public static void ShowArmory()
    {
        // The URL comes from the SbConfigManager instance, not from any player object.
        SbConfigManager.ShowUrl(SbManager<SbConfigManager>.Instance.ArmoryUrl);
    }

    public static void ToggleMainMenuPanel()
    {
        // When logged in, the menu popup closes if it is on top and opens otherwise. When logged
        // out, nothing happens.
        if (ClientManager.MyPlayer != null && !PanelManager.TryHideIfOnTop<MainMenuPopupPanel>())
            PanelManager.ShowPanel<MainMenuPopupPanel>();
    }

    /// <summary>
    /// Show panel to select squad / character
    /// </summary>
    public static void ShowSelectSquad(PitPlayer player, System.Action<PitSquad> onSelectedCallback)
    {
        if (player == null) return;
        var panel = PanelManager.ShowPanel<SquadListPanel>();
        // The title is the player's name followed by "Squads". The second argument tells the panel
        // whether these are the local player's own squads, and the callback receives the squad the
        // user picks.
        panel.Set(player.Name + " Squads", player == ClientManager.MyPlayer, player.Squads.Values, onSelectedCallback);
    }

    public static void PromptExitGame()
    {
        // Accepting calls Application.Quit directly. Declining passes null, so the popup simply
        // closes.
        PopupManager.ShowAcceptDecline(0, "Heroes of Dire", "Log out and exit the game?", Application.Quit, null, "Exit Game", null);
    }

    public static void ShowMustLogin()
    {
        PopupManager.Show("Login Required", "Please log in to the game first!\n\nWrite to support@game.example for help!");
    }

    /// <summary>
    /// Some features don't work right yet on mobile devices
    /// </summary>
    public static void ShowDesktopOnly()
    { 
        PopupManager.Show("Desktop Only", "Not supported on mobile devices!\n\nWrite to support@game.example for help!");
    }

    /// <summary>
    /// Some features don't work right yet on desktop games
    /// </summary>
    public static void ShowMobileOnly()
    {
        PopupManager.Show("Mobile Only", "Not supported on desktop systems!\n\nWrite to support@game.example for help!");
    }

    /// <summary>
    /// Shows the EULA panel if the current EULA hasn't been confirmed
    /// </summary>
    public static bool TryShowEula()
    {
        var conf = SbConfigManager.GetConfig();
        // Returns false without showing anything when the stored LastEulaVersion equals the value
        // checked here. Otherwise the EULA panel is shown on every call and true is returned.
        if (conf.LastEulaVersion == 59)
            return false;

        PanelManager.ShowPanel<EulaPanel>();
        return true;
    }





    #endregion

}
