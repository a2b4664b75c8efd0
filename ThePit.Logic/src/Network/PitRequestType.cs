/*
 * Maps each client request to the single byte that identifies it on the wire, and turns a received
 * byte back into an empty request object of the matching type. Both ends share the constants:
 * request classes return one of them from TypeIdentityByte, and CreateFromByte switches on the
 * same values to pick the class to construct. PitRequestFactory wraps CreateFromByte behind
 * ISbCommandFactory, so the network layer can build requests without knowing the table. A byte
 * that isn't listed ends in an exception rather than a null command.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Network
{
    /// <summary>
    /// The constants are bytes, so every value must lie in 0 to 255. Declaration order carries no
    /// meaning, only the numbers do, and they are not sorted here: 11 sits between 7 and 8.
    /// </summary>
    public static class PitRequestType
    {
        /// <summary>
        /// Values 2, 4 and 6 cover the account requests; 0, 1, 3 and 5 are not assigned, so
        /// CreateFromByte throws for them.
        /// </summary>
        public const byte RequestAccountLogin = 2;
        public const byte RequestAccountCreate = 4;
        public const byte RequestAccountResetPassword = 6;
        /// <summary>
        /// The numbers are spread unevenly: most groups step by two, with odd values such as 7, 43
        /// and 93 used between them. When adding a request, check the whole list for a free byte
        /// rather than taking the next number after a neighbour.
        /// </summary>
        public const byte RequestPlayerTogglePvP = 7;
        public const byte RequestToggleBattleAi = 11;
        public const byte RequestSubmitPromoCode = 8;
        public const byte RequestSubmitMagicalSpell = 9;
        /// <summary>
        /// Values 10, 12 and 14 build the three search requests, whose classes are named
        /// SearchRequestFighters, SearchRequestItems and SearchRequestPlayers rather than following
        /// the ...Request suffix pattern.
        /// </summary>
        public const byte RequestSearchFighters = 10;
        public const byte RequestSearchItems = 12;
        public const byte RequestSearchPlayers = 14;
        public const byte RequestAuctionsEndingSoon = 16;
        public const byte RequestAuctionsGuildExclusive = 13;
        /// <summary>
        /// Mail requests use 15 and 17 to 21 here, plus 210 further down for paging. 210 lies
        /// beside the squad values 208 and 211, which works only because every number stays
        /// distinct.
        /// </summary>
        public const byte RequestMailSend = 17;
        public const byte RequestMailSendGuild = 15;
        public const byte RequestMailSendEveryone = 21;
        public const byte RequestMailRead = 18;
        public const byte RequestMailDelete = 19;
        public const byte RequestMailTakeAttachment = 20;
        public const byte RequestPlayerIgnore = 24;
        public const byte RequestPlayerFriend = 26;
        /// <summary>
        /// Social and inspect requests step by two from 24 to 32; 22, 23, 25, 27, 29 and 31 are
        /// free.
        /// </summary>
        public const byte RequestInspectPlayer = 28;
        public const byte RequestInspectGuildMembers = 30;
        public const byte RequestInspectSquad = 32;
        /// <summary>
        /// Value 34 builds a BattleActionRequest; joining and leaving battles use 106 and 108
        /// further down.
        /// </summary>
        public const byte RequestBattleAction = 34;
        /// <summary>
        /// CraftItemRequest returns 36 from TypeIdentityByte, so a CraftItemRequest sent with it is
        /// rebuilt by CreateFromByte(36) as a new CraftItemRequest.
        /// </summary>
        public const byte RequestCraftItem = 36;
        public const byte RequestItemUnequip = 38;
        public const byte RequestItemEquipSwap = 40;
        /// <summary>
        /// In item auction and trade, 42 and 43 set and cancel, 44 bids and 47 buys out, with 45
        /// and 46 between them belonging to other item requests.
        /// </summary>
        public const byte RequestAuctionSetItem = 42;
        public const byte RequestAuctionCancelItem = 43;
        public const byte RequestItemBid = 44;
        public const byte RequestItemBuyout = 47;
        /// <summary>
        /// Item maintenance runs from 45 to 54, with FightersRepair at 53 placed between item
        /// repair at 50 and item enhance at 54.
        /// </summary>
        public const byte RequestDeleteGateKey = 45;
        public const byte RequestItemScrap = 46;
        public const byte RequestItemUnbind = 48;
        public const byte RequestItemRepair = 50;
        public const byte RequestItemConsume = 52;
        public const byte RequestItemEnhance = 54;
        public const byte RequestFightersRepair = 53;
        /// <summary>
        /// FighterReRollStatsRequest.TypeIdentityByte returns 57; 56 and 59 are unused.
        /// </summary>
        public const byte RequestFighterReRollStats = 57;
        public const byte RequestFighterDismiss = 58;
        /// <summary>
        /// The fighter auction values 60 and 61 mirror the item pair 42 and 43, and fighter bid and
        /// buyout are 66 and 67.
        /// </summary>
        public const byte RequestAuctionSetFighter = 60;
        public const byte RequestAuctionCancelFighter = 61;
        public const byte RequestFighterSetPortrait = 62;
        public const byte RequestFighterSetName = 63;
        public const byte RequestFighterSetVisuals = 64;
        public const byte RequestFighterBid = 66;
        public const byte RequestFighterBuyout = 67;
        public const byte RequestFighterToggleHelm = 68;
        /// <summary>
        /// Fighter toggles and edits step by two from 68 to 80, leaving 69, 71, 73, 75, 77 and 79
        /// unassigned.
        /// </summary>
        public const byte RequestFighterToggleVanity = 70;
        public const byte RequestFighterToggleSex = 72;
        public const byte RequestFighterToggleAi = 74;
        public const byte RequestFighterRandomName = 76;
        public const byte RequestFighterAscend = 78;
        public const byte RequestFighterEnhance = 80;
        public const byte RequestSetTitle = 82;
        public const byte RequestSetSettings = 84;
        public const byte RequestChat = 86;
        /// <summary>
        /// Squad deploy through cancel step by two from 88 to 100, with guard and unguard sharing
        /// 92 and 93, and move and follow sharing 96 and 97.
        /// </summary>
        public const byte RequestSquadDeploy = 88;
        public const byte RequestSquadAttack = 90;
        public const byte RequestSquadGuard = 92;
        public const byte RequestSquadUnGuard = 93;
        public const byte RequestSquadSearch = 94;
        /// <summary>
        /// Harvest sits at 55, far from the other squad values in the 88 to 100 and 208 to 219
        /// ranges, so squad requests cannot be recognised by range alone.
        /// </summary>
        public const byte RequestSquadHarvest = 55;
        public const byte RequestSquadMove = 96;
        public const byte RequestSquadFollow = 97;
        public const byte RequestSquadExit = 98;
        public const byte RequestSquadCancelAction = 100;
        /// <summary>
        /// Squad study, teleport, destroy, capture and priority requests occupy 208 to 219 in no
        /// set order; 209, 213, 215 and 217 are free.
        /// </summary>
        public const byte RequestSquadStudyRelic = 212;
        public const byte RequestSquadStudyResource = 214;
        public const byte RequestSquadTeleportRelic = 211;
        public const byte RequestSquadTeleportResource = 208;
        public const byte RequestSquadDestroyResource = 216;
        public const byte RequestSquadCaptureTerritory = 218;
        public const byte RequestSquadSetCombatPriority = 219;
        /// <summary>
        /// Quest inspection, fighter hire, battle join and exit, and squad select use the even
        /// values 102 to 110; 111, 112 and 113 are free.
        /// </summary>
        public const byte RequestInspectQuest = 102;
        public const byte RequestFighterHire = 104;
        public const byte RequestBattleJoin = 106;
        public const byte RequestBattleExit = 108;
        /// <summary>
        /// 110 builds SquadSelectRequest, whose class name reverses the word order of the constant.
        /// </summary>
        public const byte RequestSelectSquad = 110;
        /// <summary>
        /// Guild requests run from 114 to 139, except the banner change, which uses 87 between chat
        /// at 86 and squad deploy at 88.
        /// </summary>
        public const byte RequestGuildCreate = 114;
        public const byte RequestGuildSetMotd = 115;
        public const byte RequestGuildChangeBanner = 87;
        public const byte RequestGuildInviteAccept = 120;
        public const byte RequestGuildInviteReject = 122;
        public const byte RequestGuildInvite = 124;
        public const byte RequestGuildLeave = 126;
        public const byte RequestGuildLockdown = 127;
        public const byte RequestGuildHallDeploy = 128;
        public const byte RequestGuildHallRecall = 130;
        public const byte RequestGuildHallEdit = 131;
        public const byte RequestGuildPromote = 132;
        public const byte RequestGuildDemote = 134;
        public const byte RequestGuildKick = 136;
        public const byte RequestGuildToggleSeeInvites = 138;
        public const byte RequestGuildDeposit = 139;
        /// <summary>
        /// Cap increases use 140, 142 and 143; 141 is free.
        /// </summary>
        public const byte RequestCapIncreaseItems = 140;
        public const byte RequestCapIncreaseFighters = 142;
        public const byte RequestCapIncreaseSquads = 143;
        /// <summary>
        /// Super-prefixed requests fill 144 to 190, mostly stepping by two, with odd values such as
        /// 147, 149, 159 and 177 placed between them.
        /// </summary>
        public const byte RequestSuperSilence = 144;
        public const byte RequestSuperBan = 146;
        public const byte RequestSuperEcho = 147;
        public const byte RequestSuperJoinGuild = 148;
        public const byte RequestSuperSetCaps = 149;
        public const byte RequestSuperAddMoney = 150;
        public const byte RequestSuperRemoveMoney = 152;
        public const byte RequestSuperAddTitle = 154;
        public const byte RequestSuperRemoveTitle = 156;
        public const byte RequestSuperGuildSetName = 158;
        public const byte RequestSuperClearMotd = 159;
        public const byte RequestSuperItemSetName = 162;
        public const byte RequestSuperFighterClone = 164;
        public const byte RequestSuperFighterEnhance = 166;
        public const byte RequestSuperFighterMove = 168;
        public const byte RequestSuperItemClone = 170;
        public const byte RequestSuperItemEnhance = 172;
        public const byte RequestSuperItemMove = 174;
        /// <summary>
        /// Fighter modifiers use 176, 177, 178, 180 and 182; item modifiers use 184 to 190 in steps
        /// of two.
        /// </summary>
        public const byte RequestSuperFighterModStat = 176;
        public const byte RequestSuperFighterModRarity = 177;
        public const byte RequestSuperFighterModType = 178;
        public const byte RequestSuperFighterModRace = 180;
        public const byte RequestSuperFighterModLevel = 182;
        public const byte RequestSuperItemModStat = 184;
        public const byte RequestSuperItemModRarity = 186;
        public const byte RequestSuperItemModLevel = 188;
        public const byte RequestSuperItemModEnchant = 190;
        public const byte RequestMailGetPage = 210;
        /// <summary>
        /// Pin and unpin take the consecutive values 191 to 194, directly after 190, so no gap
        /// separates them from the super item modifiers.
        /// </summary>
        public const byte RequestPinFighter = 191;
        public const byte RequestPinItem = 192;
        public const byte RequestUnPinFighter = 193;
        public const byte RequestUnPinItem = 194;



        /// <summary>
        /// Returns a new, empty request on each call, unlike the shared instances handed out by the
        /// request classes' static Get helpers; for example, typeByte 36 gives a fresh
        /// CraftItemRequest and 57 a fresh FighterReRollStatsRequest. The bytes 104, 70 and 47 that
        /// ShowBattleReportCommand, ShowJimmyCommand and ShowSquadMoveCommand report as
        /// TypeIdentityByte also appear here. Passed to this method, they yield FighterHireRequest,
        /// FighterToggleVanityRequest and ItemBuyoutRequest, because only request classes are
        /// built.
        /// </summary>
        public static SbNetCommand CreateFromByte(byte typeByte)
        {
            // Case order doesn't affect the result. C# rejects duplicate case labels, so two
            // constants used here with the same value would stop the build.
            switch(typeByte)
            {
                case RequestAccountLogin:
                    return new AccountLoginRequest();

                case RequestAccountCreate:
                    return new AccountCreateRequest();

                case RequestAccountResetPassword:
                    return new AccountResetPasswordRequest();

                // The pin cases are matched early although their constants are declared last; only
                // the value decides which case runs.
                case RequestPinFighter:
                    return new PinFighterRequest();

                case RequestPinItem:
                    return new PinItemRequest();

                case RequestUnPinFighter:
                    return new UnPinFighterRequest();

                case RequestUnPinItem:
                    return new UnPinItemRequest();

                case RequestPlayerTogglePvP:
                    return new PlayerTogglePvPRequest();

                case RequestToggleBattleAi:
                    return new ToggleBattleAiRequest();

                case RequestSubmitPromoCode:
                    return new SubmitPromoCodeRequest();

                case RequestSubmitMagicalSpell:
                    return new SubmitMagicalSpellRequest();

                case RequestMailSend:
                    return new MailSendRequest();

                case RequestMailSendGuild:
                    return new MailSendGuildRequest();

                case RequestMailSendEveryone:
                    return new MailSendEveryoneRequest();

                case RequestMailRead:
                    return new MailReadRequest();

                case RequestMailDelete:
                    return new MailDeleteRequest();

                case RequestMailTakeAttachment:
                    return new MailTakeAttachmentRequest();

                // The search cases construct classes named SearchRequest..., so constant and class
                // names don't line up word for word.
                case RequestSearchPlayers:
                    return new SearchRequestPlayers();

                case RequestAuctionsEndingSoon:
                    return new AuctionsEndingSoonRequest();

                case RequestAuctionsGuildExclusive:
                    return new AuctionsGuildExclusiveRequest();

                case RequestPlayerIgnore:
                    return new PlayerIgnoreRequest();

                case RequestPlayerFriend:
                    return new PlayerFriendRequest();

                case RequestSearchFighters:
                    return new SearchRequestFighters();

                case RequestSearchItems:
                    return new SearchRequestItems();

                case RequestInspectPlayer:
                    return new InspectPlayerRequest();

                case RequestInspectSquad:
                    return new InspectSquadRequest();

                case RequestInspectGuildMembers:
                    return new InspectGuildMembersRequest();

                case RequestBattleAction:
                    return new BattleActionRequest();

                case RequestCraftItem:
                    return new CraftItemRequest();

                case RequestItemUnequip:
                    return new ItemUnequipRequest();

                case RequestItemEquipSwap:
                    return new ItemEquipSwapRequest();

                case RequestAuctionSetItem:
                    return new AuctionSetItemRequest();

                case RequestAuctionCancelItem:
                    return new AuctionCancelItemRequest();

                case RequestItemBid:
                    return new ItemBidRequest();

                case RequestItemBuyout:
                    return new ItemBuyoutRequest();

                case RequestDeleteGateKey:
                    return new DeleteGateKeyRequest();

                case RequestItemScrap:
                    return new ItemScrapRequest();

                case RequestItemUnbind:
                    return new ItemUnbindRequest();

                case RequestItemRepair:
                    return new ItemRepairRequest();

                case RequestItemConsume:
                    return new ItemConsumeRequest();

                case RequestItemEnhance:
                    return new ItemEnhanceRequest();

                case RequestFightersRepair:
                    return new FightersRepairRequest();

                case RequestFighterReRollStats:
                    return new FighterReRollStatsRequest();

                case RequestFighterDismiss:
                    return new FighterDismissRequest();

                case RequestAuctionSetFighter:
                    return new AuctionSetFighterRequest();

                case RequestAuctionCancelFighter:
                    return new AuctionCancelFighterRequest();

                case RequestFighterSetPortrait:
                    return new FighterSetPortraitRequest();

                case RequestFighterSetName:
                    return new FighterSetNameRequest();

                case RequestFighterSetVisuals:
                    return new FighterSetVisualsRequest();

                case RequestFighterBid:
                    return new FighterBidRequest();

                case RequestFighterBuyout:
                    return new FighterBuyoutRequest();

                case RequestFighterToggleHelm:
                    return new FighterToggleHelmRequest();

                case RequestFighterToggleVanity:
                    return new FighterToggleVanityRequest();

                case RequestFighterToggleSex:
                    return new FighterToggleSexRequest();

                case RequestFighterToggleAi:
                    return new FighterToggleAiRequest();

                case RequestFighterRandomName:
                    return new FighterRandomNameRequest();

                case RequestFighterAscend:
                    return new FighterAscendRequest();

                case RequestFighterEnhance:
                    return new FighterEnhanceRequest();

                case RequestChat:
                    return new ChatRequest();

                case RequestSquadDeploy:
                    return new SquadDeployRequest();

                case RequestSquadAttack:
                    return new SquadAttackRequest();

                case RequestSquadGuard:
                    return new SquadGuardRequest();

                case RequestSquadUnGuard:
                    return new SquadUnGuardRequest();

                case RequestSquadSearch:
                    return new SquadSearchRequest();

                // Harvest's case sits with the squad cases even though its value, 55, lies among
                // the item and fighter numbers.
                case RequestSquadHarvest:
                    return new SquadHarvestRequest();

                case RequestSquadMove:
                    return new SquadMoveRequest();

                case RequestSquadFollow:
                    return new SquadFollowRequest();

                case RequestSquadExit:
                    return new SquadExitRequest();

                case RequestSquadCancelAction:
                    return new SquadCancelActionRequest();

                case RequestSquadStudyRelic:
                    return new SquadStudyRelicRequest();

                case RequestSquadStudyResource:
                    return new SquadStudyResourceRequest();

                case RequestSquadTeleportRelic:
                    return new SquadTeleportRelicRequest();

                case RequestSquadTeleportResource:
                    return new SquadTeleportResourceRequest();

                case RequestSquadDestroyResource:
                    return new SquadDestroyResourceRequest();

                case RequestSquadCaptureTerritory:
                    return new SquadCaptureTerritoryRequest();

                case RequestSquadSetCombatPriority:
                    return new SquadSetCombatPriorityRequest();

                case RequestInspectQuest:
                    return new InspectQuestRequest();

                case RequestFighterHire:
                    return new FighterHireRequest();

                case RequestBattleJoin:
                    return new BattleJoinRequest();

                case RequestBattleExit:
                    return new BattleExitRequest();

                case RequestSelectSquad:
                    return new SquadSelectRequest();

                case RequestGuildCreate:
                    return new GuildCreateRequest();

                case RequestGuildSetMotd:
                    return new GuildSetMotdRequest();

                case RequestGuildInviteAccept:
                    return new GuildInviteAcceptRequest();

                case RequestGuildInviteReject:
                    return new GuildInviteRejectRequest();

                case RequestGuildInvite:
                    return new GuildInviteRequest();

                case RequestGuildLeave:
                    return new GuildLeaveRequest();

                case RequestGuildLockdown:
                    return new GuildLockdownRequest();

                case RequestGuildHallDeploy:
                    return new GuildHallDeployRequest();

                case RequestGuildHallRecall:
                    return new GuildHallRecallRequest();

                case RequestGuildHallEdit:
                    return new GuildHallEditRequest();

                case RequestGuildPromote:
                    return new GuildPromoteRequest();

                case RequestGuildDemote:
                    return new GuildDemoteRequest();

                case RequestGuildKick:
                    return new GuildKickRequest();

                case RequestGuildToggleSeeInvites:
                    return new GuildToggleSeeInvitesRequest();

                case RequestGuildDeposit:
                    return new GuildDepositRequest();

                case RequestCapIncreaseItems:
                    return new CapIncreaseItemsRequest();

                case RequestCapIncreaseFighters:
                    return new CapIncreaseFightersRequest();

                case RequestCapIncreaseSquads:
                    return new CapIncreaseSquadsRequest();

                case RequestSuperSilence:
                    return new SuperSilenceRequest();

                case RequestSuperBan:
                    return new SuperBanRequest();

                case RequestSuperEcho:
                    return new SuperEchoRequest();

                case RequestSuperJoinGuild:
                    return new SuperJoinGuildRequest();

                case RequestSuperSetCaps:
                    return new SuperSetCapsRequest();

                case RequestSuperAddMoney:
                    return new SuperAddMoneyRequest();

                case RequestSuperRemoveMoney:
                    return new SuperRemoveMoneyRequest();

                case RequestSuperAddTitle:
                    return new SuperAddTitleRequest();

                case RequestSuperRemoveTitle:
                    return new SuperRemoveTitleRequest();

                // SetTitle and SetSettings are matched here, after several super cases, although
                // their values 82 and 84 are lower.
                case RequestSetTitle:
                    return new SetTitleRequest();

                case RequestSetSettings:
                    return new SetSettingsRequest();

                case RequestGuildChangeBanner:
                    return new GuildChangeBannerRequest();

                case RequestSuperGuildSetName:
                    return new SuperGuildSetNameRequest();

                // The constant RequestSuperClearMotd builds a SuperGuildClearMotdRequest, so
                // searching by constant name will not find the class.
                case RequestSuperClearMotd:
                    return new SuperGuildClearMotdRequest();

                case RequestSuperItemSetName:
                    return new SuperItemSetNameRequest();

                case RequestSuperFighterClone:
                    return new SuperFighterCloneRequest();

                case RequestSuperFighterEnhance:
                    return new SuperFighterEnhanceRequest();

                case RequestSuperItemClone:
                    return new SuperItemCloneRequest();

                case RequestSuperItemEnhance:
                    return new SuperItemEnhanceRequest();

                case RequestSuperFighterMove:
                    return new SuperFighterMoveRequest();

                case RequestSuperItemMove:
                    return new SuperItemMoveRequest();

                case RequestSuperFighterModStat:
                    return new SuperFighterModStatRequest();

                case RequestSuperFighterModRarity:
                    return new SuperFighterModRarityRequest();

                case RequestSuperFighterModType:
                    return new SuperFighterModTypeRequest();

                case RequestSuperFighterModRace:
                    return new SuperFighterModRaceRequest();

                case RequestSuperFighterModLevel:
                    return new SuperFighterModLevelRequest();

                case RequestSuperItemModStat:
                    return new SuperItemModStatRequest();

                case RequestSuperItemModRarity:
                    return new SuperItemModRarityRequest();

                case RequestSuperItemModLevel:
                    return new SuperItemModLevelRequest();

                case RequestSuperItemModEnchant:
                    return new SuperItemModEnchantRequest();

                case RequestMailGetPage:
                    return new MailGetPageRequest();

                // Any byte not listed, such as 0, 1, 3, 5, 22 or 255, reaches here and throws
                // System.Exception with the byte in its message, so the caller receives an
                // exception, never a null command.
                default: throw new Exception("Unrecognized PitRequestType typeByte: " + typeByte);
            }
        }

        /// <summary>
        /// Adapter for code that expects an ISbCommandFactory. Create passes the byte straight to
        /// CreateFromByte, so it returns new instances and throws on unknown bytes in the same way.
        /// </summary>
        public class PitRequestFactory : ISbCommandFactory
        {
            public SbNetCommand Create(byte typeByte)
            {
                return PitRequestType.CreateFromByte(typeByte);
            }
        }
    }
}
