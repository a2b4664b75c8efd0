/*
 * Declares the client-side contract of the game logic, along with the shared enums and small
 * interfaces its members use. IPitClient gathers several things: the client's connection and
 * logging handles, the current selections, one typed cache per kind of game object, one command
 * method per player or privileged action, and popup helpers. Every enum member has an explicit
 * integer value. Most enums reserve 0 as NULL, so a field that was never assigned reads as unset.
 * The crafting enums line up with ICraftingObj's properties. IChatLinkHandler and
 * IGameEventStringBuilder are the callback and builder shapes for chat links and event text.
 */
using System;
using Dungeons = ThePit.Logic.Dungeons;
using Events = ThePit.Logic.Events;
using Battles = ThePit.Logic.Battles;
using Fighters = ThePit.Logic.Fighters;
using Players = ThePit.Logic.Players;
using NLog = NUtility.Shared.Logging;
using NNet = NUtility.Shared.Network;
using Items = ThePit.Logic.Items;
using Crafting = ThePit.Logic.Crafting;
using Guilds = ThePit.Logic.Guilds;
using Quests = ThePit.Logic.Quests;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Client
{
    /// <summary>
    /// Extends IPitConsumer, so an implementation must also satisfy that contract. Members fall
    /// into groups: state properties, seven PitClientDictionary caches, account and settings
    /// commands, then mail, squad, battle, auction, crafting, item, fighter, guild and Super
    /// commands, and finally Show helpers that raise popups.
    /// </summary>
    public interface IPitClient : IPitConsumer
    {
        /// <summary>
        /// These four are read-only through the interface: a caller can inspect logging mode,
        /// connection state, the logger and the network session but cannot replace them.
        /// </summary>
        bool FullLogEvents { get; }
        bool IsConnected { get; }
        NLog.IBraratorLogger Logger { get; }
        NNet.ISbNetSession Net { get; }
        /// <summary>
        /// MyPlayer and MyBattle have setters, so code holding only an IPitClient can swap the
        /// current player or battle object directly.
        /// </summary>
        Players.PitPlayer MyPlayer { get; set; }
        /// <summary>
        /// SelectedSquad is settable, while SelectedDungeon and SelectedNode are only readable
        /// through this interface. A separate DoSquadSelect command also takes a squad.
        /// </summary>
        Dungeons.PitSquad SelectedSquad { get; set; }
        Dungeons.PitDungeon SelectedDungeon { get; }
        Dungeons.DungeonNode SelectedNode { get; }
        Battles.PitBattle MyBattle { get; set; }
        /// <summary>
        /// Each cache is a PitClientDictionary closed over one object type, giving seven typed
        /// collections: fighters, players, items, guilds, dungeons, squads and quests.
        /// </summary>
        PitClientDictionary<Fighters.PitFighter> Fighters { get; }
        PitClientDictionary<Players.PitPlayer> Players { get; }
        PitClientDictionary<Items.PitItem> Items { get; }
        PitClientDictionary<Guilds.PitGuild> Guilds { get; }
        PitClientDictionary<Dungeons.PitDungeon> Dungeons { get; }
        PitClientDictionary<Dungeons.PitSquad> Squads { get; }
        PitClientDictionary<Quests.PitQuest> Quests { get; }
        /// <summary>
        /// The prize time and the guild silver amount are both writable, so any caller with the
        /// interface can overwrite them.
        /// </summary>
        DateTime ConquestPrizeTimeUtc { get; set; }
        int ConquestPrizeGuildSilvers { get; set; }
        void OnUpdate();
        void Disconnect(NNet.SbNetDisconnectReason reason);
        /// <summary>
        /// The three account methods return void, so their outcome never comes back as a return
        /// value. Each one passes deviceId and deviceInfo alongside the credentials or email.
        /// </summary>
        void DoLogin(string name, string password, string deviceId, string deviceInfo);
        void DoCreateAccount(string name, string password, string email, string deviceId, string deviceInfo);
        void DoResetPassword(string email, string deviceId, string deviceInfo);
        void DoPromoCode(string promoCode);
        void DoMagicalSpell(string magicalSpell);
        void InspectPlayer(Players.PitPlayer player);
        void InspectGuildMembers(Guilds.PitGuild guild);
        void InspectSquad(Dungeons.PitSquad squad);
        void InspectQuest(Quests.PitQuest quest);
        void ToggleIgnore(Players.PitPlayer player);
        void ToggleFriend(Players.PitPlayer player);
        void PinItem(Items.PitItem item);
        void PinFighter(Fighters.PitFighter fighter);
        void UnPinItem(Items.PitItem item);
        void UnPinFighter(Fighters.PitFighter fighter);
        void DoSaveSettings();
        /// <summary>
        /// The showOnlyOnSuccess flag defaults to false, so a caller that omits it gets the false
        /// behaviour on all three cap methods.
        /// </summary>
        void DoIncreaseCapItems(bool showOnlyOnSuccess = false);
        void DoIncreaseCapFighters(bool showOnlyOnSuccess = false);
        void DoIncreaseCapSquads(bool showOnlyOnSuccess = false);
        void DoChat(ChatFilterType channel, string text);
        /// <summary>
        /// The send methods return bool, while read, delete and take-attachment return void. Only
        /// sending hands a yes/no result back to the caller.
        /// </summary>
        bool DoMailSend(Players.PitPlayer receiver, string subject, string body, int silvers, Items.PitItem item);
        /// <summary>
        /// Guild mail takes a GuildRankType minimum and an expiry in whole days as an int. Everyone
        /// mail takes the expiry but no rank.
        /// </summary>
        bool DoMailSendGuild(Guilds.PitGuild guild, string subject, string body, Guilds.GuildRankType minRank, int expireInDays);
        bool DoMailSendEveryone(string subject, string body, int expireInDays);
        /// <summary>
        /// The page index is a byte, so only pages 0 through 255 can be requested. The result is an
        /// array of MailItem.
        /// </summary>
        Players.MailItem[] GetMailboxPage(byte page);
        void DoMailRead(Players.MailItem mail);
        void DoMailDelete(Players.MailItem mail);
        void DoMailTakeAttachment(Players.MailItem mail);
        void DoSquadSelect(Dungeons.PitSquad squad);
        /// <summary>
        /// A deployment takes exactly three fighters in fixed positions A, B and C, plus the target
        /// node.
        /// </summary>
        void DoDeploySquad(Dungeons.DungeonNode node, Fighters.PitFighter fighterA, Fighters.PitFighter fighterB, Fighters.PitFighter fighterC);
        /// <summary>
        /// Squad commands mix bool and void returns. Attack, destroy, exit, guard, unguard, move,
        /// teleport, follow, search, harvest and capture return bool. Cancel, the two study methods
        /// and combat priority return void.
        /// </summary>
        bool DoSquadAttack(Dungeons.PitSquad mySquad, Dungeons.PitSquad enemy);
        bool DoSquadDestroyResource(Dungeons.PitSquad mySquad, Dungeons.DungeonResource resource);
        bool DoSquadExit(Dungeons.PitSquad mySquad);
        bool DoSquadGuard(Dungeons.PitSquad mySquad);
        bool DoSquadUnGuard(Dungeons.PitSquad squad);
        /// <summary>
        /// The SquadMoveOption argument says whether the move is plain, toward a relic or toward a
        /// resource. These options mirror the three groups of Moving values in SquadAction.
        /// </summary>
        bool DoSquadMove(Dungeons.PitSquad mySquad, Dungeons.DungeonNode node, Dungeons.SquadMoveOption option);
        bool DoSquadTeleportResource(Dungeons.PitSquad mySquad, Dungeons.DungeonResource resource);
        bool DoSquadTeleportRelic(Dungeons.PitSquad mySquad, Dungeons.DungeonRelic relic);
        bool DoSquadFollow(Dungeons.PitSquad mySquad, Dungeons.PitSquad target);
        bool DoSquadSearch(Dungeons.PitSquad mySquad);
        void DoSquadCancelAction(Dungeons.PitSquad mySquad);
        void DoSquadStudyRelic(Dungeons.PitSquad mySquad, Dungeons.DungeonRelic relic);
        void DoSquadStudyResource(Dungeons.PitSquad mySquad, Dungeons.DungeonResource resource);
        bool DoSquadHarvestResource(Dungeons.PitSquad mySquad, Dungeons.DungeonResource resource);
        bool DoSquadCaptureTerritory(Dungeons.PitSquad mySquad, bool buyWithSilvers);
        /// <summary>
        /// Combat priority is a byte, limiting it to 0 through 255.
        /// </summary>
        void DoSquadSetCombatPriority(Dungeons.PitSquad mySquad, byte combatPriority);
        void DoBattleJoin(int battleId);
        /// <summary>
        /// Battle actions work on a Battles.FighterInstance rather than a PitFighter, so the battle
        /// side uses its own fighter type.
        /// </summary>
        bool DoBattleAction(Battles.FighterInstance fighter, Battles.FighterAction action);
        void DoBattleExit(bool giveUp);
        void DoTogglePvP();
        void DoToggleBattleAiControl();
        void DoDeleteGateKey(string keyName);
        /// <summary>
        /// Set, cancel, bid and buyout each have a PitItem and a PitFighter overload. The compiler
        /// picks one from the argument's static type. Days is a double, so fractional durations
        /// such as 0.5 fit the signature.
        /// </summary>
        bool DoAuctionSet(Items.PitItem item, int minBid, int buyout, double days, bool myGuildOnly);
        bool DoAuctionSet(Fighters.PitFighter fighter, int minBid, int buyout, double days, bool myGuildOnly);
        bool DoAuctionCancel(Items.PitItem item);
        bool DoAuctionCancel(Fighters.PitFighter fighter);
        void DoAuctionBid(Items.PitItem item, int myMaxBid);
        void DoAuctionBid(Fighters.PitFighter fighter, int myMaxBid);
        void DoAuctionBuyout(Items.PitItem item);
        void DoAuctionBuyout(Fighters.PitFighter fighter);
        /// <summary>
        /// Crafting takes a recipe and an int level, and returns nothing.
        /// </summary>
        void DoCraftItem(Crafting.ItemRecipe recipe, int level);
        /// <summary>
        /// Equipping names the target EquipmentSlot explicitly. Unequipping needs only the fighter
        /// and the slot, not the item.
        /// </summary>
        bool DoItemEquipSwap(Fighters.PitFighter fighter, Items.EquipmentItem item, Items.EquipmentSlot slot);
        bool DoItemUnequip(Fighters.PitFighter fighter, Items.EquipmentSlot slot);
        bool DoItemScrap(Items.PitItem item);
        bool DoItemUnbind(Items.PitItem item);
        bool DoItemRepair(Items.PitItem item);
        /// <summary>
        /// The consume target is typed as PitObject rather than a specific fighter or item type, so
        /// one method covers every target kind the item accepts.
        /// </summary>
        bool DoItemConsume(Items.ConsumableItem item, PitObject target);
        void DoItemEnhance(Items.EquipmentItem item, Dungeons.DungeonRelic relic);
        void DoFighterRepairAll(Fighters.PitFighter fighter);
        /// <summary>
        /// An array overload lets one call cover several fighters, beside the single-fighter
        /// DoFighterRepairAll above it.
        /// </summary>
        void DoFightersRepairAll(Fighters.PitFighter[] fighters);
        void DoFighterReRollStats(Fighters.PitFighter fighter);
        /// <summary>
        /// Hiring takes only a FighterType and a hardcore flag. No name or race is passed in.
        /// </summary>
        void DoFighterHire(Fighters.FighterType type, bool isHardcore);
        bool DoFighterDismiss(Fighters.PitFighter fighter);
        void DoFighterToggleHelm(Fighters.PitFighter fighter);
        void DoFighterToggleVanity(Fighters.PitFighter fighter);
        void DoFighterToggleSex(Fighters.PitFighter fighter);
        void DoFighterToggleAi(Fighters.PitFighter fighter);
        void DoFighterRename(Fighters.PitFighter fighter);
        void DoFighterAscend(Fighters.PitFighter fighter);
        /// <summary>
        /// The portrait arrives as a raw byte array. Its format is not fixed by this signature.
        /// </summary>
        void DoFighterSetPortrait(Fighters.PitFighter fighter, byte[] data);
        void DoFighterSetName(Fighters.PitFighter fighter, string name);
        void DoFighterEnhance(Fighters.PitFighter fighter, Dungeons.DungeonRelic relic);
        void DoGuildCreate(string name);
        void DoGuildSetMotd(string publicMotd, string privateMotd);
        void DoGuildSetBanner(Guilds.PitGuild guild, Guilds.GuildBanner banner);
        void DoGuildKick(Players.PitPlayer player);
        void DoGuildInvite(Players.PitPlayer player);
        void DoGuildPromote(Players.PitPlayer player);
        void DoGuildDemote(Players.PitPlayer player);
        void DoGuildHallDeploy(Dungeons.DungeonNode publicEntrancePortalNode);
        void DoGuildHallRecall();
        void DoGuildLeave();
        void DoGuildLockdown();
        void DoGuildToggleSeeInvites();
        /// <summary>
        /// The map argument defaults to Battles.MapType.NULL, so edits that do not involve a map
        /// can leave it out.
        /// </summary>
        void DoGuildHallEdit(Dungeons.DungeonNode node, GuildHallEdit edit, Direction dir, Battles.MapType map = Battles.MapType.NULL);
        void DoGuildDeposit(int silvers);
        /// <summary>
        /// The Super group acts on another player, guild, item or fighter, chosen by the parameter
        /// type. SetName, Clone, Enhance, Move, ModRarity and ModLevel are overloaded the same way
        /// as the auction calls.
        /// </summary>
        void DoSuperSetCaps(Players.PitPlayer player, int fighters, int items);
        void DoSuperAddMoney(Players.PitPlayer player, int amount);
        void DoSuperRemoveMoney(Players.PitPlayer player, int amount);
        void DoSuperSilence(Players.PitPlayer player);
        void DoSuperBan(Players.PitPlayer player);
        void DoSuperEcho(Players.PitPlayer player);
        void DoSuperAddTitle(Players.PitPlayer player, string title);
        void DoSuperRemoveTitle(Players.PitPlayer player, string title);
        void DoSuperJoinGuild(Guilds.PitGuild guild);
        void DoSuperSetName(Guilds.PitGuild guild, string name);
        void DoSuperClearMotd(Guilds.PitGuild guild);
        void DoSuperSetName(Items.PitItem item, string name);
        void DoSuperClone(Fighters.PitFighter fighter);
        void DoSuperClone(Items.PitItem item);
        void DoSuperEnhance(Fighters.PitFighter fighter, Dungeons.DungeonRelic relic);
        void DoSuperEnhance(Items.EquipmentItem item, Dungeons.DungeonRelic relic);
        void DoSuperMove(Fighters.PitFighter fighter, string playerName);
        void DoSuperMove(Items.PitItem item, string playerName);
        void DoSuperModType(Fighters.PitFighter fighter, Fighters.FighterType type, bool isHardcore);
        void DoSuperModRace(Fighters.PitFighter fighter, Fighters.RaceType race);
        /// <summary>
        /// Stats are changed as a float value keyed by StatType. One overload edits a fighter and
        /// the other an EquipmentItem.
        /// </summary>
        void DoSuperModStat(Fighters.PitFighter fighter, StatType stat, float value);
        void DoSuperModLevel(Fighters.PitFighter fighter, int level);
        void DoSuperModStat(Items.EquipmentItem item, StatType stat, float value);
        void DoSuperModRarity(Items.PitItem item, RarityType rarity);
        void DoSuperModRarity(Fighters.PitFighter fighter, RarityType rarity);
        void DoSuperModLevel(Items.PitItem item, int level);
        void DoSuperModEnchant(Items.EquipmentItem item, EnchantType enchant);
        void DoSetTitle(Players.PitPlayer player, string title);
        /// <summary>
        /// Every visual choice except pedestal and hideWeapons is a byte, so each index is limited
        /// to 0 through 255.
        /// </summary>
        void DoFighterApplyVisualChanges(Fighters.PitFighter fighter, byte hairType, byte hairColor, byte skinColor, Fighters.FighterPortraitPedestal pedestal, byte pose, byte voice, bool hideWeapons, byte portraitBackground);
        void DoPlayerSearch(string filter);
        void DoShopEndingSoon();
        bool DoShopGuildExclusive();
        /// <summary>
        /// Fighter and item searches each take their own query type, while the ending-soon and
        /// guild-exclusive searches take no arguments.
        /// </summary>
        void DoShopFighterSearch(FighterAuctionSearchQuery query);
        void DoShopItemSearch(ItemAuctionSearchQuery query);
        /// <summary>
        /// The text parameter defaults to null, so the short form passes only title and cost.
        /// </summary>
        void ShowNotEnoughMoney(string title, int cost, string text = null);
        void ShowNotEnoughSkulls(string title, int cost);
        void ShowNotEnoughGuildMoney(string title, int cost, string description);
        void ShowPopup(string title, string text);
        /// <summary>
        /// The accept request is required and declineRequest defaults to null. The second overload
        /// adds custom button labels between text and the requests.
        /// </summary>
        void ShowAcceptDecline(int cost, string title, string text, ThePit.Logic.Network.ClientRequest acceptRequest, ThePit.Logic.Network.ClientRequest declineRequest = null);
        void ShowAcceptDecline(int cost, string title, string text, string acceptButtonText, string declineButtonText, ThePit.Logic.Network.ClientRequest acceptRequest, ThePit.Logic.Network.ClientRequest declineRequest = null);
    }
}

