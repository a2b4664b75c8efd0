/*
 * Declares the contract between network sessions and the game server. IPitServer has one Execute
 * overload per request type, each receiving the session that sent the request. It also has methods
 * for sending commands and chat, publishing changed objects, deleting items with a reason and
 * reacting to dungeon node changes. IServerSession carries the per-connection state those handlers
 * can read and write: the player, selected dungeon and squad, current battle, visible nodes and
 * squads, and activity flags. Several session methods take a HashSet<ISbNetSendable> named tested,
 * so one set can be passed through a sequence of sends and refreshes.
 */
using System.Collections.Generic;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network {
    /// <summary>
    /// Execute is chosen at compile time from the static type of the request argument. Each new
    /// request type therefore needs its own overload here and a matching method in every class that
    /// implements this interface. An argument whose static type is not one of the listed parameter
    /// types binds to none of them.
    /// </summary>
    public interface IPitServer {
        IBraratorLogger Logger { get; }
        /// <summary>
        /// Login, account creation and password reset each have their own request type, so each
        /// handler sees only the fields of its own request.
        /// </summary>
        void Execute(IServerSession session, AccountLoginRequest request);
        void Execute(IServerSession session, AccountCreateRequest request);
        void Execute(IServerSession session, AccountResetPasswordRequest request);
        void Execute(IServerSession session, SubmitPromoCodeRequest request);
        void Execute(IServerSession session, SubmitMagicalSpellRequest request);
        void Execute(IServerSession session, SetSettingsRequest request);
        void Execute(IServerSession session, SearchRequestPlayers request);
        void Execute(IServerSession session, PlayerTogglePvPRequest request);
        void Execute(IServerSession session, ToggleBattleAiRequest request);
        void Execute(IServerSession session, PlayerFriendRequest request);
        void Execute(IServerSession session, PlayerIgnoreRequest request);
        void Execute(IServerSession session, InspectPlayerRequest request);
        /// <summary>
        /// Auction operations come in matching item and fighter forms (set, cancel, bid, buyout),
        /// each with a separate request type. A change to one form has a counterpart overload to
        /// check.
        /// </summary>
        void Execute(IServerSession session, AuctionSetItemRequest request);
        void Execute(IServerSession session, AuctionSetFighterRequest request);
        void Execute(IServerSession session, AuctionCancelItemRequest request);
        void Execute(IServerSession session, AuctionCancelFighterRequest request);
        void Execute(IServerSession session, ItemBidRequest request);
        void Execute(IServerSession session, FighterBidRequest request);
        void Execute(IServerSession session, ItemBuyoutRequest request);
        void Execute(IServerSession session, FighterBuyoutRequest request);
        /// <summary>
        /// The item overloads cover repair, crafting, unequip, equip swap, scrap, unbind, consume,
        /// gate key deletion and enhancement, one request type per action.
        /// </summary>
        void Execute(IServerSession session, ItemRepairRequest request);
        void Execute(IServerSession session, CraftItemRequest request);
        void Execute(IServerSession session, ItemUnequipRequest request);
        void Execute(IServerSession session, ItemEquipSwapRequest request);
        void Execute(IServerSession session, ItemScrapRequest request);
        void Execute(IServerSession session, ItemUnbindRequest request);
        void Execute(IServerSession session, ItemConsumeRequest request);
        void Execute(IServerSession session, DeleteGateKeyRequest request);
        void Execute(IServerSession session, ItemEnhanceRequest request);
        /// <summary>
        /// The fighter overloads run from here through FighterEnhanceRequest, one request type per
        /// fighter action.
        /// </summary>
        void Execute(IServerSession session, FightersRepairRequest request);
        void Execute(IServerSession session, FighterReRollStatsRequest request);
        void Execute(IServerSession session, FighterDismissRequest request);
        void Execute(IServerSession session, FighterHireRequest request);
        void Execute(IServerSession session, FighterSetVisualsRequest request);
        void Execute(IServerSession session, FighterSetPortraitRequest request);
        void Execute(IServerSession session, FighterSetNameRequest request);
        void Execute(IServerSession session, FighterToggleHelmRequest request);
        void Execute(IServerSession session, FighterToggleSexRequest request);
        void Execute(IServerSession session, FighterToggleAiRequest request);
        void Execute(IServerSession session, FighterToggleVanityRequest request);
        void Execute(IServerSession session, FighterRandomNameRequest request);
        void Execute(IServerSession session, FighterAscendRequest request);
        void Execute(IServerSession session, FighterEnhanceRequest request);
        void Execute(IServerSession session, SetTitleRequest request);
        void Execute(IServerSession session, ChatRequest request);
        void Execute(IServerSession session, InspectSquadRequest request);
        /// <summary>
        /// Squad actions each have their own request type. SquadSelectRequest further down is
        /// separate from IServerSession.SelectedSquad, whose setter can also be assigned directly
        /// through the interface.
        /// </summary>
        void Execute(IServerSession session, SquadDeployRequest request);
        void Execute(IServerSession session, SquadAttackRequest request);
        void Execute(IServerSession session, SquadDestroyResourceRequest request);
        void Execute(IServerSession session, SquadExitRequest request);
        void Execute(IServerSession session, SquadGuardRequest request);
        void Execute(IServerSession session, SquadUnGuardRequest request);
        void Execute(IServerSession session, SquadMoveRequest request);
        void Execute(IServerSession session, SquadFollowRequest request);
        void Execute(IServerSession session, SquadSearchRequest request);
        void Execute(IServerSession session, SquadCancelActionRequest request);
        void Execute(IServerSession session, SquadStudyResourceRequest request);
        void Execute(IServerSession session, SquadStudyRelicRequest request);
        void Execute(IServerSession session, SquadTeleportResourceRequest request);
        void Execute(IServerSession session, SquadTeleportRelicRequest request);
        void Execute(IServerSession session, SquadHarvestRequest request);
        void Execute(IServerSession session, SquadCaptureTerritoryRequest request);
        void Execute(IServerSession session, SquadSetCombatPriorityRequest request);
        void Execute(IServerSession session, InspectQuestRequest request);
        void Execute(IServerSession session, SquadSelectRequest request);
        /// <summary>
        /// The battle join, exit and action requests sit beside IServerSession.Battle, which is
        /// settable through the interface.
        /// </summary>
        void Execute(IServerSession session, BattleJoinRequest request);
        void Execute(IServerSession session, BattleExitRequest request);
        void Execute(IServerSession session, BattleActionRequest request);
        void Execute(IServerSession session, InspectGuildMembersRequest request);
        void Execute(IServerSession session, GuildCreateRequest request);
        void Execute(IServerSession session, GuildSetMotdRequest request);
        void Execute(IServerSession session, GuildChangeBannerRequest request);
        void Execute(IServerSession session, GuildInviteRequest request);
        void Execute(IServerSession session, GuildInviteAcceptRequest request);
        void Execute(IServerSession session, GuildInviteRejectRequest request);
        void Execute(IServerSession session, GuildLeaveRequest request);
        void Execute(IServerSession session, GuildLockdownRequest request);
        void Execute(IServerSession session, GuildKickRequest request);
        void Execute(IServerSession session, GuildPromoteRequest request);
        void Execute(IServerSession session, GuildDemoteRequest request);
        void Execute(IServerSession session, GuildHallDeployRequest request);
        void Execute(IServerSession session, GuildHallRecallRequest request);
        void Execute(IServerSession session, GuildHallEditRequest request);
        void Execute(IServerSession session, GuildToggleSeeInvitesRequest request);
        void Execute(IServerSession session, GuildDepositRequest request);
        /// <summary>
        /// Cap increases are split into three request types by what they raise: fighters, items and
        /// squads.
        /// </summary>
        void Execute(IServerSession session, CapIncreaseFightersRequest request);
        void Execute(IServerSession session, CapIncreaseItemsRequest request);
        void Execute(IServerSession session, CapIncreaseSquadsRequest request);
        void Execute(IServerSession session, AuctionsEndingSoonRequest request);
        void Execute(IServerSession session, AuctionsGuildExclusiveRequest request);
        void Execute(IServerSession session, SearchRequestFighters request);
        void Execute(IServerSession session, SearchRequestItems request);
        /// <summary>
        /// The Super* overloads repeat many ordinary operations with their own request types,
        /// including money, titles, names, cloning, enhancing, moving, and stat, rarity, level and
        /// enchant changes. Nothing in these signatures distinguishes who may send them.
        /// </summary>
        void Execute(IServerSession session, SuperSilenceRequest request);
        void Execute(IServerSession session, SuperBanRequest request);
        void Execute(IServerSession session, SuperEchoRequest request);
        void Execute(IServerSession session, SuperJoinGuildRequest request);
        void Execute(IServerSession session, SuperSetCapsRequest request);
        void Execute(IServerSession session, SuperAddMoneyRequest request);
        void Execute(IServerSession session, SuperRemoveMoneyRequest request);
        void Execute(IServerSession session, SuperAddTitleRequest request);
        void Execute(IServerSession session, SuperRemoveTitleRequest request);
        void Execute(IServerSession session, SuperGuildSetNameRequest request);
        void Execute(IServerSession session, SuperGuildClearMotdRequest request);
        void Execute(IServerSession session, SuperItemSetNameRequest request);
        void Execute(IServerSession session, SuperFighterCloneRequest request);
        void Execute(IServerSession session, SuperItemCloneRequest request);
        void Execute(IServerSession session, SuperFighterEnhanceRequest request);
        void Execute(IServerSession session, SuperItemEnhanceRequest request);
        void Execute(IServerSession session, SuperFighterMoveRequest request);
        void Execute(IServerSession session, SuperItemMoveRequest request);
        void Execute(IServerSession session, SuperFighterModStatRequest request);
        void Execute(IServerSession session, SuperFighterModRarityRequest request);
        void Execute(IServerSession session, SuperFighterModTypeRequest request);
        void Execute(IServerSession session, SuperFighterModRaceRequest request);
        void Execute(IServerSession session, SuperFighterModLevelRequest request);
        void Execute(IServerSession session, SuperItemModStatRequest request);
        void Execute(IServerSession session, SuperItemModRarityRequest request);
        void Execute(IServerSession session, SuperItemModLevelRequest request);
        void Execute(IServerSession session, SuperItemModEnchantRequest request);
        /// <summary>
        /// Mail has separate send overloads for a single recipient, a guild and everyone, plus
        /// overloads for paging, reading, deleting and taking attachments.
        /// </summary>
        void Execute(IServerSession session, MailGetPageRequest request);
        void Execute(IServerSession session, MailSendRequest request);
        void Execute(IServerSession session, MailSendGuildRequest request);
        void Execute(IServerSession session, MailSendEveryoneRequest request);
        void Execute(IServerSession session, MailReadRequest request);
        void Execute(IServerSession session, MailDeleteRequest request);
        void Execute(IServerSession session, MailTakeAttachmentRequest request);
        /// <summary>
        /// Pinning and unpinning come in item and fighter forms, as four separate request types.
        /// </summary>
        void Execute(IServerSession session, PinItemRequest request);
        void Execute(IServerSession session, PinFighterRequest request);
        void Execute(IServerSession session, UnPinItemRequest request);
        void Execute(IServerSession session, UnPinFighterRequest request);
        /// <summary>
        /// The two Send overloads take unrelated interfaces. An argument whose static type
        /// implements both ISbNetCommand and ISbNetSendable makes the call ambiguous and needs a
        /// cast to pick one.
        /// </summary>
        void Send(ISbNetCommand command);
        void Send(ISbNetSendable obj);
        /// <summary>
        /// Only contextA is required. contextB and contextC default to null, so one method handles
        /// chat lines carrying one, two or three context objects.
        /// </summary>
        void Send(ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null);
        /// <summary>
        /// Takes the same chat parameters as Send plus a source player. The next overload takes an
        /// already built ShowChatCommand instead of the channel, text and contexts.
        /// </summary>
        void SendToWhoCares(PitPlayer source, ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null);
        void SendToWhoCares(PitPlayer source, Commands.ShowChatCommand command);
        void PublishChange(ISbNetSendable obj);
        /// <summary>
        /// Every deletion through this interface takes a reason string alongside the item.
        /// </summary>
        void DeleteItem(PitItem item, string reason);
        /// <summary>
        /// Layout changes and private changes to a node have separate hooks, so an implementation
        /// can react to each kind on its own.
        /// </summary>
        void OnNodeLayoutChanged(DungeonNode node);
        void OnNodePrivateChanged(DungeonNode node);
        /// <summary>
        /// Returns IEnumerable rather than a list, so callers should not assume it can be indexed,
        /// is cheap to count, or is a snapshot.
        /// </summary>
        IEnumerable<PitDungeon> GetDungeons();
    }

    /// <summary>
    /// Extends ISbServerSession with the game state attached to one connection.
    /// </summary>
    public interface IServerSession : ISbServerSession {
        /// <summary>
        /// Player, SelectedSquad and Battle have setters, while SelectedDungeon is read-only
        /// through this interface.
        /// </summary>
        PitPlayer Player { get; set; }
        PitDungeon SelectedDungeon { get; }
        PitSquad SelectedSquad { get; set; }
        PitBattle Battle { get; set; }
        /// <summary>
        /// Only getters are declared, yet callers can still add to or remove from the returned
        /// HashSet objects. Membership depends on the Equals and GetHashCode of DungeonNode and
        /// PitSquad.
        /// </summary>
        HashSet<DungeonNode> MyVisibleNodes { get; }
        HashSet<PitSquad> MyVisibleSquads { get; }
        string Device { get; set; }
        string Info { get; set; }
        /// <summary>
        /// Combat inactivity and session inactivity are separate flags, and both are read-only
        /// here.
        /// </summary>
        bool IsCombatInactive { get; }
        bool IsSessionInactive { get; }
        /// <summary>
        /// This is an int tick count with a public setter, so whoever processes a request can
        /// update it.
        /// </summary>
        int LastRequestTicks { get; set; }
        ClientRequest GetNextRequest();
        void Send(Commands.ShowChatCommand command);
        /// <summary>
        /// TryRefresh and OnNewDungeon also take a tested set of the same type, so a caller can
        /// pass one set through several calls in a row.
        /// </summary>
        void Send(Commands.ShowChatCommand command, HashSet<ISbNetSendable> tested);
        /// <summary>
        /// delaySeconds defaults to 0f, but cacheNetworkCommand has no default and must always be
        /// supplied.
        /// </summary>
        void Popup(string title, string text, bool cacheNetworkCommand, float delaySeconds = 0f);
        /// <summary>
        /// AuthFailed and AuthSuccess each take a message string describing the outcome.
        /// </summary>
        void AuthFailed(string message);
        void AuthSuccess(string message);
        /// <summary>
        /// One of the three CaresAboutEvents overloads is picked by the argument's static type:
        /// PitFighter, FighterInstance or PitPlayer.
        /// </summary>
        bool CaresAboutEvents(PitFighter fighter);
        bool CaresAboutEvents(FighterInstance fighter);
        bool CaresAboutEvents(PitPlayer oPlayer);
        void TryRefresh(DungeonNode node, HashSet<ISbNetSendable> tested);
        bool HasSeenNode(DungeonNode node);
        /// <summary>
        /// ForgetNode returns bool rather than void, so callers can branch on its result.
        /// </summary>
        bool ForgetNode(DungeonNode node);
        void OnNewDungeon(PitDungeon dungeon, HashSet<ISbNetSendable> tested);
    }
}
