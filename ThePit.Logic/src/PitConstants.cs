/*
 * Holds the game's shared tuning numbers, text limits, player-facing warning texts and prebuilt
 * arrays of enum values, all in one static class read across the game. Every array is built once,
 * when the class first initializes. Some arrays are filtered from an enum (trinkets by pet flag,
 * stat rank types by player or guild flag), and others are typed out by hand. Only two members
 * change at run time: ServerId and the pin sort counter behind GetNextPinSortValue.
 */
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using NUtility.Shared;

namespace ThePit.Logic {
  public static class PitConstants {
    public const short SERVER_NETWORK_VERSION = 59;
    
    public const float GRAZE_ROLL = 10.0f;
    public const int TOTAL_FIGHTER_POSE_COUNT = 22;

    // naming
    public const int ENTITY_NAME_MAX_LENGTH = 24;
    /// <summary>
    /// Item names share the generic entity limit of 24, so changing ENTITY_NAME_MAX_LENGTH changes
    /// both.
    /// </summary>
    public const int ITEM_NAME_MAX_LENGTH = ENTITY_NAME_MAX_LENGTH;
    public const int GUILD_NAME_MAX_LENGTH = 16;
    public const int GUILD_MOTD_MAX_LENGTH = 220;
    public const int CHAT_LINE_MAX_LENGTH = 200;
    public const int DUNGEON_NAME_MAX_LENGTH = 20;
    public const int PLAYER_TITLE_MAX_LENGTH = 22;
    public const int BATTLE_NAME_MAX_LENGTH = 26;
    public const int MAIL_MAX_BODY_LENGTH = 500;
    public const int MAIL_MAX_SUBJECT_LENGTH = 26;

    // guild
    public const int GUILD_MEMBER_MAX = 105;
    /// <summary>
    /// The minimum cap and the per-barracks step are both 15, and the absolute maximum of 105 is
    /// seven steps of 15.
    /// </summary>
    public const int GUILD_MEMBER_CAP_MIN = 15;
    public const int GUILD_MEMBER_CAP_PER_BARRACKS = 15;

    // currency
    public const int SILVERS_MAX_AMT = 9999999;

    // auction
    public const int AUCTION_MAX_DAYS = 20;
    public const int AUCTION_MIN_BUYOUT = 200;

    public const int CHAT_HISTORY_LINES_MAX = 125;

    public const float BASE_MAX_HEALTH = 2600f;
    public const float MAX_HEALTH_PER_LVL = 130f;

    public const int MIN_GUILD_HALL_MAP_LEVEL = 10;
    public const double GUILD_LOCKDOWN_HOURS = 7d;

    public const string HARDCORE_WARNING = "Hardcore fighters LOSE UP TO 10% XP on death!\nHardcore fighters might " +
                                     "LOSE ONE ITEM on death!\nHardcore fighters GAIN PRIMARY STAT and LUCK BONUS!" +
                                     "\nHardcore fighters require PvP is turned ON!\n!! YOU PLAY HARDCORE FIGHTERS AT YOUR OWN RISK !!";

    public const string NOT_SKULL_WORTHY = "Your squad is not PvP Skull worthy!\n(No Squad Skull Icon)\n\nEquip your fighters with higher rarity items!";

    /// <summary>
    /// A mutable static, not a constant, so it can be assigned at run time; it reads 0 until
    /// something sets it.
    /// </summary>
    public static int ServerId = 0;

    /// <summary>
    /// Post-increment hands out the current value and then advances it, so the first call returns
    /// 1, the next returns 2, and so on for the life of the process.
    /// </summary>
    public static int GetNextPinSortValue() {
      return _nextPinSortValue++;
    }
    