namespace ThePit.Logic.Crafting
{
    /// <summary>
    /// Materials take values 1 through 15. Each one has a matching int property on ICraftingObj.
    /// Skull has value 1 here but is declared last there, so property order does not follow enum
    /// value order.
    /// </summary>
    public enum CraftingMaterial : int
    {
        NULL = 0,
        Skull = 1,
        Wood = 2,
        Metal = 3,
        Leather = 4,
        Water = 5,
        Stone = 6,
        Parchment = 7,
        Cloth = 8,
        Crystal = 9,
        Fire = 10,
        Ice = 11,
        Voltic = 12,
        Ichor = 13,
        Blood = 14,
        Spirit = 15
    }
}

namespace ThePit.Logic.Crafting
{
    /// <summary>
    /// Skills take values 1 through 13. Each one also appears as an int property on ICraftingObj.
    /// </summary>
    public enum CraftingSkill : int
    {
        NULL = 0,
        Tailoring = 1,
        Armorcraft = 2,
        Weaponcraft = 3,
        Spellcraft = 4,
        Leathercraft = 5,
        Metalcraft = 6,
        Woodcraft = 7,
        Alchemy = 8,
        Masonry = 9,
        Enchanting = 10,
        Engineering = 11,
        Inscription = 12,
        Fletching = 13
    }
}

