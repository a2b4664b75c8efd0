/*
 * Turns a one-byte command type code into a network command object. Each code is a const byte
 * declared below. CreateFromByte switches on the byte and builds the matching command class, and
 * PitCommandFactory exposes the same lookup through ISbCommandFactory. Any byte without a case,
 * including every value between the declared codes, throws an Exception naming the byte. A new
 * command needs both a constant and a case, since a constant alone is never matched.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Network
{
    public static class PitCommandType
    {
        /// <summary>
        /// Adapter that lets code holding an ISbCommandFactory use the static switch. It keeps no
        /// state, so one instance can serve any number of calls.
        /// </summary>
        public class PitCommandFactory : ISbCommandFactory
        {
            /// <summary>
            /// Delegates directly, so it throws on unknown bytes exactly as CreateFromByte does.
            /// </summary>
            public SbNetCommand Create(byte typeByte)
            {
                return CreateFromByte(typeByte);
            }
        }

        /// <summary>
        /// Every case written with new yields a separate object per call; ShowChat is the one case
        /// routed through a static method instead.
        /// </summary>
        public static SbNetCommand CreateFromByte(byte typeByte)
        {
            // The case labels are the const bytes below, so the compiler rejects two commands that
            // share a value. The order of the cases has no effect on matching. For example, byte
            // 115 selects BattleFighterMovedCommand, while byte 2, which no constant declares,
            // falls through to the throw.
            switch (typeByte)
            {
                case CommandSync: return new SyncCommand();
                case CommandAuthFailed: return new AuthFailedCommand();
                case CommandAuthSuccess: return new AuthSuccessCommand();
                case CommandLoginSuccess: return new LoginSuccessCommand();
                case CommandSetConquestPrize: return new SetConquestPrizeCommand();
                case CommandSetSquadBattleStatus: return new SetSquadBattleStatusCommand();
                case CommandSetFighterStats: return new SetFighterStatsCommand();
                case CommandSetFighterVisuals: return new SetFighterVisualsCommand();
                case CommandSetFighterEquipment: return new SetFighterEquipmentCommand();
                case CommandSetFighterAuction: return new SetFighterAuctionCommand();
                case CommandSetFighterAuctionPrivate: return new SetFighterAuctionPrivateCommand();
                case CommandSetPlayerMoney: return new SetPlayerMoneyCommand();
                case CommandSetPlayerCrafting: return new SetPlayerCraftingCommand();
                case CommandSetPlayerStats: return new SetPlayerStatsCommand();
                case CommandSetPlayerCaps: return new SetPlayerCapsCommand();
                case CommandSetPlayerQuestTracker: return new SetPlayerQuestTrackerCommand();
                case CommandSetQuestCommunityTracker: return new SetQuestCommunityTrackerCommand();
                case CommandSetPlayerSettings: return new SetPlayerSettingsCommand();
                case CommandSetMailboxPage: return new SetMailboxPageCommand();
                case CommandShowMail: return new ShowMailCommand();
                case CommandClearMailbox: return new ClearMailboxCommand();
                case CommandSetPlayerMap: return new SetPlayerMapCommand();
                case CommandSetPlayerTitles: return new SetPlayerTitlesCommand();
                case CommandSetPlayerKeychain: return new SetPlayerKeychainCommand();
                case CommandSetPlayerBattleStatus: return new SetPlayerBattleStatusCommand();
                case CommandSetPlayerOnlineStatus: return new SetPlayerOnlineStatusCommand();
                case CommandSetPlayerSocial: return new SetPlayerSocialCommand();
                case CommandSetPlayerModStatus: return new SetPlayerModStatusCommand();
                case CommandShowQuestStory: return new ShowQuestStoryCommand();
                case CommandCreateDungeon: return new CreateDungeonCommand();
                case CommandCreatePlayer: return new CreatePlayerCommand();
                case CommandCreateSquad: return new CreateSquadCommand();
                case CommandCreateQuest: return new CreateQuestCommand();
                case CommandSetSquadState: return new SetSquadStateCommand();
                case CommandSetSquadStateFollowTarget: return new SetSquadStateFollowTargetCommand();
                case CommandSetSquadStateMoveTarget: return new SetSquadStateMoveTargetCommand();
                case CommandSetSquadNode: return new SetSquadNodeCommand();
                case CommandSetSquadHidden: return new SetSquadHiddenCommand();
                case CommandShowSquadMove: return new ShowSquadMoveCommand();
                case CommandCreateFighter: return new CreateFighterCommand();
                case CommandCreateGuild: return new CreateGuildCommand();
                case CommandSetGuildStats: return new SetGuildStatsCommand();
                case CommandSetGuildMoney: return new SetGuildMoneyCommand();
                case CommandSetGuildConquest: return new SetGuildConquestCommand();
                case CommandSetGuildQuestTracker: return new SetGuildQuestTrackerCommand();
                case CommandSetGuildPrivateMotd: return new SetGuildPrivateMotdCommand();
                case CommandCreateWeaponItem: return new CreateWeaponItemCommand();
                case CommandCreateArmorItem: return new CreateArmorItemCommand();
                case CommandCreateTrinketItem: return new CreateTrinketItemCommand();
                case CommandCreateConsumableItem: return new CreateConsumableItemCommand();
                case CommandSetItemLocation: return new SetItemLocationCommand();
                case CommandSetItemAuction: return new SetItemAuctionCommand();
                case CommandSetItemAuctionPrivate: return new SetItemAuctionPrivateCommand();
                case CommandPinItem: return new PinItemCommand();
                case CommandRecentAuctionItem: return new RecentAuctionItemCommand();
                case CommandDeleteItem: return new DeleteItemCommand();
                case CommandDeleteSquad: return new DeleteSquadCommand();
                case CommandShowPopup: return new ShowPopupCommand();
                case CommandShowJimmy: return new ShowJimmyCommand();
                // This is the only case that gets its command from a static method rather than a
                // constructor, so whether a new object comes back depends on
                // ShowChatCommand.GetNew.
                case CommandShowChat: return ShowChatCommand.GetNew();
                case CommandShowNewItem: return new ShowNewItemCommand();
                case CommandShowNewFighter: return new ShowNewFighterCommand();
                case CommandShowFighterEditor: return new ShowFighterEditorCommand();
                case CommandPinFighter: return new PinFighterCommand();
                case CommandRecentAuctionFighter: return new RecentAuctionFighterCommand();
                case CommandShowBattleJoinPrompt: return new ShowBattleJoinPromptCommand();
                case CommandSetBattle: return new SetBattleCommand();
                case CommandSetBattleFighters: return new SetBattleFightersCommand();
                case CommandBattleEnter: return new BattleEnterCommand();
                case CommandBattleExit: return new BattleExitCommand();
                case CommandDungeonEnter: return new DungeonEnterCommand();
                case CommandDungeonExit: return new DungeonExitCommand();
                case CommandSetEquipmentStats: return new SetEquipmentStatsCommand();
                case CommandShowGuildInvite: return new ShowGuildInviteCommand();
                case CommandShowBattleReport: return new ShowBattleReportCommand();
                case CommandBattleAttackMissed: return new BattleAttackMissedCommand();
                case CommandBattleAttackMissedTarget: return new BattleAttackMissedTargetCommand();
                case CommandBattleAttackHealedTarget: return new BattleAttackHealedTargetCommand();
                case CommandBattleAttackHastedTarget: return new BattleAttackHastedTargetCommand();
                case CommandBattleAttackDamagedTarget: return new BattleAttackDamagedTargetCommand();
                case CommandBattleFighterTaunted: return new BattleFighterTauntedCommand();
                case CommandBattleFighterMoved: return new BattleFighterMovedCommand();
                case CommandBattleFighterTurned: return new BattleFighterTurnedCommand();
                case CommandBattleFighterKnockback: return new BattleFighterKnockbackCommand();
                case CommandBattleFighterDashed: return new BattleFighterDashedCommand();
                case CommandBattleFighterPushed: return new BattleFighterPushedCommand();
                case CommandBattleFighterWait: return new BattleFighterWaitCommand();
                case CommandBattleFighterGuard: return new BattleFighterGuardCommand();
                case CommandBattleFighterRest: return new BattleFighterRestCommand();
                case CommadBattleFighterExit: return new BattleFighterExitCommand();
                case CommandSetBattleFighterController: return new SetBattleFighterControllerCommand();
                case CommandSetBattleActiveFighter: return new SetBattleActiveFighterCommand();
                case CommandSetDungeonNodeLayout: return new SetDungeonNodeLayoutCommand();
                case CommandSetDungeonNodePrivate: return new SetDungeonNodePrivateCommand();
                case CommandSetDungeonResource: return new SetDungeonResourceCommand();
            }

            // Reached for 0, for gaps such as 2, 4 or 6, and for anything above 147; no command is
            // built and the caller gets the exception.
            throw new Exception("Unrecognized PitCommandType typeByte: " + typeByte);
        }

        /// <summary>
        /// Codes are grouped by subject, not by value, and values within a group are often out of
        /// order while groups interleave. Check the whole list before choosing a new value. A const
        /// byte must fit in 0..255, and the switch rejects a repeated value at compile time.
        /// </summary>
        public const byte CommandSync = 1;
		public const byte CommandAuthFailed = 3;
        public const byte CommandAuthSuccess = 5;
        public const byte CommandLoginSuccess = 7;

	    /// <summary>
	    /// Codes 8 and 9 sit in the same block as the fighter codes. The private fighter auction
	    /// code takes 18, which lies between player codes 17 and 19.
	    /// </summary>
	    public const byte CommandSetConquestPrize = 8;
	    public const byte CommandSetSquadBattleStatus = 9;
        public const byte CommandSetFighterVisuals = 11;
        public const byte CommandSetFighterEquipment = 13;
        public const byte CommandSetFighterAuction = 14;
        public const byte CommandSetFighterAuctionPrivate = 18;

        /// <summary>
        /// Player codes span 15 to 34, with mail and tracker codes mixed in. ShowMail at 20 and
        /// SetPlayerModStatus at 33 are listed after higher values, so the listed order is no guide
        /// to which values are taken.
        /// </summary>
        public const byte CommandSetPlayerMoney = 15;
        public const byte CommandSetPlayerCrafting = 16;
        public const byte CommandSetPlayerStats = 17;
        public const byte CommandSetPlayerSocial = 19;
        public const byte CommandSetPlayerSettings = 21;
        public const byte CommandSetMailboxPage = 22;
        public const byte CommandShowMail = 20;
        public const byte CommandClearMailbox = 26;
        public const byte CommandSetPlayerTitles = 23;
        public const byte CommandSetPlayerKeychain = 24;
        public const byte CommandSetPlayerMap = 25;
        public const byte CommandSetPlayerBattleStatus = 27;
        public const byte CommandSetPlayerOnlineStatus = 29;
        public const byte CommandSetPlayerCaps = 31;
        public const byte CommandSetPlayerQuestTracker = 32;
        public const byte CommandSetQuestCommunityTracker = 34;
        public const byte CommandSetPlayerModStatus = 33;

        /// <summary>
        /// Creation codes for dungeons, players, squads and quests; 36 and 38 are unassigned and
        /// would throw in CreateFromByte.
        /// </summary>
        public const byte CommandCreateDungeon = 35;
        public const byte CommandCreatePlayer = 37;
        public const byte CommandCreateSquad = 39;
        public const byte CommandCreateQuest = 40;

        /// <summary>
        /// Squad codes run from 41 to 47; SetSquadNode is 43 even though it is listed after 44.
        /// </summary>
        public const byte CommandSetSquadState = 41;
        public const byte CommandSetSquadStateFollowTarget = 42;
        public const byte CommandSetSquadStateMoveTarget = 44;
        public const byte CommandSetSquadNode = 43;
        public const byte CommandSetSquadHidden = 45;
        public const byte CommandShowSquadMove = 47;

        /// <summary>
        /// Fighter creation is 49, while the fighter pin and recent-auction codes sit far away at
        /// 84 and 86, next to the matching item codes 80 and 82.
        /// </summary>
        public const byte CommandCreateFighter = 49;
        public const byte CommandPinFighter = 84;
        public const byte CommandRecentAuctionFighter = 86;

        /// <summary>
        /// Guild codes run from 50 to 54 plus 58. SetGuildQuestTracker takes 50, below CreateGuild,
        /// and SetGuildConquest takes 58, between item codes 57 and 59.
        /// </summary>
        public const byte CommandCreateGuild = 51;
        public const byte CommandSetGuildMoney = 52;
        public const byte CommandSetGuildStats = 53;
        public const byte CommandSetGuildQuestTracker = 50;
        public const byte CommandSetGuildPrivateMotd = 54;
        public const byte CommandSetGuildConquest = 58;

        /// <summary>
        /// Item location and auction codes use 56, 60 and 62, interleaved with the item-creation
        /// codes 55 to 61 declared just below.
        /// </summary>
        public const byte CommandSetItemLocation = 56;
        public const byte CommandSetItemAuction = 60;
        public const byte CommandSetItemAuctionPrivate = 62;

        /// <summary>
        /// RecentAuctionItem is 80 although it is listed second; the item and fighter pin and
        /// recent-auction pairs together occupy 80, 82, 84 and 86.
        /// </summary>
        public const byte CommandPinItem = 82;
        public const byte CommandRecentAuctionItem = 80;

        /// <summary>
        /// Item creation codes take the odd values 55 to 61, one per item kind, and each maps to
        /// its own command class.
        /// </summary>
        public const byte CommandCreateWeaponItem = 55;
        public const byte CommandCreateArmorItem = 57;
        public const byte CommandCreateTrinketItem = 59;
        public const byte CommandCreateConsumableItem = 61;

        public const byte CommandShowQuestStory = 63;

        /// <summary>
        /// Deletion codes 65 and 67, for items and squads.
        /// </summary>
        public const byte CommandDeleteItem = 65;
        public const byte CommandDeleteSquad = 67;

        /// <summary>
        /// Display codes run from 69 to 83; 70 and 71 are adjacent, while the rest step by two or
        /// more.
        /// </summary>
        public const byte CommandShowPopup = 69;
        public const byte CommandShowJimmy = 70;
        public const byte CommandShowChat = 71;
        public const byte CommandShowNewItem = 75;
        public const byte CommandShowNewFighter = 77;
        public const byte CommandShowFighterEditor = 79;
        public const byte CommandShowBattleJoinPrompt = 83;

        /// <summary>
        /// SetBattle and SetBattleFighters, 85 and 87, fall between the fighter pin codes 84 and
        /// 86.
        /// </summary>
        public const byte CommandSetBattle = 85;
        public const byte CommandSetBattleFighters = 87;

        /// <summary>
        /// The battle and dungeon enter/exit pairs each sit two apart.
        /// </summary>
        public const byte CommandBattleEnter = 89;
        public const byte CommandBattleExit = 91;

        public const byte CommandDungeonEnter = 93;
        public const byte CommandDungeonExit = 95;

        /// <summary>
        /// Equipment and fighter stat codes, 97 and 99; SetFighterStats is declared here although
        /// its case sits near the top of the switch.
        /// </summary>
        public const byte CommandSetEquipmentStats = 97;
        public const byte CommandSetFighterStats = 99;

        public const byte CommandShowGuildInvite = 101;

        /// <summary>
        /// Battle event codes run from 104 to 135. Most step by two, but 113 to 115 are
        /// consecutive, and so are the last three, 133 to 135.
        /// </summary>
        public const byte CommandShowBattleReport = 104;
        public const byte CommandBattleAttackMissed = 105;
        public const byte CommandBattleAttackMissedTarget = 107;
        public const byte CommandBattleAttackHealedTarget = 109;
        public const byte CommandBattleAttackHastedTarget = 111;
        public const byte CommandBattleAttackDamagedTarget = 113;
        public const byte CommandBattleFighterTaunted = 114;
        public const byte CommandBattleFighterMoved = 115;
        public const byte CommandBattleFighterTurned = 117;
        public const byte CommandBattleFighterKnockback = 119;
        public const byte CommandBattleFighterDashed = 121;
        public const byte CommandBattleFighterPushed = 123;
        public const byte CommandBattleFighterWait = 125;
        public const byte CommandBattleFighterRest = 127;
        public const byte CommandBattleFighterGuard = 129;
        public const byte CommadBattleFighterExit = 133;
        public const byte CommandSetBattleFighterController = 134;
        public const byte CommandSetBattleActiveFighter = 135;

        /// <summary>
        /// Dungeon node and resource codes run from 145 to 147; 147 is the highest value any case
        /// accepts.
        /// </summary>
        public const byte CommandSetDungeonNodeLayout = 145;
        public const byte CommandSetDungeonNodePrivate = 146;
        public const byte CommandSetDungeonResource = 147;
    }
}