    /// <summary>
    /// Starts at 1, so 0 is never handed out as a pin sort value.
    /// </summary>
    private static int _nextPinSortValue = 1;
    /// <summary>
    /// Declared static readonly rather than const because a string joined with the int 20 is not a
    /// C# constant expression.
    /// </summary>
    public static readonly string ASCEND_WARNING = "Fighters must be Level " + 20 + " to ascend!\nAll levels and XP will be sacrificed!" +
                         "\nAscend adds +1 Fighter Rarity Rank, +10 Max Health,\n+0.5 to all non-resist stats, and +0.1 to Luck!";
    public const string EmailHelp = "\nWrite to support@game-help.example for help!";
    /// <summary>
    /// Each of these arrays is built by EnumUtil.GetValues, which is given the enum's NULL member
    /// as its argument.
    /// </summary>
    public static readonly WeaponType[] WeaponTypes = EnumUtil.GetValues<WeaponType>(WeaponType.NULL).ToArray();
    public static readonly ArmorType[] ArmorTypes = EnumUtil.GetValues<ArmorType>(ArmorType.NULL).ToArray();
    /// <summary>
    /// StandardTrinkets and PetTrinkets split the same enum values on IsPet, so each value lands in
    /// exactly one of the two arrays.
    /// </summary>
    public static readonly TrinketType[] StandardTrinkets = EnumUtil.GetValues<TrinketType>(TrinketType.NULL).Where(o => !o.IsPet()).ToArray();
    public static readonly TrinketType[] PetTrinkets = EnumUtil.GetValues<TrinketType>(TrinketType.NULL).Where(o => o.IsPet()).ToArray();
    public static readonly FighterType[] FighterTypes = EnumUtil.GetValues<FighterType>(FighterType.NULL).ToArray();
    public static readonly FighterAction[] FighterActions = EnumUtil.GetValues<FighterAction>(FighterAction.NULL).ToArray();
    public static readonly Direction[] Directions = EnumUtil.GetValues<Direction>(Direction.NULL).ToArray();
    /// <summary>
    /// Only the four cardinal directions, listed by hand, for callers that must not step diagonally
    /// or use the full Directions set.
    /// </summary>
    public static readonly Direction[] QuadDirections = {Direction.N, Direction.S, Direction.E, Direction.W};
    public static readonly RarityType[] RarityTypes = EnumUtil.GetValues<RarityType>(RarityType.NULL).ToArray();
    public static readonly RaceType[] RaceTypes = EnumUtil.GetValues<RaceType>(RaceType.NULL).ToArray();
    public static readonly StatType[] StatTypes = EnumUtil.GetValues<StatType>(StatType.NULL).ToArray();
    public static readonly MapType[] MapTypes = EnumUtil.GetValues<MapType>(MapType.NULL).ToArray();
    public static readonly MapWeather[] MapWeathers = EnumUtil.GetValues<MapWeather>(MapWeather.NULL).ToArray();
    public static readonly DamageType[] DamageTypes = EnumUtil.GetValues<DamageType>(DamageType.NULL).ToArray();
    public static readonly EnchantType[] EnchantTypes = EnumUtil.GetValues<EnchantType>(EnchantType.NULL).ToArray();
    public static readonly ItemCategory[] ItemCategories = EnumUtil.GetValues<ItemCategory>(ItemCategory.NULL).ToArray();
    public static readonly ConsumableType[] ConsumableTypes = EnumUtil.GetValues<ConsumableType>(ConsumableType.NULL).ToArray();
    public static readonly GuildRankType[] GuildRanks = EnumUtil.GetValues<GuildRankType>(GuildRankType.NULL).ToArray();
    /// <summary>
    /// Unlike most lines here, ChatFilters passes no NULL member to GetValues, and neither do the
    /// rank arrays below.
    /// </summary>
    public static readonly ChatFilterType[] ChatFilters = EnumUtil.GetValues<ChatFilterType>().ToArray();
    public static readonly DireFaction[] Factions = EnumUtil.GetValues<DireFaction>(DireFaction.NULL).ToArray();
    public static readonly CraftingSkill[] CraftingSkills = EnumUtil.GetValues<CraftingSkill>(CraftingSkill.NULL).ToArray();
    public const int CRAFT_SKILL_PER_RANK = 12;
    public const int MAX_CRAFTING_SKILL = 300;
    /// <summary>
    /// Thirteen guild hall map types, listed by hand rather than taken from the MapType enum.
    /// </summary>
    public static readonly MapType[] GuildHallMapTypes = {MapType.GuildHallBarracks, MapType.GuildHallCorridor, MapType.GuildHallEntrance, MapType.GuildHallReliquary, MapType.GuildHallForge,
                                                          MapType.GuildHallLibrary, MapType.GuildHallGallery, MapType.GuildHallCasino, MapType.GuildHallArena, MapType.GuildHallPrison,
                                                          MapType.GuildHallShrine, MapType.GuildHallGauntlet, MapType.GuildHallVault};

    /// <summary>
    /// Eight stats that are not resistances; the ascend text speaks of +0.5 to all non-resist
    /// stats.
    /// </summary>
    public static readonly StatType[] NonResistStats = {StatType.MaxHealth, StatType.Luck, StatType.Defense, StatType.Magic, StatType.Attack,
                                                   StatType.Aim, StatType.Deflect, StatType.Evasion};

    /// <summary>
    /// Six elemental and other resistances, kept apart from NonResistStats.
    /// </summary>
    public static readonly StatType[] ResistStats = {StatType.LightningResist, StatType.FireResist, StatType.FrostResist,
                                                     StatType.PoisonResist, StatType.DiseaseResist, StatType.HolyResist};
    
    public static readonly CraftingMaterial[] CraftingMaterials = EnumUtil.GetValues<CraftingMaterial>(CraftingMaterial.NULL).ToArray();
    /// <summary>
    /// Nine non-magic materials, listed by hand; CraftingMaterialsMagic below holds the six magic
    /// ones.
    /// </summary>
    public static readonly CraftingMaterial[] CraftingMaterialsNonMagic = {CraftingMaterial.Skull, CraftingMaterial.Wood, CraftingMaterial.Metal, CraftingMaterial.Leather,
                                                                           CraftingMaterial.Water, CraftingMaterial.Stone, CraftingMaterial.Parchment, CraftingMaterial.Cloth, CraftingMaterial.Crystal};
    public static readonly CraftingMaterial[] CraftingMaterialsMagic = {CraftingMaterial.Fire, CraftingMaterial.Ice, CraftingMaterial.Voltic, CraftingMaterial.Ichor,
                                                                        CraftingMaterial.Blood, CraftingMaterial.Spirit};

    public static readonly RankTimeType[] RankTimeTypes = EnumUtil.GetValues<RankTimeType>().ToArray();
    /// <summary>
    /// Player and guild rank types are filtered from the same enum by IsPlayerType and IsGuildType.
    /// </summary>
    public static readonly StatRankType[] PlayerStatRankTypes = EnumUtil.GetValues<StatRankType>().Where(o => o.IsPlayerType()).ToArray();
    public static readonly StatRankType[] GuildStatRankTypes = EnumUtil.GetValues<StatRankType>().Where(o => o.IsGuildType()).ToArray();
  }
}