namespace ThePit.Logic.Crafting
{
    /// <summary>
    /// Holds 28 int properties: 15 materials followed by 13 skills, one for each non-NULL member of
    /// CraftingMaterial and CraftingSkill. There is no member keyed by enum value, so turning a
    /// CraftingMaterial into the matching property takes an explicit mapping.
    /// </summary>
    public interface ICraftingObj
    {
        int Wood { get; set; }
        int Metal { get; set; }
        int Leather { get; set; }
        int Water { get; set; }
        int Stone { get; set; }
        int Parchment { get; set; }
        int Cloth { get; set; }
        int Crystal { get; set; }
        int Fire { get; set; }
        int Ice { get; set; }
        int Voltic { get; set; }
        int Ichor { get; set; }
        int Blood { get; set; }
        int Spirit { get; set; }
        int Skull { get; set; }
        int Tailoring { get; set; }
        int Armorcraft { get; set; }
        int Weaponcraft { get; set; }
        int Spellcraft { get; set; }
        int Leathercraft { get; set; }
        int Metalcraft { get; set; }
        int Woodcraft { get; set; }
        int Alchemy { get; set; }
        int Masonry { get; set; }
        int Enchanting { get; set; }
        int Engineering { get; set; }
        int Inscription { get; set; }
        int Fletching { get; set; }
    }
}

namespace ThePit.Logic.Dungeons
{
    public enum CheckpointType : int
    {
        NULL = 0,
        QuickTravel = 1,
        Respawn = 2
    }
}

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// The digits in each name do not match the value: Level12 is 2, Level16 is 3 and Level20 is 4.
    /// Code that reads the stored number must map it rather than use it directly.
    /// </summary>
    public enum DungeonArenaMode : int
    {
        NULL = 0,
        Hardcore = 1,
        Level12 = 2,
        Level16 = 3,
        Level20 = 4
    }
}

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// There is no NULL member, so the default value 0 is Blocked. A field that was never assigned
    /// therefore reads as a blocked path.
    /// </summary>
    public enum DungeonNodePathStatus : int
    {
        Blocked = 0,
        Open = 1,
        EnemyGuard = 2,
        AllyGuard = 3
    }
}

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// 0 is Unexplored, so an unassigned status reads as unexplored. Values rise in the listed
    /// order, so a check like status &gt;= Encountered matches both Encountered and Explored.
    /// </summary>
    public enum DungeonNodeStatus : int
    {
        Unexplored = 0,
        Encountered = 1,
        Explored = 2
    }
}

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// Numbered portals sit two above their number: Portal01 is 3 and Portal20 is 22. Default and
    /// GuildHall take 1 and 2.
    /// </summary>
    public enum DungeonPortalType : int
    {
        NULL = 0,
        Default = 1,
        GuildHall = 2,
        Portal01 = 3,
        Portal02 = 4,
        Portal03 = 5,
        Portal04 = 6,
        Portal05 = 7,
        Portal06 = 8,
        Portal07 = 9,
        Portal08 = 10,
        Portal09 = 11,
        Portal10 = 12,
        Portal11 = 13,
        Portal12 = 14,
        Portal13 = 15,
        Portal14 = 16,
        Portal15 = 17,
        Portal16 = 18,
        Portal17 = 19,
        Portal18 = 20,
        Portal19 = 21,
        Portal20 = 22
    }
}

namespace ThePit.Logic.Dungeons
{
    public enum SquadAction : int
    {
        NULL = 0,
        /// <summary>
        /// Guarding comes in paired values. IdleNotGuarding and IdleAndGuarding are 1 and 2, and
        /// FightingNotGuarding and FightingAndGuarding are 4 and 5. Attacking at 3 has no guarding
        /// twin.
        /// </summary>
        IdleNotGuarding = 1,
        IdleAndGuarding = 2,
        Attacking = 3,
        FightingNotGuarding = 4,
        FightingAndGuarding = 5,
        Searching = 6,
        ExitWorldMap = 7,
        Resting = 8,
        Confused = 9,
        Terrified = 10,
        Puzzled = 11,
        /// <summary>
        /// Three blocks of four run North, South, East, West from 12, 16 and 20. Value = 12 + 4 ×
        /// (int)SquadMoveOption + direction index. For example, Relic (1) with East (2) gives 12 +
        /// 4 + 2 = 18, MovingRelicEast.
        /// </summary>
        MovingNorth = 12,
        MovingSouth = 13,
        MovingEast = 14,
        MovingWest = 15,
        MovingRelicNorth = 16,
        MovingRelicSouth = 17,
        MovingRelicEast = 18,
        MovingRelicWest = 19,
        MovingResourceNorth = 20,
        MovingResourceSouth = 21,
        MovingResourceEast = 22,
        MovingResourceWest = 23,
        StartingGuard = 24,
        LoggingOut = 25,
        Harvesting = 26
    }
}

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// Zero is named None rather than NULL, so the default option is a plain move.
    /// </summary>
    public enum SquadMoveOption : int
    {
        None = 0,
        Relic = 1,
        Resource = 2
    }
}

namespace ThePit.Logic.Events
{
    /// <summary>
    /// Each callback receives the link's text index and length. Relics and resources are identified
    /// by a string name, URLs by the string itself, and the other kinds by an int id.
    /// </summary>
    public interface IChatLinkHandler
    {
        void OnUrl(string url, int linkTextIndex, int linkTextLength);
        void OnPlayer(int id, int linkTextIndex, int linkTextLength);
        void OnFighter(int id, int linkTextIndex, int linkTextLength);
        void OnItem(int id, int linkTextIndex, int linkTextLength);
        void OnGuild(int id, int linkTextIndex, int linkTextLength);
        void OnDungeon(int id, int linkTextIndex, int linkTextLength);
        void OnQuest(int id, int linkTextIndex, int linkTextLength);
        void OnSquad(int id, int linkTextIndex, int linkTextLength);
        void OnRelic(string name, int linkTextIndex, int linkTextLength);
        void OnResource(string name, int linkTextIndex, int linkTextLength);
    }
}

namespace ThePit.Logic.Events
{
    /// <summary>
    /// Overloads are chosen at compile time. A short or byte argument resolves to Append(int). A
    /// double has no implicit conversion to float, so it will not compile without a cast.
    /// </summary>
    public interface IGameEventStringBuilder
    {
        void Append(string value);
        void Append(int value);
        void Append(float value);
        void Append(Players.PitPlayer value);
        void Append(Fighters.PitFighter value);
        void Append(Items.PitItem value);
        void Append(Guilds.PitGuild value);
        void Append(Dungeons.PitDungeon value);
    }
}

namespace ThePit.Logic.Fighters
{
    public enum FighterPortraitPedestal : int
    {
        NULL = 0,
        Good = 1,
        Evil = 2,
        Fire = 3,
        Ice = 4,
        Lightning = 5,
        Nature = 6,
        Battle = 7
    }
}

namespace ThePit.Logic.Fighters
{
    /// <summary>
    /// 0 is NULL, so a fighter whose status was never set is neither in battle nor deployed.
    /// </summary>
    public enum FighterStatusType : int
    {
        NULL = 0,
        InBattle = 1,
        Deployed = 2
    }
}

namespace ThePit.Logic.Fighters
{
    public enum FighterType : int
    {
        NULL = 0,
        Hero = 1,
        Mage = 2,
        Archer = 3,
        Rogue = 4,
        Warrior = 5,
        Paladin = 6,
        Healer = 7
    }
}

namespace ThePit.Logic.Fighters
{
    /// <summary>
    /// There is no NULL member, so default(RaceFootstepType) is HumanLight. An unassigned footstep
    /// field quietly reads as the light human sound.
    /// </summary>
    public enum RaceFootstepType : int
    {
        HumanLight = 0,
        HumanHeavy = 1,
        Clicking = 2,
        Demon = 3,
        Golem = 4,
        Giant = 5,
        Massive = 6,
        Vampire = 7,
        Skeleton = 8
    }
}

namespace ThePit.Logic.Fighters
{
    /// <summary>
    /// Values run contiguously from 1 to 113. Grouped names such as Giant (77) are separate values
    /// from GiantFrost through GiantHill (15 to 19), so a name prefix does not imply a numeric
    /// range.
    /// </summary>
    public enum RaceType : int
    {
        NULL = 0,
        Reaper = 1,
        Imp = 2,
        Homunculus = 3,
        Gargoyle = 4,
        Demon = 5,
        Gorgon = 6,
        Nymph = 7,
        Succubus = 8,
        Zombie = 9,
        Ghoul = 10,
        Wight = 11,
        Mummy = 12,
        Skeleton = 13,
        Lich = 14,
        GiantFrost = 15,
        GiantFire = 16,
        GiantStone = 17,
        GiantStorm = 18,
        GiantHill = 19,
        TrollIce = 20,
        TrollFire = 21,
        TrollStone = 22,
        TrollStorm = 23,
        TrollForest = 24,
        TrollCave = 25,
        Human = 26,
        Cultist = 27,
        Barbarian = 28,
        Dwarf = 29,
        Halfling = 30,
        DarkElf = 31,
        HighElf = 32,
        WoodElf = 33,
        Gnome = 34,
        Vampire = 35,
        Drooge = 36,
        Goblin = 37,
        Hobgoblin = 38,
        Krolv = 39,
        Kobold = 40,
        Ogre = 41,
        Hissling = 42,
        Dragonite = 43,
        Orc = 44,
        Werewolf = 45,
        Vultare = 46,
        Minotaur = 47,
        Cyclops = 48,
        ElementalEarth = 49,
        ElementalFire = 50,
        ElementalPoison = 51,
        ElementalDisease = 52,
        ElementalLightning = 53,
        ElementalCold = 54,
        GolemEarth = 55,
        GolemFire = 56,
        GolemStorm = 57,
        GolemIce = 58,
        GolemVenom = 59,
        GolemMarble = 60,
        GolemFlesh = 61,
        Huppopotamus = 62,
        Ancient = 63,
        Clockwork = 64,
        DemonBlack = 65,
        DemonBlue = 66,
        DemonGreen = 67,
        DemonOrange = 68,
        DemonPink = 69,
        DemonRed = 70,
        DemonViolet = 71,
        DevilBlue = 72,
        DevilGreen = 73,
        DevilOrange = 74,
        DevilPink = 75,
        DevilRed = 76,
        Giant = 77,
        Golem = 78,
        GolemBlind = 79,
        HaumeaLurker = 80,
        Heliodrome = 81,
        InfernoDemon = 82,
        MakName = 83,
        Necromancer = 84,
        Rahzan = 85,
        RockBlue = 86,
        RockGray = 87,
        RockGreen = 88,
        RockRed = 89,
        RockViolet = 90,
        SoulCandle = 91,
        SoulFire = 92,
        SoulSnuff = 93,
        Troll = 94,
        UndeadArchaic = 95,
        UndeadArmored = 96,
        UndeadBitter = 97,
        UndeadBlood = 98,
        UndeadCorrupted = 99,
        UndeadJuggernaut = 100,
        UndeadPale = 101,
        UndeadPlague = 102,
        UndeadSkeleton = 103,
        UndeadSoldier = 104,
        UndeadVampire = 105,
        UndeadWraith = 106,
        VoodooDoll = 107,
        VoodooDollAhsoka = 108,
        VoodooDollAnakin = 109,
        VoodooDollC3PO = 110,
        VoodooDollObiWan = 111,
        VoodooDollRey = 112,
        ZamohKretin = 113
    }
}

namespace ThePit.Logic.Fighters
{
    public enum SexType : int
    {
        NULL = 0,
        Male = 1,
        Female = 2
    }
}

namespace ThePit.Logic.Guilds
{
    /// <summary>
    /// Ranks ascend from Recruit 1 to Leader 5. Numeric comparison therefore follows seniority:
    /// Officer (3) &gt; Member (2), so rank &gt;= minRank matches at or above a threshold.
    /// </summary>
    public enum GuildRankType : int
    {
        NULL = 0,
        Recruit = 1,
        Member = 2,
        Officer = 3,
        Commander = 4,
        Leader = 5
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Armor values sit exactly 10 below the matching ItemCategory armor entries: Cloth 1 becomes
    /// ClothArmor 11, and Plate 4 becomes PlateArmor 14.
    /// </summary>
    public enum ArmorType : int
    {
        NULL = 0,
        Cloth = 1,
        Leather = 2,
        Mail = 3,
        Plate = 4
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// There is no NULL member, so 0 is Self and an unassigned target means the consumer itself.
    /// </summary>
    public enum ConsumableTarget : int
    {
        Self = 0,
        Fighter = 1,
        Item = 2
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Only the first three values match ItemCategory: XpPotion, TreasureChest and TreasureMap are
    /// 1 to 3 in both. After that they diverge. A direct cast of RepairKit (4) yields
    /// ItemCategory.TransmuteItem, and GateKey (5) yields TransmuteFighter.
    /// </summary>
    public enum ConsumableType : int
    {
        NULL = 0,
        XpPotion = 1,
        TreasureChest = 2,
        TreasureMap = 3,
        RepairKit = 4,
        GateKey = 5,
        TransmuteItem = 6,
        TransmuteFighter = 7,
        Crafting = 8
    }
}

namespace ThePit.Logic.Items
{
    public enum DamageType : int
    {
        NULL = 0,
        Physical = 1,
        Fire = 2,
        Frost = 3,
        Lightning = 4,
        Poison = 5,
        Disease = 6,
        Holy = 7
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// These numbers do not match PitItemType. Armor is 3 here but 2 there, and Trinket is 4 here
    /// but 3 there, so casting between the two enums picks the wrong member.
    /// </summary>
    public enum EquipmentSlot : int
    {
        NULL = 0,
        MainHandWeapon = 1,
        OffhandWeapon = 2,
        Armor = 3,
        Trinket = 4
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Consumable categories take 1 through 8. Trinket and FighterPet follow at 9 and 10, then
    /// armor at 11 to 14 and shields and weapons at 15 to 19.
    /// </summary>
    public enum ItemCategory : int
    {
        NULL = 0,
        XpPotion = 1,
        TreasureChest = 2,
        TreasureMap = 3,
        TransmuteItem = 4,
        TransmuteFighter = 5,
        Crafting = 6,
        GateKey = 7,
        RepairKit = 8,
        Trinket = 9,
        FighterPet = 10,
        ClothArmor = 11,
        LeatherArmor = 12,
        MailArmor = 13,
        PlateArmor = 14,
        Shield = 15,
        MeleeWeapon = 16,
        RangedWeapon = 17,
        MagicWeapon = 18,
        HealingWeapon = 19
    }
}

namespace ThePit.Logic.Items
{
    public enum ItemLocationType : int
    {
        NULL = 0,
        Mailbox = 1,
        Player = 2,
        Fighter = 3,
        Quest = 4
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Most creatures appear as singular and plural pairs, many with baby forms as well. Spider has
    /// only BabySpiders, and Sheep, Rat and the birds apart from Duck have no baby entry.
    /// </summary>
    public enum PetType : int
    {
        NULL = 0,
        Cat = 1,
        Cats = 2,
        BabyCat = 3,
        BabyCats = 4,
        Wolf = 5,
        Wolves = 6,
        BabyWolf = 7,
        BabyWolves = 8,
        Bear = 9,
        Bears = 10,
        BabyBear = 11,
        BabyBears = 12,
        Chicken = 13,
        Chickens = 14,
        BabyChicken = 15,
        BabyChickens = 16,
        Stag = 17,
        Stags = 18,
        BabyStag = 19,
        BabyStags = 20,
        Fox = 21,
        Foxes = 22,
        BabyFox = 23,
        BabyFoxes = 24,
        Sheep = 25,
        Sheeps = 26,
        Pig = 27,
        Pigs = 28,
        BabyPig = 29,
        BabyPigs = 30,
        Rat = 31,
        Rats = 32,
        Goat = 33,
        Goats = 34,
        BabyGoat = 35,
        BabyGoats = 36,
        Duck = 37,
        Ducks = 38,
        BabyDuck = 39,
        BabyDucks = 40,
        Crow = 41,
        Crows = 42,
        Owl = 43,
        Owls = 44,
        Eagle = 45,
        Eagles = 46,
        Seagull = 47,
        Seagulls = 48,
        Sparrow = 49,
        Sparrows = 50,
        Sheepdog = 51,
        Sheepdogs = 52,
        Weiner = 53,
        Weiners = 54,
        Shepard = 55,
        Shepards = 56,
        Bulldog = 57,
        Bulldogs = 58,
        Dalmation = 59,
        Dalmations = 60,
        BabySheepdog = 61,
        BabySheepdogs = 62,
        BabyWeiner = 63,
        BabyWeiners = 64,
        BabyShepard = 65,
        BabyShepards = 66,
        BabyBulldog = 67,
        BabyBulldogs = 68,
        BabyDalmation = 69,
        BabyDalmations = 70,
        Dogbat = 71,
        Dogbats = 72,
        Barghest = 73,
        Barghests = 74,
        BabyBarghest = 75,
        BabyBarghests = 76,
        Pegasus = 77,
        Pegasi = 78,
        BabyPegasus = 79,
        BabyPegasi = 80,
        Spider = 81,
        Spiders = 82,
        BabySpiders = 83,
        Beholder = 84,
        Beholders = 85,
        BabyBeholder = 86,
        BabyBeholders = 87,
        Dragon = 88,
        Dragons = 89,
        BabyDragon = 90,
        BabyDragons = 91,
        Basilisk = 92,
        Basilisks = 93,
        BabyBasilisk = 94,
        BabyBasilisks = 95,
        Griffon = 96,
        Griffons = 97,
        BabyGriffon = 98,
        BabyGriffons = 99,
        Skull = 100,
        Skulls = 101,
        BabySkull = 102,
        BabySkulls = 103
    }
}

namespace ThePit.Logic.Items
{
    public enum PitItemType : int
    {
        NULL = 0,
        Weapon = 1,
        Armor = 2,
        Trinket = 3,
        Consumable = 4
    }
}

namespace ThePit.Logic.Items
{
    /// <summary>
    /// Jewelry takes 1 through 20. Pet entries follow, each exactly 20 above the same-named PetType
    /// member: Cat 1 becomes PetCat 21, and BabySkulls 103 becomes PetBabySkulls 123. Editing one
    /// list without the other breaks this offset.
    /// </summary>
    public enum TrinketType : int
    {
        NULL = 0,
        Anklet = 1,
        Band = 2,
        Bangle = 3,
        Bauble = 4,
        Beads = 5,
        Bracelet = 6,
        Brooch = 7,
        Choker = 8,
        Circlet = 9,
        Collar = 10,
        Crown = 11,
        Diadem = 12,
        Earrings = 13,
        Locket = 14,
        Pendant = 15,
        Ring = 16,
        Tiara = 17,
        Amulet = 18,
        Charm = 19,
        Medallion = 20,
        PetCat = 21,
        PetCats = 22,
        PetBabyCat = 23,
        PetBabyCats = 24,
        PetWolf = 25,
        PetWolves = 26,
        PetBabyWolf = 27,
        PetBabyWolves = 28,
        PetBear = 29,
        PetBears = 30,
        PetBabyBear = 31,
        PetBabyBears = 32,
        PetChicken = 33,
        PetChickens = 34,
        PetBabyChicken = 35,
        PetBabyChickens = 36,
        PetStag = 37,
        PetStags = 38,
        PetBabyStag = 39,
        PetBabyStags = 40,
        PetFox = 41,
        PetFoxes = 42,
        PetBabyFox = 43,
        PetBabyFoxes = 44,
        PetSheep = 45,
        PetSheeps = 46,
        PetPig = 47,
        PetPigs = 48,
        PetBabyPig = 49,
        PetBabyPigs = 50,
        PetRat = 51,
        PetRats = 52,
        PetGoat = 53,
        PetGoats = 54,
        PetBabyGoat = 55,
        PetBabyGoats = 56,
        PetDuck = 57,
        PetDucks = 58,
        PetBabyDuck = 59,
        PetBabyDucks = 60,
        PetCrow = 61,
        PetCrows = 62,
        PetOwl = 63,
        PetOwls = 64,
        PetEagle = 65,
        PetEagles = 66,
        PetSeagull = 67,
        PetSeagulls = 68,
        PetSparrow = 69,
        PetSparrows = 70,
        PetSheepdog = 71,
        PetSheepdogs = 72,
        PetWeiner = 73,
        PetWeiners = 74,
        PetShepard = 75,
        PetShepards = 76,
        PetBulldog = 77,
        PetBulldogs = 78,
        PetDalmation = 79,
        PetDalmations = 80,
        PetBabySheepdog = 81,
        PetBabySheepdogs = 82,
        PetBabyWeiner = 83,
        PetBabyWeiners = 84,
        PetBabyShepard = 85,
        PetBabyShepards = 86,
        PetBabyBulldog = 87,
        PetBabyBulldogs = 88,
        PetBabyDalmation = 89,
        PetBabyDalmations = 90,
        PetDogbat = 91,
        PetDogbats = 92,
        PetBarghest = 93,
        PetBarghests = 94,
        PetBabyBarghest = 95,
        PetBabyBarghests = 96,
        PetPegasus = 97,
        PetPegasi = 98,
        PetBabyPegasus = 99,
        PetBabyPegasi = 100,
        PetSpider = 101,
        PetSpiders = 102,
        PetBabySpiders = 103,
        PetBeholder = 104,
        PetBeholders = 105,
        PetBabyBeholder = 106,
        PetBabyBeholders = 107,
        PetDragon = 108,
        PetDragons = 109,
        PetBabyDragon = 110,
        PetBabyDragons = 111,
        PetBasilisk = 112,
        PetBasilisks = 113,
        PetBabyBasilisk = 114,
        PetBabyBasilisks = 115,
        PetGriffon = 116,
        PetGriffons = 117,
        PetBabyGriffon = 118,
        PetBabyGriffons = 119,
        PetSkull = 120,
        PetSkulls = 121,
        PetBabySkull = 122,
        PetBabySkulls = 123
    }
}
