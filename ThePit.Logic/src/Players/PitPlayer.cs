/*
 * Holds one player's account state and decides, rule by rule, whether that player may perform each
 * game action. The constructor builds the per-player components, such as money, caps, items,
 * fighters, squads, quests and crafting, each given this player as its owner; only one of the two
 * mailbox kinds is created, chosen by the isServer flag. Most public methods are Can... checks
 * that stop at the first failed rule, put a user-facing message in errorMsg and return false, or
 * return true with a null message. Property setters raise OnChanged, which also drops the cached
 * portrait names. The network overrides choose which components go to a session, and owner-only
 * data goes only to the player's own session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Players
{
    /// <summary>
    /// Overrides the PitObject hooks OnChanged, GetNetCommand, PreSendTo and PostSendTo, which tie
    /// property changes and network sync into the base object.
    /// </summary>
    public class PitPlayer : PitObject
    {
        /// <summary>
        /// Each component field below is assigned once in the constructor with this player as owner
        /// and is readonly, so references to it held elsewhere stay valid for the player's
        /// lifetime.
        /// </summary>
        public readonly PlayerMoney Money;
        public readonly PlayerCaps Caps;
        public readonly PlayerSocial Social;
        public readonly PlayerTitles Titles;
        public readonly PlayerKeychain Keychain;

        public readonly PlayerItems Items;
        public readonly PlayerFighters Fighters;
        public readonly PlayerSquads Squads;

        public readonly PlayerBattleStatus BattleStatus;
        public readonly PlayerOnlineStatus OnlineStatus;
        public readonly PlayerModStatus ModStatus;

        public readonly PlayerSettings Settings;
        public readonly PlayerMap Map;
        public readonly PlayerStats Stats;

        /// <summary>
        /// Exactly one of these two is non-null: the server build gets ServerMailbox and the client
        /// build gets ClientMailbox, so callers must null-check the one for the side they run on.
        /// </summary>
        public readonly ServerPlayerMailbox ServerMailbox;
        public readonly ClientPlayerMailbox ClientMailbox;
        public readonly PlayerQuestTracker QuestTracker;
        public readonly PlayerCrafting Crafting;

        public int StallingTracker;

        /// <summary>
        /// Null while no session is attached; IsConnected and every Send overload test this field,
        /// and the MySession setter is the only code here that writes it.
        /// </summary>
        private IServerSession _mySession;
        /// <summary>
        /// Starts as an empty string rather than null, so the MyTitle getter returns a non-null
        /// value until a caller assigns null.
        /// </summary>
        private string _myTitle = string.Empty;
        /// <summary>
        /// An empty file name means no hero portrait, and GetLastHeroPortraitUrl then returns null;
        /// the URL field caches the address built from this name and is cleared whenever the name
        /// changes.
        /// </summary>
        private string _lastHeroPortraitFileName = string.Empty;
        private string _lastHeroPortraitUrl;
        private GuildRankType _guildRank;
        private PitGuild _guild;

        /// <summary>
        /// A set _superUser flag skips the rank and ownership rules in CanGuildAction,
        /// CanChangeFighterName and CanChangeGuildBanner, and it also makes StaffMember true.
        /// </summary>
        private bool _superUser, _ignoreGuildInvites;
        private byte _level;
        /// <summary>
        /// DireFaction.NULL marks a human player; any other faction makes IsAI true, and many
        /// checks below skip their human-only rules for such players.
        /// </summary>
        private DireFaction _faction;

        /// <summary>
        /// Lazily built portrait name and address, cached by GetPortraitFileName and GetPortraitUrl
        /// and reset to null by OnChanged so they are rebuilt after any change.
        /// </summary>
        private string _portraitUrl, _portraitFileName;
        /// <summary>
        /// _pvp gates searching and harvesting in dungeons above level 5, guarding, attacking other
        /// players, destroying resources and capturing territory.
        /// </summary>
        private bool _dungeonMaster, _pvp;

        /// <summary>
        /// isServer only decides which mailbox component exists; all other components are built the
        /// same way on both sides.
        /// </summary>
        public PitPlayer(bool isServer)
        {
            Money = new PlayerMoney(this);
            Caps = new PlayerCaps(this);
            Social = new PlayerSocial(this);
            Items = new PlayerItems(this);
            Fighters = new PlayerFighters(this);
            Squads = new PlayerSquads(this);
            BattleStatus = new PlayerBattleStatus(this);
            OnlineStatus = new PlayerOnlineStatus(this);
            Titles = new PlayerTitles(this);
            Keychain = new PlayerKeychain(this);
            ModStatus = new PlayerModStatus(this);
            Settings = new PlayerSettings(this);
            Map = new PlayerMap(this);
            Stats = new PlayerStats(this);
            ServerMailbox = isServer ? new ServerPlayerMailbox(this) : null;
            ClientMailbox = isServer ? null : new ClientPlayerMailbox(this);
            QuestTracker = new PlayerQuestTracker(this);
            Crafting = new PlayerCrafting(this);
        }

        #region Auctions

        /// <summary>
        /// Checks run in this order: general sale rules, listed for sale, buyout price set, not the
        /// caller's own fighter, player exclusivity, guild exclusivity. On failure myCost stays
        /// int.MaxValue, so a caller that compares it against money will never find it affordable.
        /// Example: buyout 5,000 while the caller already holds the high bid of 3,000 gives myCost
        /// 2,000, because the standing bid counts toward the price.
        /// </summary>
        public bool CanBuyoutFighter(PitFighter fighter, out int myCost, out string errorMsg)
        {
            myCost = int.MaxValue;

            if (!CanFighterBeAuctioned(fighter, out errorMsg)) return false;
            var auction = fighter.Auction;

            if (!auction.IsForSale)
            {
                errorMsg = "This fighter is not for sale!";
                return false;
            }

            if (auction.Buyout <= 0)
            {
                errorMsg = "This auction has no buyout!";
                return false;
            }

            // Ownership is read from fighter.Player, the same field CanFighterBeAuctioned already
            // required to be non-null.
            if (fighter.Player == this)
            {
                errorMsg = "You cannot buy your own fighter!";
                return false;
            }

            var exclusivePlayer = auction.ExclusivePlayer;
            if (exclusivePlayer != null && exclusivePlayer != this)
            {
                errorMsg = "This auction is exclusive to " + exclusivePlayer.Name + "!\nYou cannot bid on it at this time!";
                return false;
            }

            var exclusiveGuild = auction.ExclusiveGuild;
            // A player with no guild has a null _guild, which never equals a non-null exclusive
            // guild, so guild-exclusive auctions always refuse guildless players.
            if (exclusiveGuild != null && exclusiveGuild != _guild)
            {
                errorMsg = "This auction is exclusive to <" + exclusiveGuild.Name + ">!\nOnly their guild members can bid on it!";
                return false;
            }

            // The buyout is reduced only when this player is the current bidder; other players pay
            // the full buyout.
            myCost = auction.Buyout;
            if (auction.Bidder == this)
            {
                myCost -= auction.CurrentBid;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Same rule order and cost rule as CanBuyoutFighter, but ownership is read from
        /// item.Location.Player. Example: buyout 800 with no standing bid from the caller gives
        /// myCost 800.
        /// </summary>
        public bool CanBuyoutItem(PitItem item, out int myCost, out string errorMsg)
        {
            myCost = int.MaxValue;

            if (!CanItemBeAuctioned(item, out errorMsg)) return false;
            var auction = item.Auction;

            if (!auction.IsForSale)
            {
                errorMsg = "This item is not for sale!";
                return false;
            }

            if (auction.Buyout <= 0)
            {
                errorMsg = "This auction has no buyout!";
                return false;
            }

            if (item.Location.Player == this)
            {
                errorMsg = "You cannot buy your own item!";
                return false;
            }

            var exclusivePlayer = auction.ExclusivePlayer;
            if (exclusivePlayer != null && exclusivePlayer != this)
            {
                errorMsg = "This auction is exclusive to " + exclusivePlayer.Name + "!\nYou cannot bid on it at this time!";
                return false;
            }

            var exclusiveGuild = auction.ExclusiveGuild;
            if (exclusiveGuild != null && exclusiveGuild != _guild)
            {
                errorMsg = "This auction is exclusive to <" + exclusiveGuild.Name + ">!\nOnly their guild members can bid on it!";
                return false;
            }

            myCost = auction.Buyout;
            if (auction.Bidder == this)
            {
                myCost -= auction.CurrentBid;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Validates a maximum bid, not a final price. A set buyout caps the bid: with buyout
        /// 1,000, a max bid of 1,000 is refused and 999 passes that step. The range check then
        /// rejects negatives and amounts above SILVERS_MAX_AMT. A current high bidder may only
        /// raise or keep the max, and skips the exclusivity and minimum-next-bid rules, which apply
        /// only to new bidders.
        /// </summary>
        public bool CanBidOnFighter(PitFighter fighter, int myMaxBid, out string errorMsg)
        {
            if (!CanFighterBeAuctioned(fighter, out errorMsg)) return false;
            var auction = fighter.Auction;

            if (!auction.IsForSale)
            {
                errorMsg = "This fighter is not for sale!";
                return false;
            }

            if (fighter.Player == this)
            {
                errorMsg = "You cannot buy your own fighter!";
                return false;
            }

            // A buyout-only listing accepts no bids at all, so this comes before any check on the
            // bid amount.
            if (auction.IsBuyoutOnly)
            {
                errorMsg = "You must buyout this fighter to purchase it!";
                return false;
            }

            if (auction.Buyout > 0 && myMaxBid >= auction.Buyout)
            {
                errorMsg = "Your bid must be lower than the buyout!\n(Or you can just buy the fighter out)";
                return false;
            }

            if (myMaxBid < 0 || myMaxBid > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Invalid Max Bid: " + myMaxBid;
                return false;
            }

            int currentBid;
            // Example: already the high bidder at 1,500, a new max of 1,400 is refused and 1,500
            // or more passes.
            if (auction.Bidder == this)
            {
                currentBid = auction.CurrentBid;
                if (myMaxBid < currentBid)
                {
                    errorMsg = "You already bid " + currentBid.ToString("#,0") + " Silvers!\nYour max bid cannot be lower!";
                    return false;
                }
            }
            else
            {
                var exclusivePlayer = auction.ExclusivePlayer;
                if (exclusivePlayer != null && exclusivePlayer != this)
                {
                    errorMsg = "This auction is exclusive to " + exclusivePlayer.Name + "!\nYou cannot bid on it at this time!";
                    return false;
                }

                var exclusiveGuild = auction.ExclusiveGuild;
                if (exclusiveGuild != null && exclusiveGuild != _guild)
                {
                    errorMsg = "This auction is exclusive to <" + exclusiveGuild.Name + ">!\nOnly their guild members can bid on it!";
                    return false;
                }

                // MinNextBid comes from the auction component; a new bidder's max must reach it.
                // Example: MinNextBid 1,200 refuses a max of 1,100.
                var minBid = auction.MinNextBid;
                if (myMaxBid < minBid)
                {
                    errorMsg = "The next bid must be at least " + minBid.ToString("#,0") + " Silvers!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Item twin of CanBidOnFighter with the same rules and order; ownership is read from
        /// item.Location.Player.
        /// </summary>
        public bool CanBidOnItem(PitItem item, int myMaxBid, out string errorMsg)
        {
            if (!CanItemBeAuctioned(item, out errorMsg)) return false;
            var auction = item.Auction;

            if (!auction.IsForSale)
            {
                errorMsg = "This item is not for sale!";
                return false;
            }

            if (item.Location.Player == this)
            {
                errorMsg = "You cannot buy your own item!";
                return false;
            }

            if (auction.IsBuyoutOnly)
            {
                errorMsg = "You must buyout this item to purchase it!";
                return false;
            }

            if (auction.Buyout > 0 && myMaxBid >= auction.Buyout)
            {
                errorMsg = "Your bid must be lower than the buyout!\n(Or you can just buy the item out)";
                return false;
            }

            if (myMaxBid < 0 || myMaxBid > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Invalid Max Bid: " + myMaxBid;
                return false;
            }

            int currentBid;
            if (auction.Bidder == this)
            {
                currentBid = auction.CurrentBid;
                if (myMaxBid < currentBid)
                {
                    errorMsg = "You already bid " + currentBid.ToString("#,0") + " Silvers!\nYour max bid cannot be lower!";
                    return false;
                }
            }
            else
            {
                var exclusivePlayer = auction.ExclusivePlayer;
                if (exclusivePlayer != null && exclusivePlayer != this)
                {
                    errorMsg = "This auction is exclusive to " + exclusivePlayer.Name + "!\nYou cannot bid on it at this time!";
                    return false;
                }

                var exclusiveGuild = auction.ExclusiveGuild;
                if (exclusiveGuild != null && exclusiveGuild != _guild)
                {
                    errorMsg = "This auction is exclusive to <" + exclusiveGuild.Name + ">!\nOnly their guild members can bid on it!";
                    return false;
                }

                var minBid = auction.MinNextBid;
                if (myMaxBid < minBid)
                {
                    errorMsg = "The next bid must be at least " + minBid.ToString("#,0") + " Silvers!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Only the owner may cancel. A sale with no bidder can be cancelled at any time; once
        /// someone has bid, cancelling is refused when fewer than 180 minutes remain. Example:
        /// 179.5 minutes left with a bidder is refused; 200 minutes left is allowed.
        /// </summary>
        public bool CanCancelAuction(PitFighter fighter, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            // This reads fighter.IsForSale, not fighter.Auction.IsForSale as the bid methods do.
            if (!fighter.IsForSale)
            {
                errorMsg = "Fighter is not for sale!";
                return false;
            }

            if (fighter.Player != this)
            {
                errorMsg = "You do not control this fighter!";
                return false;
            }

            if (fighter.Auction.Bidder != null && fighter.Auction.RemainingMinutes < 180d)
            {
                errorMsg = "You cannot cancel this auction!\nIt has a bidder with less than 3 hours left!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Item twin of the fighter overload, with the same 180-minute rule once a bidder exists.
        /// </summary>
        public bool CanCancelAuction(PitItem item, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (!item.IsForSale)
            {
                errorMsg = "Item is not for sale!";
                return false;
            }

            if (item.Location.Player != this)
            {
                errorMsg = "You do not control this item!";
                return false;
            }

            if (item.Auction.Bidder != null && item.Auction.RemainingMinutes < 180d)
            {
                errorMsg = "You cannot cancel this auction!\nIt has a bidder with less than 3 hours left!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Order: general sale rules, price and duration rules, ownership, then guild-only
        /// listings. An AI player may list guild-only without being in a guild because that rule
        /// sits inside the !IsAI block.
        /// </summary>
        public bool CanSetFighterAuction(PitFighter fighter, int minBid, int buyout, double days, bool myGuildOnly, out string errorMsg)
        {
            if (!CanFighterBeAuctioned(fighter, out errorMsg)) return false;
            if (!ValidateSetAuction(fighter.Auction, minBid, buyout, days, out errorMsg)) return false;

            if (fighter.Player != this)
            {
                errorMsg = "You do not control this fighter!";
                return false;
            }

            if (!IsAI)
            {
                if (myGuildOnly && _guild == null)
                {
                    errorMsg = "You are not in a guild!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Item twin of CanSetFighterAuction; ownership is read from item.Location.Player.
        /// </summary>
        public bool CanSetItemAuction(PitItem item, int minBid, int buyout, double days, bool myGuildOnly, out string errorMsg)
        {
            if (!CanItemBeAuctioned(item, out errorMsg)) return false;
            if (!ValidateSetAuction(item.Auction, minBid, buyout, days, out errorMsg)) return false;

            if (item.Location.Player != this)
            {
                errorMsg = "You do not own this item!";
                return false;
            }

            if (!IsAI)
            {
                if (myGuildOnly && _guild == null)
                {
                    errorMsg = "You are not in a guild!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Shared by the fighter buyout, bid and listing checks. A fighter qualifies only when it
        /// sits in some player's roster, is not the hero, is not AI, has status NULL (not busy),
        /// has nothing equipped and is not NoDrop (account bound).
        /// </summary>
        private static bool CanFighterBeAuctioned(PitFighter fighter, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (fighter.Player == null)
            {
                errorMsg = "This fighter is not in a player's inventory!";
                return false;
            }

            if (fighter.Type == FighterType.Hero)
            {
                errorMsg = "Heroes cannot be sold!";
                return false;
            }

            if (fighter.IsAI)
            {
                errorMsg = "AI fighters cannot be sold!";
                return false;
            }

            // FighterStatusType.NULL is the idle status; any other status, such as being in
            // battle, is shown to the user by name.
            if (fighter.Status != FighterStatusType.NULL)
            {
                errorMsg = "Fighter is busy! (" + fighter.Status.GetName() + ")";
                return false;
            }

            if (fighter.Equipment.GetHasAny())
            {
                errorMsg = "Fighter cannot have any items equipped!";
                return false;
            }

            if (fighter.NoDrop)
            {
                errorMsg = "Account Bound fighters cannot be traded or sold!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Shared by the item buyout, bid and listing checks. The mailbox test comes before the
        /// player test, so an item in a mailbox gets the more specific message. Bound, basic and
        /// zero-durability items are refused.
        /// </summary>
        private static bool CanItemBeAuctioned(PitItem item, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (item.Location.Player == null)
            {
                errorMsg = "This item is not in a player's inventory!";
                return false;
            }

            if (item.NoDrop)
            {
                errorMsg = "Account Bound items cannot be traded or sold!";
                return false;
            }

            if (item.BasicItem)
            {
                errorMsg = "Basic items cannot be traded or sold!";
                return false;
            }

            // Zero or negative durability both count as damaged.
            if (item.Durability <= 0)
            {
                errorMsg = "This item is damaged and cannot be sold!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Price and duration rules for creating or updating a listing, shared by fighters and
        /// items through the generic auction component. If the listing is live and already has a
        /// bidder, the new minimum bid cannot drop below the current bid. minBid must lie between
        /// 200 and SILVERS_MAX_AMT. A buyout of 0 means none; otherwise it must be at least minBid
        /// and at most the maximum. Duration must lie between 0.001 days (about 1.4 minutes) and
        /// AUCTION_MAX_DAYS.
        /// </summary>
        private static bool ValidateSetAuction<T>(AuctionComponent<T> auction, int minBid, int buyout, double days, out string errorMsg) where T : PitObject
        {
            if (auction.IsForSale && auction.Bidder != null && minBid < auction.CurrentBid)
            {
                errorMsg = "The current bid is already " + auction.CurrentBid.ToString("#,0") + " Silvers!";
                return false;
            }

            if (minBid < 200)
            {
                errorMsg = "Bid must be at least " + 200 + " Silvers!";
                return false;
            }

            if (minBid > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Invalid Bid: " + minBid;
                return false;
            }

            // Example: minBid 500 with buyout 400 is refused here, while buyout 0 skips this rule
            // and the range check below accepts it.
            if (buyout > 0 && buyout < minBid)
            {
                errorMsg = "Buyout cannot be less than the bid!";
                return false;
            }

            if (buyout < 0 || buyout > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Invalid Buyout: " + buyout;
                return false;
            }

            if (days < 0.001 || days > PitConstants.AUCTION_MAX_DAYS)
            {
                errorMsg = "Invalid Days: " + days;
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Squads

        /// <summary>
        /// Only the case where all three fighters are null is refused up front; when some are null,
        /// only the non-null ones go through CanFighterEnterDungeon. The squad cap uses
        /// Squads.IsFull, and Caps.Squads supplies the maximum shown in the message.
        /// </summary>
        public bool CanDeploySquad(DungeonNode node, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC, out string errorMsg)
        {
            if (fighterA == null && fighterB == null && fighterC == null)
            {
                errorMsg = "You must select exactly 3 fighters!";
                return false;
            }

            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (Squads.IsFull)
            {
                errorMsg = "You already have " + Squads.Count + " squads deployed!\n(" + Caps.Squads + " Max)";
                return false;
            }

            var dungeon = node.Dungeon;
            // errorMsg from the first failing fighter is passed through unchanged, and later
            // fighters are not checked.
            if (fighterA != null && !CanFighterEnterDungeon(fighterA, dungeon, out errorMsg)) return false;
            if (fighterB != null && !CanFighterEnterDungeon(fighterB, dungeon, out errorMsg)) return false;
            if (fighterC != null && !CanFighterEnterDungeon(fighterC, dungeon, out errorMsg)) return false;

            errorMsg = null;
            return true;
        }

        public bool CanFighterEnterDungeon(PitFighter fighter, PitDungeon dungeon, out string errorMsg)
        {
            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The squad must belong to this player, stand on a node and be idle. Dungeons above level
        /// 5 also need PvP on: level 5 is open to everyone, and level 6 is not.
        /// </summary>
        public bool CanSquadSearch(PitSquad mySquad, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "Squad is null!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            var dungeon = node.Dungeon;
            if (!_pvp && dungeon.Level > 5)
            {
                errorMsg = "You must turn on PvP to search this location!\n(You will also earn Bonus Xp and Skull Rewards)";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Same ownership, node and idle checks as CanSquadSearch, with no dungeon-level or PvP
        /// rule.
        /// </summary>
        public bool CanSquadExit(PitSquad mySquad, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "Squad is null!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Returns no message, only a yes or no. Only a squad that is idle and guarding on a node
        /// can be unguarded. AI-owned squads never can. The owner always can. Otherwise the caller
        /// must share the owner's guild and hold enough rank: Officers only over members ranked
        /// below Officer, Commanders and Leaders over anyone, and all other ranks never. The
        /// Officer case relies on the enum order ranking lower ranks below higher ones.
        /// </summary>
        public bool CanSquadUnGuard(PitSquad squad)
        {
            if (squad == null) return false;
            if (squad.Node == null) return false;
            if (squad.State.Action != SquadAction.IdleAndGuarding) return false;

            var owner = squad.Player;
            if (owner == null || owner.IsAI) return false;
            if (owner == this) return true;
            if (_guild == null || _guild != owner.Guild) return false;

            switch (_guildRank)
            {
            default:
                return false;

            case GuildRankType.Officer:
                return owner.GuildRank < GuildRankType.Officer;

            case GuildRankType.Commander:
            case GuildRankType.Leader:
                return true;
            }
        }

        /// <summary>
        /// Rules for every player: the squad must be theirs, on a node that is not protected and
        /// allows guards, and idle. Human players also need items within the dungeon's maximum, PvP
        /// on, a skull-ready squad, no enemy Guild Hall, and every equipped item at least
        /// MinGuardItemLevel. Then, for all players, no other guild may hold the node's guard, no
        /// enemy may be on this tile or the four adjacent tiles, and the guard cap must not be
        /// reached.
        /// </summary>
        public bool CanSquadGuard(PitSquad mySquad, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "Squad is null!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            if (node.IsProtected)
            {
                errorMsg = "Guarding is not allowed in protected checkpoints!";
                return false;
            }

            if (!node.CanSquadsGuard)
            {
                errorMsg = "This location cannot be guarded!";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            if (!IsAI)
            {
                var dungeon = node.Dungeon;
                // Together with the MinGuardItemLevel loop below, this keeps every guard item
                // between the dungeon's minimum guard level and its maximum item level.
                if (!TestMaxItemLevel(dungeon, mySquad, out errorMsg)) return false;

                if (!_pvp)
                {
                    errorMsg = "You must turn on PvP to guard this location!\n(You will also earn Bonus Xp and Skull Rewards)";
                    return false;
                }

                if (!mySquad.IsSkullReady)
                {
                    errorMsg = "Your squad is not PvP Skull worthy!\n(No Squad Skull Icon)\n\nEquip your fighters with higher rarity items!";
                    return false;
                }

                // Guarding inside a guild's own dungeon is allowed only for members of that guild;
                // dungeons with no guild are open.
                if (dungeon.Guild != null && dungeon.Guild != _guild)
                {
                    errorMsg = "You cannot guard in an enemy Guild Hall!";
                    return false;
                }

                var minItemLevel = dungeon.MinGuardItemLevel;
                // Each equipped item of each fighter is checked, and the first one below the
                // minimum is named in the message together with its fighter.
                foreach (var fighter in mySquad.Fighters)
                {
                    foreach (var equipment in fighter.Equipment.GetAll())
                    {
                        if (equipment.Level < minItemLevel)
                        {
                            errorMsg = "Guards must use items Level " + minItemLevel + " or higher!\n(" + fighter.Name + " has a Level " + equipment.Level + " item)";
                            return false;
                        }
                    }
                }
            }

            var guardGuild = node.GuardGuild;
            // A guildless player has a null _guild, so any node already guarded by a guild refuses
            // them.
            if (guardGuild != null && guardGuild != _guild)
            {
                errorMsg = "<" + guardGuild.Name + "> is guarding this location!";
                return false;
            }

            // A squad counts as an enemy only if it is not friendly and is either skull-ready or
            // already guarding; idle non-skull squads do not block guarding.
            Func<PitSquad, bool> isEnemy = o => !mySquad.IsFriend(o) && (o.IsSkullReady || o.IsGuarding);

            if (node.Squads.Values.Any(isEnemy))
            {
                errorMsg = "You cannot guard with an enemy nearby!";
                return false;
            }

            // Neighbors are null at map edges, so each side is null-checked before its squads are
            // scanned.
            if ((node.N != null && node.N.Squads.Values.Any(isEnemy))
                || (node.S != null && node.S.Squads.Values.Any(isEnemy))
                || (node.E != null && node.E.Squads.Values.Any(isEnemy))
                || (node.W != null && node.W.Squads.Values.Any(isEnemy)))
            {
                errorMsg = "You cannot guard with an enemy in a nearby tile!";
                return false;
            }

            // Counts every guarding squad on the tile, friend or not. Example: with MaxSquadGuards
            // 3 and three squads already guarding, a fourth is refused.
            var guardCount = node.Squads.Values.Count(o => o.IsGuarding);
            var maxGuards = node.MaxSquadGuards;
            if (guardCount >= maxGuards)
            {
                errorMsg = "There are already " + guardCount + " guards here!\n(" + maxGuards + " max in " + node.Map.GetName() + ")";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The order of checks makes the message name the first problem: missing squads, protected
        /// tile, different tiles, ownership, friendliness, either side already fighting, busy.
        /// Human players then face item-level, PvP and skull rules against human enemies, plus
        /// guard protection inside other guilds' dungeons. For all attackers, protection time and
        /// minion shielding are checked last.
        /// </summary>
        public bool CanSquadAttack(PitSquad mySquad, PitSquad enemy, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "You don't have a squad nearby!";
                return false;
            }

            if (enemy == null)
            {
                errorMsg = "Enemy is not nearby!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Your squad is not nearby!";
                return false;
            }

            if (node.IsProtected)
            {
                errorMsg = "Combat is not allowed in protected checkpoints!";
                return false;
            }

            if (node != enemy.Node)
            {
                errorMsg = "The enemy is not at this location!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            if (mySquad.IsFriend(enemy))
            {
                errorMsg = "You cannot attack a friend!";
                return false;
            }

            if (mySquad.IsFighting)
            {
                errorMsg = "Your squad is already in a fight!";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            if (enemy.IsFighting)
            {
                errorMsg = "That enemy is already in a fight!";
                return false;
            }

            var dungeon = node.Dungeon;
            var dungeonGuild = dungeon.Guild;

            if (!IsAI)
            {
                if (!TestMaxItemLevel(node.Dungeon, mySquad, out errorMsg)) return false;

                // PvP and skull rules apply only between two human players; attacking AI squads
                // needs neither.
                if (!enemy.IsAI)
                {
                    if (!_pvp)
                    {
                        errorMsg = "You must turn on PvP to attack other players!\n(You will also earn Bonus Xp and Skull Rewards)";
                        return false;
                    }

                    // Both sides must have PvP on, and the target's flag is read straight from the
                    // other player's private field.
                    if (!enemy.Player._pvp)
                    {
                        errorMsg = "The enemy player does not have PvP on!\n(They cannot be attacked)";
                        return false;
                    }

                    if (!mySquad.IsSkullReady)
                    {
                        errorMsg = "Your squad is not PvP Skull worthy!\n(No Squad Skull Icon)\n\nEquip your fighters with higher rarity items!";
                        return false;
                    }
                }

                // Inside a dungeon owned by another guild, a target that is not itself guarding is
                // shielded by any guard on the tile that is friendly to it and not already
                // fighting.
                if (dungeonGuild != null && dungeonGuild != _guild && !enemy.IsGuarding)
                {
                    foreach (var otherSquad in node.Squads.Values)
                    {
                        if (otherSquad == enemy) continue;
                        if (!otherSquad.IsFriend(enemy) || !otherSquad.IsGuarding || otherSquad.IsFighting) continue;

                        errorMsg = enemy.Name + " is protected by guards!\nYou must kill the guards first!";
                        return false;
                    }
                }
            }

            // Example: 0.4 seconds of protection left gives (int)(1.4) = 1, shown as "1 Second";
            // 2.7 seconds gives 3 Seconds. Adding 1 before truncating means the shown count never
            // drops to 0 while protection is active.
            var enemyState = enemy.State;
            if (enemyState.IsProtected)
            {
                var seconds = (int)(enemyState.ProtectionTime.RemainingSeconds + 1f);
                if (seconds == 1)
                {
                    errorMsg = "That enemy is protected! (1 Second)";
                }
                else
                {
                    errorMsg = "That enemy is protected! (" + seconds + " Seconds)";
                }
                return false;
            }

            // AI enemies ranked above Minion are shielded by any other friendly AI squad of lower
            // AiType on the tile; the attacking squad itself is skipped. This relies on the AiType
            // enum order.
            if (enemy.AiType > FighterAiType.Minion)
            {
                foreach (var otherSquad in node.Squads.Values)
                {
                    if (otherSquad == enemy || otherSquad == mySquad) continue;
                    if (!otherSquad.IsAI || !otherSquad.IsFriend(enemy) || otherSquad.AiType >= enemy.AiType) continue;

                    errorMsg = enemy.Name + " is protected by minions!\nYou must kill their guards first!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Requires the caller's squad on the resource's own node, PvP on for dungeons above level
        /// 5, an idle squad and a resource at 100 percent. Any non-friendly guard that is AI or
        /// skull-ready blocks harvesting. Members of the dungeon's owning guild at Recruit rank or
        /// lower may not harvest its resources.
        /// </summary>
        public bool CanSquadHarvestResource(PitSquad mySquad, DungeonResource resource, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "Squad is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (resource == null || resource.Node != node)
            {
                errorMsg = "Your squad is not near that resource!";
                return false;
            }

            var dungeon = node.Dungeon;
            if (!_pvp && dungeon.Level > 5)
            {
                errorMsg = "You must turn on PvP to harvest this resource!\n(You will also earn Bonus Xp and Skull Rewards)";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            // Example: PercentFull 99 is refused and the message shows 99%.
            if (resource.PercentFull < 100)
            {
                errorMsg = "That isn't ready to harvest yet! (" + resource.PercentFull + "%)\n\nResources restore slowly over time...\n...and faster in a Guild Hall Vault!";
                return false;
            }

            // Non-guarding enemies, and guards that are neither AI nor skull-ready, do not block
            // harvesting.
            if (node.Squads.Values.Any(o => !o.IsFriend(mySquad) && (o.IsAI || o.IsSkullReady) && o.IsGuarding))
            {
                errorMsg = "You cannot harvest the resource with an enemy here!";
                return false;
            }

            if (dungeon.Guild != null && dungeon.Guild == _guild && _guildRank <= GuildRankType.Recruit)
            {
                errorMsg = "Recruits cannot harvest guild resources!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// PvP and a skull-ready squad are always required, unlike harvesting. Any non-friendly
        /// guard on the tile blocks. In a guild-owned dungeon, that guild's members below Officer
        /// are refused, and guildless players or the owning guild's own members are also blocked by
        /// any squad from another guild on the tile.
        /// </summary>
        public bool CanSquadDestroyResource(PitSquad mySquad, DungeonResource resource, out string errorMsg)
        {
            if (mySquad == null)
            {
                errorMsg = "Squad is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (resource == null || resource.Node != node)
            {
                errorMsg = "Your squad is not near that resource!";
                return false;
            }

            if (!_pvp)
            {
                errorMsg = "You must turn on PvP to destroy resources!\n(You will also earn Bonus Xp and Skull Rewards)";
                return false;
            }

            if (!mySquad.IsSkullReady)
            {
                errorMsg = "Your squad is not PvP Skull worthy!\n(No Squad Skull Icon)\n\nEquip your fighters with higher rarity items!";
                return false;
            }

            var dungeon = node.Dungeon;
            if (!mySquad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            foreach (var otherSquad in node.Squads.Values)
            {
                if (otherSquad == mySquad) continue;
                if (!otherSquad.IsGuarding || otherSquad.IsFriend(mySquad)) continue;

                // The message names the guard's guild when it has one, and the guard's player
                // otherwise.
                if (otherSquad.Player.Guild == null)
                {
                    errorMsg = otherSquad.Player.Name + " is guarding the resource!";
                }
                else
                {
                    errorMsg = "<" + otherSquad.Player.Guild.Name + "> is guarding the resource!";
                }

                return false;
            }

            var dungeonGuild = dungeon.Guild;
            if (dungeonGuild != null)
            {
                if (_guild == dungeonGuild && _guildRank < GuildRankType.Officer)
                {
                    errorMsg = "Only officers can destroy a guild resource!";
                    return false;
                }

                // Players from a third guild skip this rule, so only the tile's guards can stop
                // them.
                if (_guild == null || _guild == dungeonGuild)
                {
                    if (node.Squads.Values.Any(o => o.Guild != null && o.Guild != dungeonGuild))
                    {
                        errorMsg = "You cannot destroy resources with an enemy here!";
                        return false;
                    }
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Returns false with a fixed message whatever the arguments, so every such request is
        /// refused.
        /// </summary>
        public bool CanSquadTeleportResource(PitSquad mySquad, DungeonResource resource, out string errorMsg)
        {
            errorMsg = "Teleport Resource mechanic has been removed!\nUpdate your client!";
            return false;
        }

        /// <summary>
        /// Returns false with a fixed message whatever the arguments, so every such request is
        /// refused.
        /// </summary>
        public bool CanSquadTeleportRelic(PitSquad mySquad, DungeonRelic relic, out string errorMsg)
        {
            errorMsg = "Teleport Relic mechanic has been removed!\nUpdate your client!";
            return false;
        }

        /// <summary>
        /// Returns true in two cases and uses captureInfo as the dialog text for both. On a tile
        /// held by another human guild, the caller is offered an early release for a cost of 500.
        /// On an unclaimed tile, the caller may capture new territory, and cost stays int.MinValue.
        /// Every failure also leaves cost at int.MinValue. The shared rules are ownership, node,
        /// idle squad, capturable tile, dungeon level at least 10, not a Guild Hall, PvP on and a
        /// skull-ready squad.
        /// </summary>
        public bool CanSquadCaptureTerritory(PitSquad mySquad, out int cost, out string captureInfo)
        {
            cost = int.MinValue;

            if (mySquad == null)
            {
                captureInfo = "Squad is null!";
                return false;
            }

            if (mySquad.Player != this)
            {
                captureInfo = "You do not control that squad!";
                return false;
            }

            var node = mySquad.Node;
            if (node == null)
            {
                captureInfo = "Node is null!";
                return false;
            }

            if (!mySquad.State.IsIdle)
            {
                captureInfo = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            var territoryGuild = node.TerritoryGuild;
            // The null test stops a guildless player (null _guild) from matching an unclaimed tile
            // (null territory guild).
            if (territoryGuild != null && territoryGuild == _guild)
            {
                captureInfo = "Your guild already controls this tile!";
                return false;
            }

            if (!node.CanBuildGuilds)
            {
                captureInfo = "This tile cannot be captured!";
                return false;
            }

            var dungeon = node.Dungeon;
            if (dungeon.Level < 10)
            {
                captureInfo = "Cannot capture tiles in low-level areas!\n(Level " + 10 + " and above)";
                return false;
            }

            if (dungeon.IsGuildHall)
            {
                captureInfo = "Cannot capture tiles in Guild Halls!";
                return false;
            }

            if (!dungeon.CanBuildGuilds)
            {
                captureInfo = "Cannot capture tiles in this area!";
                return false;
            }

            if (!_pvp)
            {
                captureInfo = "You must turn on PvP to capture tiles!\n(You will also earn Bonus Xp and Skull Rewards)";
                return false;
            }

            if (!mySquad.IsSkullReady)
            {
                captureInfo = "Your squad is not PvP Skull worthy!\n(No Squad Skull Icon)\n\nEquip your fighters with higher rarity items!";
                return false;
            }

            // This branch runs before the guild-membership check, so a guildless player can still
            // be offered a release of another guild's tile.
            if (territoryGuild != null)
            {
                if (territoryGuild.IsAI)
                {
                    captureInfo = "Cannot capture invasion territory!";
                    return false;
                }

                if (node.IsGuildTerritoryLocked())
                {
                    captureInfo = "<" + territoryGuild.Name + "> has locked this tiles!\nYou must attack territory edges!";
                    return false;
                }

                if (node.IsGuildTerritoryGuarded())
                {
                    captureInfo = "<" + territoryGuild.Name + "> has nearby squads!\nThey must be defeated first!";
                    return false;
                }

                if (!TestMaxItemLevel(dungeon, mySquad, out captureInfo)) return false;

                cost = 500;
                // Example: 75 minutes left shows "75.0 minutes"; 150 minutes left shows 150/60 =
                // "2.5 hours". The 90-minute cut-off decides which unit is used.
                var minutes = (node.CaptureEndTimeUtc - DateTime.UtcNow).TotalMinutes;
                var remaining = minutes <= 90d
                    ? minutes.ToString("0.0") + " minutes"
                    : (minutes / 60d).ToString("0.0") + " hours";

                captureInfo = "<" + territoryGuild.Name + "> controls this tile for " + remaining + "!\nRelease it early for " + cost + " Silvers?";
                return true;
            }

            if (_guild == null)
            {
                captureInfo = "You must be in a guild to capture territory!";
                return false;
            }

            // A new capture must touch the guild's existing territory or lie near a public portal.
            if (!node.IsGuildTerritoryConnected(_guild) && !node.IsNearPublicPortal())
            {
                captureInfo = "New captures must be near existing territory or map exits!";
                return false;
            }

            if (!TestMaxItemLevel(dungeon, mySquad, out captureInfo)) return false;

            // On unprotected tiles, an enemy squad blocks capture only if it belongs to a guild,
            // is skull-ready or AI, and has all its items within levels 1 to the dungeon's
            // maximum.
            if (!node.IsProtected)
            {
                var maxItemLevel = dungeon.MaxItemLevel;
                PitSquad blocker = null;
                foreach (var otherSquad in node.Squads.Values)
                {
                    if (otherSquad.Guild == null || otherSquad.IsFriend(mySquad)) continue;
                    if (!otherSquad.IsSkullReady && !otherSquad.IsAI) continue;
                    if (otherSquad.HasItemOutsideLevels(1, maxItemLevel)) continue;

                    blocker = otherSquad;
                    break;
                }

                if (blocker != null)
                {
                    captureInfo = "<" + blocker.Guild.Name + "> has nearby squads!\nThey must be defeated first!";
                    return false;
                }
            }

            // cost is left at int.MinValue on this success path; only the release path sets a
            // price.
            captureInfo = "Capture new territory for your guild!\n(" + _guild.Conquest.TileCount.ToString("#,0") + " Current Total)";
            return true;
        }

        /// <summary>
        /// Runs the fighter-level check over each squad member and returns the first failure's
        /// message.
        /// </summary>
        private static bool TestMaxItemLevel(PitDungeon dungeon, PitSquad squad, out string errorMsg)
        {
            var maxItemLevel = dungeon.MaxItemLevel;
            foreach (var fighter in squad.Fighters)
            {
                if (!TestMaxItemLevel(maxItemLevel, fighter, out errorMsg)) return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Refuses the first equipped item whose level is above maxItemLevel; an item exactly at
        /// the maximum is allowed. append is added to the end of the message, and it defaults to
        /// empty.
        /// </summary>
        public static bool TestMaxItemLevel(int maxItemLevel, PitFighter fighter, out string errorMsg, string append = "")
        {
            foreach (var equipment in fighter.Equipment.GetAll())
            {
                if (equipment.Level > maxItemLevel)
                {
                    errorMsg = fighter.Name + " has items too powerful for this area!\n[" + equipment.Name + "] is Level " + equipment.Level + "\n(Level " + maxItemLevel + " Max)" + append;
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Connected

        /// <summary>
        /// True exactly when a session is attached through MySession.
        /// </summary>
        public bool IsConnected
        {
            get { return _mySession != null; }
        }

        #endregion

        #region Enhance

        /// <summary>
        /// The item must be equipped on this player's fighter, that fighter must be in this
        /// player's idle squad on the relic's node, and no non-friendly guard may be on that node.
        /// An existing relic bonus blocks only if it is the same relic, or the same stat at a
        /// higher rarity. A different stat, or the same stat at equal or lower rarity, is allowed.
        /// </summary>
        public bool CanEnhanceItem(EquipmentItem item, DungeonRelic relic, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (relic == null)
            {
                errorMsg = "Relic is null!";
                return false;
            }

            var itemRelic = item.Stats.RelicBonus;
            if (itemRelic == relic)
            {
                errorMsg = "Item is already enhanced with " + relic.BonusDescription + "!";
                return false;
            }

            // Example: an item holding a rarity-3 bonus of some stat refuses a rarity-2 relic of
            // that stat but accepts a rarity-3 or rarity-4 one.
            if (itemRelic != null && (itemRelic.Stat == relic.Stat && itemRelic.Rarity > relic.Rarity))
            {
                errorMsg = "Item is already enhanced with a better bonus!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            // Items sitting loose in inventory have no fighter and are refused, so only equipped
            // items can be enhanced.
            var fighter = item.Location.Fighter;
            if (fighter == null)
            {
                errorMsg = "That item is not equipped by a fighter!";
                return false;
            }

            if (fighter.Player != this)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            var squad = fighter.Squad;
            if (squad == null)
            {
                errorMsg = "That fighter is not in a squad!";
                return false;
            }

            if (squad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            var node = squad.Node;
            if (node == null || relic.Node != node)
            {
                errorMsg = "That fighter is not near the relic!";
                return false;
            }

            if (!squad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + squad.State.StatusText;
                return false;
            }

            foreach (var otherSquad in node.Squads.Values)
            {
                if (otherSquad == squad) continue;
                if (!otherSquad.IsGuarding || otherSquad.IsFriend(squad)) continue;

                if (otherSquad.Player.Guild == null)
                {
                    errorMsg = otherSquad.Player.Name + " is guarding the relic!";
                }
                else
                {
                    errorMsg = "<" + otherSquad.Player.Guild.Name + "> is guarding the relic!";
                }

                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Fighter twin of CanEnhanceItem, reading the fighter's own relic bonus and applying the
        /// same rules on rarity, squad, node and guards.
        /// </summary>
        public bool CanEnhanceFighter(PitFighter fighter, DungeonRelic relic, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (relic == null)
            {
                errorMsg = "Relic is null!";
                return false;
            }

            var fighterRelic = fighter.Stats.RelicBonus;
            if (fighterRelic == relic)
            {
                errorMsg = "Fighter is already enhanced with " + relic.BonusDescription + "!";
                return false;
            }

            if (fighterRelic != null && (fighterRelic.Stat == relic.Stat && fighterRelic.Rarity > relic.Rarity))
            {
                errorMsg = "Fighter is already enhanced with a better bonus!";
                return false;
            }

            if (fighter.Player != this)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            var squad = fighter.Squad;
            if (squad == null)
            {
                errorMsg = "That fighter is not in a squad!";
                return false;
            }

            if (squad.Player != this)
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            var node = squad.Node;
            if (node == null || relic.Node != node)
            {
                errorMsg = "That fighter is not near the relic!";
                return false;
            }

            if (!squad.State.IsIdle)
            {
                errorMsg = "Your squad is busy!\n" + squad.State.StatusText;
                return false;
            }

            foreach (var otherSquad in node.Squads.Values)
            {
                if (otherSquad == squad) continue;
                if (!otherSquad.IsGuarding || otherSquad.IsFriend(squad)) continue;

                if (otherSquad.Player.Guild == null)
                {
                    errorMsg = otherSquad.Player.Name + " is guarding the relic!";
                }
                else
                {
                    errorMsg = "<" + otherSquad.Player.Guild.Name + "> is guarding the relic!";
                }

                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Social

        /// <summary>
        /// True only when each player lists the other as a friend; a one-sided friendship returns
        /// false.
        /// </summary>
        public bool IsSocialFriend(PitPlayer other)
        {
            return Social.IsFriend(other)
                   && other.Social.IsFriend(this);
        }

        #endregion

        #region Quests

        public IQuestProgress GetPersonalProgress(PitQuest quest)
        {
            return QuestTracker.Get(quest);
        }

        /// <summary>
        /// Solo quests use the personal tracker, Guild quests the guild's tracker (null when the
        /// player has no guild), and Community quests the quest's shared tracker. Any other quest
        /// type throws EnumValueException.
        /// </summary>
        public IQuestProgress GetTotalProgress(PitQuest quest)
        {
            switch (quest.QuestType)
            {
            default:
                throw new EnumValueException();

            case PitQuestType.Solo:
                return QuestTracker.Get(quest);

            case PitQuestType.Guild:
                if (_guild != null)
                {
                    return _guild.QuestTracker.Get(quest);
                }
                return null;

            case PitQuestType.Community:
                return quest.CommunityTracker;
            }
        }

        /// <summary>
        /// Uses the same source per quest type as GetTotalProgress; a guild quest counts as
        /// incomplete for a guildless player, and unknown types throw.
        /// </summary>
        public bool IsQuestComplete(PitQuest quest)
        {
            switch (quest.QuestType)
            {
            default:
                throw new EnumValueException();

            case PitQuestType.Solo:
                return QuestTracker.IsComplete(quest);

            case PitQuestType.Guild:
                return _guild != null && _guild.QuestTracker.IsComplete(quest);

            case PitQuestType.Community:
                return quest.CommunityTracker.IsComplete;
            }
        }

        #endregion

        #region PvP

        /// <summary>
        /// Turning PvP on is always allowed. Turning it off requires every squad to be out of
        /// battle, not guarding, not searching, on a protected node if it is on any node, and free
        /// of hardcore fighters. The first squad that breaks a rule decides the message.
        /// </summary>
        public bool CanTogglePvP(out string errorMsg)
        {
            if (_pvp == false)
            {
                errorMsg = null;
                return true;
            }

            foreach (var squad in Squads.Values)
            {
                if (squad.InBattle)
                {
                    errorMsg = "You cannot turn off PvP right now!\n\nYou have a squad in combat!";
                    return false;
                }

                var state = squad.State;
                // The argument passed to IsGuarding is part of that extension's contract, which is
                // not expanded here.
                if (state.Action.IsGuarding(true))
                {
                    errorMsg = "You cannot turn off PvP right now!\n\nYou have a squad that is guarding!";
                    return false;
                }

                if (state.Action == SquadAction.Searching)
                {
                    errorMsg = "You cannot turn off PvP right now!\n\nYou have a squad that is searching!";
                    return false;
                }

                // A squad with no node skips the location rule and is judged by the other rules
                // only.
                var node = squad.Node;
                if (node != null)
                {
                    if (!node.IsProtected)
                    {
                        errorMsg = "You cannot turn off PvP right now!\n\nAll squads must be at safe locations!\nMove them to blue checkpoint tiles!";
                        return false;
                    }
                }

                if (squad.Fighters.Any(o => o.IsHardcore))
                {
                    errorMsg = "You cannot turn off PvP right now!\n\nYou have hardcore fighters deployed!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Mailbox

        /// <summary>
        /// An attached item must still be in a mailbox, and the inventory needs a free slot. Mail
        /// carrying only silvers skips both item rules, but the silver amount is range-checked on
        /// every mail with an attachment.
        /// </summary>
        public bool CanTakeAttachment(MailItem mail, out string errorMsg)
        {
            if (mail == null)
            {
                errorMsg = "Mail is null!";
                return false;
            }

            if (!mail.HasAttachment)
            {
                errorMsg = "Mail does not have an attachment!";
                return false;
            }

            if (mail.AttachedItem != null)
            {
                if (!mail.AttachedItem.Location.InMailbox)
                {
                    errorMsg = "Attached item isn't in a mailbox!";
                    return false;
                }

                if (Items.IsFull)
                {
                    errorMsg = "Inventory is full!";
                    return false;
                }
            }

            if (mail.Silvers < 0 || mail.Silvers > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Invalid Silvers!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Sending to yourself skips the bound-item and basic-item rules, so such items can be
        /// moved through your own mailbox but not given away.
        /// </summary>
        public bool CanAttachItemToMail(PitPlayer receiver, PitItem item, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (item.Location.Player != this)
            {
                errorMsg = "You do not own that item!";
                return false;
            }

            if (item.IsForSale)
            {
                errorMsg = "That item is for sale!\nCancel the auction first!";
                return false;
            }

            if (receiver != this)
            {
                if (item.NoDrop)
                {
                    errorMsg = "Bound items cannot be traded or sold!";
                    return false;
                }

                if (item.BasicItem)
                {
                    errorMsg = "Basic items cannot be traded or sold!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Guild mail charges the fixed SEND_MAIL_FEE_GUILD; the caller's money must cover it, and
        /// AI guilds are refused.
        /// </summary>
        public bool CanSendGuildMail(PitGuild guild, out string errorMsg)
        {
            if (guild == null)
            {
                errorMsg = "Receiver is null!";
                return false;
            }

            if (guild.IsAI)
            {
                errorMsg = "You cannot send mail to the AI!";
                return false;
            }

            var totalCost = SilverCost.SEND_MAIL_FEE_GUILD;
            if (totalCost > Money.Value)
            {
                errorMsg = "You do not have enough Silvers!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Checks the receiver, the silver range (0 to SILVERS_MAX_AMT) and whether the receiver
        /// ignores the sender, then whether money covers the silvers plus postage. Only after that
        /// is any attached item validated through CanAttachItemToMail.
        /// </summary>
        public bool CanSendMail(PitPlayer receiver, int silvers, PitItem item, out string errorMsg)
        {
            if (receiver == null)
            {
                errorMsg = "Receiver is null!";
                return false;
            }

            if (receiver.IsAI)
            {
                errorMsg = "You cannot send mail to the AI!";
                return false;
            }

            if (silvers < 0)
            {
                errorMsg = "Invalid Silvers amount (" + silvers + ")";
                return false;
            }

            if (silvers > PitConstants.SILVERS_MAX_AMT)
            {
                errorMsg = "Cannot send more than " + PitConstants.SILVERS_MAX_AMT.ToString("0,0") + " Silvers";
                return false;
            }

            if (receiver.Social.IsIgnored(this))
            {
                errorMsg = receiver.Name + " is ignoring you!";
                return false;
            }

            // Postage is 0 when the receiver is staff; otherwise it is the no-item or with-item
            // fee. Example: sending 1,000 silvers with an item needs 1,000 plus
            // SEND_MAIL_FEE_WITH_ITEM in Money.Value.
            var postage = receiver.StaffMember ? 0 : item == null ? SilverCost.SEND_MAIL_FEE_NO_ITEM : SilverCost.SEND_MAIL_FEE_WITH_ITEM;
            var totalCost = silvers + postage;
            if (totalCost > Money.Value)
            {
                errorMsg = "You do not have enough Silvers!";
                return false;
            }

            if (item != null && !CanAttachItemToMail(receiver, item, out errorMsg))
            {
                return false;
            }

            //Success
            errorMsg = null;
            return true;
        }

        #endregion

        #region Item Mods

        /// <summary>
        /// The item can either sit in this player's inventory, or be equipped on this player's
        /// fighter when that fighter is not in battle. An item that is in neither place, or that
        /// belongs to someone else, gets "You do not own that item!".
        /// </summary>
        public bool CanScrapItem(PitItem item, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (item.IsForSale)
            {
                errorMsg = "That item is for sale!\nCancel the auction first!";
                return false;
            }

            var player = item.Location.Player;
            if (player == null)
            {
                var fighter = item.Location.Fighter;
                if (fighter == null || fighter.Player != this)
                {
                    errorMsg = "You do not own that item!";
                    return false;
                }

                if (fighter.Status == FighterStatusType.InBattle)
                {
                    errorMsg = "That item's owner is currently in combat!";
                    return false;
                }
            }
            else if (player != this)
            {
                errorMsg = "You do not own that item!";
                return false;
            }

            if (item.IsAI)
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Only a bound item that sits loose in this player's inventory, is not basic and is not AI
        /// can be unbound; equipped items must be taken off first.
        /// </summary>
        public bool CanUnbindItem(PitItem item, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (item.Location.Fighter != null)
            {
                errorMsg = "Unequip the item first!";
                return false;
            }

            if (item.Location.Player != this)
            {
                errorMsg = "You do not own that item!";
                return false;
            }

            if (!item.NoDrop)
            {
                errorMsg = "Item is not bound to any account!";
                return false;
            }

            if (item.BasicItem)
            {
                errorMsg = "Basic items cannot be unbound!";
                return false;
            }

            if (item.IsAI)
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Fighter Mods

        /// <summary>
        /// Heroes are refused before ownership is checked, so the hero message appears even for
        /// another player's hero.
        /// </summary>
        public bool CanRandomRename(PitFighter fighter, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (fighter.Type == FighterType.Hero)
            {
                errorMsg = "Heroes cannot be renamed!";
                return false;
            }

            if (this != fighter.Player)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The fighter must be this player's, not for sale, not in battle, not the hero and not AI.
        /// </summary>
        public bool CanReRollStats(PitFighter fighter, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (this != fighter.Player)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            if (fighter.IsForSale)
            {
                errorMsg = "That fighter is for sale!\nCancel the auction first!";
                return false;
            }

            if (fighter.Status == FighterStatusType.InBattle)
            {
                errorMsg = "That fighter is currently in combat!";
                return false;
            }

            if (fighter.Type == FighterType.Hero)
            {
                errorMsg = "You cannot re-roll your hero's stats!";
                return false;
            }

            if (fighter.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The fighter needs level 20 or more and fewer than 10 prior ascensions, so counts 0 to 9
        /// pass and a fighter can ascend at most 10 times. Every equipped item must be level 1, and
        /// the first higher one is named. Ownership, battle and sale checks sit between these
        /// rules, and the AI check comes last.
        /// </summary>
        public bool CanAscend(PitFighter target, out string errorMsg)
        {
            if (target == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (target.Level < 20)
            {
                errorMsg = PitConstants.ASCEND_WARNING;
                return false;
            }

            if (target.AscendCount >= 10)
            {
                errorMsg = "Fighters may only ascend 10 times!";
                return false;
            }

            if (this != target.Player)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            if (target.Status == FighterStatusType.InBattle)
            {
                errorMsg = "That fighter is currently in combat!";
                return false;
            }

            if (target.IsForSale)
            {
                errorMsg = "That fighter is for sale!\nCancel the auction first!";
                return false;
            }

            foreach (var equipment in target.Equipment.GetAll())
            {
                if (equipment.Level > 1)
                {
                    errorMsg = "[" + equipment.Name + "] is Level " + equipment.Level + "!\nYou must remove this item first!";
                    return false;
                }
            }

            if (target.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Title

        /// <summary>
        /// Setting the same string again is ignored; a real change raises OnChanged.
        /// </summary>
        public string MyTitle
        {
            get
            {
                return _myTitle;
            }
            set
            {
                if (String.Equals(_myTitle, value)) return;

                _myTitle = value;
                OnChanged();
            }
        }

        #endregion

        #region Guild

        /// <summary>
        /// Keeps the guild's member list in step with this field: the player is removed from the
        /// old guild and added to the new one. Setting null only removes. GuildRank is not reset,
        /// so callers must set it separately.
        /// </summary>
        public PitGuild Guild
        {
            get { return _guild; }
            set
            {
                if (_guild == value) return;

                var oldGuild = _guild;
                _guild = value;

                if (oldGuild != null)
                {
                    oldGuild.Members.Remove(this);
                }

                if (_guild != null)
                {
                    _guild.Members.Add(this);
                }

                OnChanged();
            }
        }

        /// <summary>
        /// Raises OnChanged on every assignment, even when the rank does not change.
        /// </summary>
        public GuildRankType GuildRank
        {
            get { return _guildRank; }
            set
            {
                _guildRank = value;
                OnChanged();
            }
        }

        /// <summary>
        /// True for super users and dungeon masters; CanSendMail charges no postage to such
        /// receivers.
        /// </summary>
        public bool StaffMember
        {
            get { return _superUser || _dungeonMaster; }
        }

        /// <summary>
        /// Raises OnChanged on every assignment, even when the value does not change.
        /// </summary>
        public bool SuperUser
        {
            get { return _superUser; }
            set
            {
                _superUser = value;
                OnChanged();
            }
        }

        public bool DungeonMaster
        {
            get { return _dungeonMaster; }
            set
            {
                if (_dungeonMaster == value)
                    return;

                _dungeonMaster = value;
                OnChanged();
            }
        }

        public bool IgnoreGuildInvites
        {
            get { return _ignoreGuildInvites; }
            set
            {
                if (_ignoreGuildInvites == value)
                    return;

                _ignoreGuildInvites = value;
                OnChanged();
            }
        }

        /// <summary>
        /// The target must be in a guild and must not be AI. Players who are not super users also
        /// need to act on someone other than themselves, hold Officer rank or higher, share the
        /// target's guild and strictly outrank the target. Example: an Officer cannot act on
        /// another Officer, but a Leader can.
        /// </summary>
        public bool CanGuildAction(PitPlayer target, out string errorMsg)
        {
            if (target == null)
            {
                errorMsg = "Target player is null!";
                return false;
            }

            if (target._guild == null)
            {
                errorMsg = "They are not in a guild!";
                return false;
            }

            if (!_superUser)
            {
                if (target == this)
                {
                    errorMsg = "You cannot modify your own guild status!";
                    return false;
                }

                if (_guild == null || _guildRank < GuildRankType.Officer)
                {
                    errorMsg = "You are not a guild officer!";
                    return false;
                }

                if (target._guild != _guild)
                {
                    errorMsg = "You are not in the same guild!";
                    return false;
                }

                if (target._guildRank >= _guildRank)
                {
                    errorMsg = "You are not high enough rank to modify that member!";
                    return false;
                }
            }

            if (target.IsAI)
            {
                errorMsg = "Cannot modify AI!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The inviter must be an Officer or higher in a guild that is not full. The target must
        /// have no guild, must not ignore guild invites and must not ignore the inviter.
        /// </summary>
        public bool CanGuildInvite(PitPlayer target, out string errorMsg)
        {
            if (target == null)
            {
                errorMsg = "Target player is null!";
                return false;
            }

            if (target._guild != null)
            {
                errorMsg = "They are already in a guild!";
                return false;
            }

            if (_guild == null || _guildRank < GuildRankType.Officer)
            {
                errorMsg = "You are not a guild officer!";
                return false;
            }

            if (_guild.IsFull)
            {
                errorMsg = "Your guild is full! (" + _guild.MemberMax + " Players Max)\nBuild a Guild Hall Barracks or kick someone first!";
                return false;
            }

            if (target.IgnoreGuildInvites)
            {
                errorMsg = target.Name + " is ignoring guild invites!\n(Toggled in Settings->Gameplay)";
                return false;
            }

            if (target.Social.IsIgnored(this))
            {
                errorMsg = target.Name + " is ignoring you!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Super users skip the hero, ownership, letters-only and space rules, but every name still
        /// goes through NameUtility.IsEntityNameValid, which supplies its own errorMsg on failure.
        /// </summary>
        public bool CanChangeFighterName(PitFighter fighter, string name, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (!_superUser)
            {
                if (fighter.Type == FighterType.Hero)
                {
                    errorMsg = "Heroes cannot be renamed!";
                    return false;
                }

                if (this != fighter.Player)
                {
                    errorMsg = "You do not control that fighter!";
                    return false;
                }

                if (RegexHelper.ContainsNonAlpha(name, true))
                {
                    errorMsg = "Fighter names may only contain letters!\n(No numbers or special characters)";
                    return false;
                }

                // Up to two spaces are allowed. Example: "Old Grey Iron Wolf" has three spaces and
                // is refused.
                var spaces = name.Count(o => o == ' ');
                if (spaces >= 3)
                {
                    errorMsg = "Fighter names may only contain 2 spaces!\n(Your name choice had " + spaces + ")";
                    return false;
                }
            }

            if (!NameUtility.IsEntityNameValid(name, out errorMsg))
            {
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Only guild Leaders may set the message of the day.
        /// </summary>
        public bool CanSetGuildMotd(out string errorMsg)
        {
            if (_guild == null || _guildRank < GuildRankType.Leader)
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Super users may change any guild's banner; others must lead that guild. An identical
        /// banner is refused either way.
        /// </summary>
        public bool CanChangeGuildBanner(PitGuild guild, GuildBanner banner, out string errorMsg)
        {
            if (guild == null)
            {
                errorMsg = "Guild not found!";
                return false;
            }

            if (!SuperUser)
            {
                if (_guild != guild || _guildRank < GuildRankType.Leader)
                {
                    errorMsg = "You are not a guild leader!";
                    return false;
                }
            }

            if (guild.Banner.Equals(banner))
            {
                errorMsg = "There is no change in the banner!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Guild Halls

        /// <summary>
        /// The caller must have a squad on the node and lead a guild whose hall exists but is not
        /// placed. The node's dungeon must be at least MIN_GUILD_HALL_MAP_LEVEL, not a Guild Hall,
        /// and open to guild building. The node must also keep clear of protected tiles and of
        /// other guilds' territory.
        /// </summary>
        public bool CanDeployGuildHall(DungeonNode node, out string errorMsg)
        {
            if (node == null)
            {
                errorMsg = "Entrance node is null!";
                return false;
            }

            // The node's squad collection is queried with this player, so any one of the player's
            // squads on the tile is enough.
            if (!node.Squads.Contains(this))
            {
                errorMsg = "You do not have a squad in that location!";
                return false;
            }

            if (_guild == null || _guildRank < GuildRankType.Leader)
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            var guildHallDungeon = _guild.GuildHallDungeon;
            if (guildHallDungeon == null)
            {
                errorMsg = "My guild dungeon is null!";
                return false;
            }

            if (_guild.DeployDungeon != null)
            {
                errorMsg = "The Guild Hall is already placed!\nYou must recall it first!\n(Currently located in " + _guild.DeployDungeon.Name + ")";
                return false;
            }

            var dungeon = node.Dungeon;
            if (dungeon.Level < PitConstants.MIN_GUILD_HALL_MAP_LEVEL)
            {
                errorMsg = "Guild Halls cannot be placed in low-level areas!\n(Level " + PitConstants.MIN_GUILD_HALL_MAP_LEVEL + " and above)";
                return false;
            }

            if (dungeon.IsGuildHall)
            {
                errorMsg = "Guild Halls cannot be placed in Guild Halls!";
                return false;
            }

            if (!dungeon.CanBuildGuilds)
            {
                errorMsg = "Guild Halls cannot be placed in this area!";
                return false;
            }

            if (node.IsNearProtectedTile())
            {
                errorMsg = "This location is too close to a protected checkpoint!";
                return false;
            }

            if (node.IsNearAnyGuildTerritory(_guild))
            {
                errorMsg = "This location is too close to another guild's territory!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The caller must lead a guild whose hall is placed. The guild must have no pending
        /// lockdown, no lockdown running and no cooldown left. Times above 90 minutes are shown in
        /// hours: 120 minutes gives "2.0 hours", while 90 minutes stays "90.0 minutes".
        /// </summary>
        public bool CanLockdownGuild(out string errorMsg)
        {
            if (_guild == null || _guildRank < GuildRankType.Leader)
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            var guildHallDungeon = _guild.GuildHallDungeon;
            if (guildHallDungeon == null)
            {
                errorMsg = "My guild dungeon is null!";
                return false;
            }

            if (_guild.DeployDungeon == null)
            {
                errorMsg = "The Guild Hall is not placed!";
                return false;
            }

            var pending = _guild.PendingLockdownMinutes;
            if (pending > 0)
            {
                errorMsg = "Your guild already has a pending lockdown!\nLockdown begins in " + pending.ToString("0.0") + " minutes...";
                return false;
            }

            var current = _guild.LockdownMinutes;
            if (current > 0)
            {
                if (current > 90d)
                {
                    errorMsg = "Your guild is already in a lockdown!\nLockdown ends in " + (current / 60d).ToString("0.0") + " hours...";
                }
                else
                {
                    errorMsg = "Your guild is already in a lockdown!\nLockdown ends in " + current.ToString("0.0") + " minutes...";
                }
                return false;
            }

            var next = _guild.NextLockdownMinutes;
            if (next > 0)
            {
                if (next > 90d)
                {
                    errorMsg = "Your guild was recently in a lockdown!\nNext lockdown possible in " + (next / 60d).ToString("0.0") + " hours...";
                }
                else
                {
                    errorMsg = "Your guild was recently in a lockdown!\nNext lockdown possible in " + next.ToString("0.0") + " minutes...";
                }

                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Server-side version of CanDeployGuildHall that also works out the portal nodes. The
        /// entrance destination is the tile north of the hall's center, and the exit portal is the
        /// tile north of that. The exit destination is the public entrance's first neighbor. Both
        /// portal links must pass GetCanBePortalTo. The out nodes start as null and are filled only
        /// as far as the checks get.
        /// </summary>
        public bool CanDeployGuildHallServer(DungeonNode publicEntrancePortalNode,
                                             out DungeonNode entrancePortalDestinationNode,
                                             out DungeonNode guildExitPortalNode,
                                             out DungeonNode guildExitDestinationNode,
                                             out string errorMsg)
        {
            entrancePortalDestinationNode = null;
            guildExitPortalNode = null;
            guildExitDestinationNode = null;

            if (!CanDeployGuildHall(publicEntrancePortalNode, out errorMsg))
            {
                return false;
            }

            // CanDeployGuildHall has already ensured _guild and its hall dungeon are non-null, so
            // these dereferences rely on that call coming first.
            var guildHallDungeon = _guild.GuildHallDungeon;

            //Entrance Foyer
            entrancePortalDestinationNode = guildHallDungeon.GetCenterNode().N;

            //Entrance Forest <-> Entrance Foyer
            if (!publicEntrancePortalNode.GetCanBePortalTo(entrancePortalDestinationNode, false, true, false, true, out errorMsg))
            {
                return false;
            }

            //Exit Foyer
            guildExitPortalNode = entrancePortalDestinationNode.N;

            //Exit Forest
            guildExitDestinationNode = publicEntrancePortalNode.Neighbors.FirstOrDefault();

            //Exit Foyer <-> Exit Forest
            return guildExitPortalNode.GetCanBePortalTo(guildExitDestinationNode, true, false, false, false, out errorMsg);
        }

        /// <summary>
        /// Only a guild Leader may recall the hall, and only while it is placed.
        /// </summary>
        public bool CanRecallGuildHall(out string errorMsg)
        {
            if (_guild == null || _guildRank < GuildRankType.Leader)
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            if (_guild.DeployDungeon == null)
            {
                errorMsg = "The Guild Hall is not placed!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The direction must be one of the four quad directions, and the caller must lead a guild,
        /// stand in its own hall and have a squad on the node. Only DestroyRoom has extra rules:
        /// the neighbor in that direction must exist, be enabled, have an exit and allow edits, and
        /// the guild's last Reliquary cannot be destroyed.
        /// </summary>
        public bool CanEditGuildHall(DungeonNode node, GuildHallEdit edit, Direction dir, MapType map, out string errorMsg)
        {
            if (!dir.IsQuadDirection())
            {
                errorMsg = dir.GetName() + " is not a valid direction!";
                return false;
            }

            if (_guild == null || _guildRank < GuildRankType.Leader)
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            if (node == null)
            {
                errorMsg = "Node is null!";
                return false;
            }

            if (_guild.GuildHallDungeon != node.Dungeon)
            {
                errorMsg = "This is not your Guild Hall!";
                return false;
            }

            if (!node.Squads.Contains(this))
            {
                errorMsg = "You don't have a squad at this location!";
                return false;
            }

            if (edit == GuildHallEdit.DestroyRoom)
            {
                var neighbor = node.GetNeighbor(dir);
                if (neighbor == null || neighbor.IsDisabled || !neighbor.HasExit || !neighbor.CanGuildHallEdit)
                {
                    errorMsg = "You cannot modify that room!";
                    return false;
                }

                // Here neighbor.Map is compared, the target room, not the room the squad is in.
                if (neighbor.Map == MapType.GuildHallReliquary)
                {
                    // Example: a count of 1 is refused, while a count of 2 lets one Reliquary be
                    // destroyed.
                    if (_guild.Stats.GuildHallCountReliquary <= 1)
                    {
                        errorMsg = "You cannot destroy your last Reliquary!";
                        return false;
                    }
                }
            }

            errorMsg = null;
            return true;
        }

        #endregion

        /// <summary>
        /// True when this player is in the same battle as the fighter; otherwise the answer comes
        /// from the fighter's owner.
        /// </summary>
        public bool CaresAboutEvents(PitFighter fighter)
        {
            if (BattleStatus.InBattle && fighter.IsInBattle(BattleStatus.BattleId)) return true;
            return CaresAboutEvents(fighter.Player); //Friendly
        }

        /// <summary>
        /// Compares the battle id directly with the instance's battle, then falls back to the
        /// underlying fighter's overload.
        /// </summary>
        public bool CaresAboutEvents(FighterInstance fighter)
        {
            if (BattleStatus.InBattle && BattleStatus.BattleId == fighter.Battle.Id) return true;
            return CaresAboutEvents(fighter.MyFighter); //Friendly
        }

        /// <summary>
        /// AI players never care. A player always cares about themselves, their guildmates and
        /// anyone in the same battle; the battle check comes before the AI check, so AI opponents
        /// in the player's own battle count. Otherwise, only a human that this player lists as a
        /// friend counts, and it need not be mutual.
        /// </summary>
        public bool CaresAboutEvents(PitPlayer oPlayer)
        {
            if (IsAI) return false;
            if (oPlayer == null) return false;
            if (oPlayer == this) return true;
            if (_guild != null && _guild == oPlayer._guild) return true;
            if (BattleStatus.InBattle && BattleStatus.BattleId == oPlayer.BattleStatus.BattleId) return true;
            if (oPlayer.IsAI) return false;
            return Social.IsFriend(oPlayer);
        }

        /// <summary>
        /// Fixed-capacity containers: 12 pinned, 3 exclusive and 50 recent per kind. The meaning of
        /// the second constructor argument belongs to PitObjectContainer.
        /// </summary>
        public readonly PitObjectContainer<PitFighter> PinnedFighters = new PitObjectContainer<PitFighter>(12, true);
        public readonly PitObjectContainer<PitItem> PinnedItems = new PitObjectContainer<PitItem>(12, true);

        public readonly PitObjectContainer<PitFighter> ExclusiveFighters = new PitObjectContainer<PitFighter>(3, true);
        public readonly PitObjectContainer<PitItem> ExclusiveItems = new PitObjectContainer<PitItem>(3, true);

        public readonly PitObjectContainer<PitFighter> RecentAuctionFighters = new PitObjectContainer<PitFighter>(50, true);
        public readonly PitObjectContainer<PitItem> RecentAuctionItems = new PitObjectContainer<PitItem>(50, true);

        /// <summary>
        /// Built lazily as "player_" + Name + ".jpg" in lower case and cached until OnChanged
        /// clears it. Example: Name "Rook" gives "player_rook.jpg".
        /// </summary>
        public string GetPortraitFileName()
        {
            if (String.IsNullOrEmpty(_portraitFileName))
            {
                _portraitFileName = ("player_" + Name + ".jpg").ToLower();
            }

            return _portraitFileName;
        }

        /// <summary>
        /// Joins a fixed base address, the server id and the file name, and caches the result until
        /// OnChanged clears it.
        /// </summary>
        public string GetPortraitUrl()
        {
            if (!String.IsNullOrEmpty(_portraitUrl))
            {
                return _portraitUrl;
            }

            var fileName = GetPortraitFileName();
            _portraitUrl = "https://www.portraits.example/dire/portraits/" + PitConstants.ServerId + "/" + fileName;
            return _portraitUrl;
        }

        /// <summary>
        /// Returns null when no hero portrait file is set; otherwise it builds the address once
        /// from the same base and server id and caches it.
        /// </summary>
        public string GetLastHeroPortraitUrl()
        {
            if (String.IsNullOrEmpty(_lastHeroPortraitFileName))
            {
                return null;
            }

            if (!String.IsNullOrEmpty(_lastHeroPortraitUrl))
            {
                return _lastHeroPortraitUrl;
            }

            _lastHeroPortraitUrl = "https://www.portraits.example/dire/portraits/" + PitConstants.ServerId + "/" + _lastHeroPortraitFileName;
            return _lastHeroPortraitUrl;
        }

        /// <summary>
        /// Clearing the cached URL here is what keeps it current, because OnChanged does not reset
        /// the hero portrait URL.
        /// </summary>
        public string LastHeroPortraitFileName
        {
            get { return _lastHeroPortraitFileName; }
            set
            {
                if (_lastHeroPortraitFileName == value)
                {
                    return;
                }

                _lastHeroPortraitFileName = value;
                _lastHeroPortraitUrl = null;
                OnChanged();
            }
        }

        /// <summary>
        /// Only a real change raises OnChanged.
        /// </summary>
        public byte Level
        {
            get { return _level; }
            set
            {
                if (_level == value)
                {
                    return;
                }

                _level = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Replacing a session disconnects the old one with the NewConnection reason, so one player
        /// has at most one live session here. The field is updated before the old session is
        /// disconnected, and the new session is linked back to this player. Setting null
        /// disconnects the current session and makes IsConnected false.
        /// </summary>
        public IServerSession MySession
        {
            get { return _mySession; }
            set
            {
                if (_mySession == value)
                {
                    return;
                }

                var oldSession = _mySession;
                _mySession = value;

                if (oldSession != null)
                {
                    oldSession.Disconnect(SbNetDisconnectReason.NewConnection);
                }

                if (_mySession != null)
                {
                    _mySession.Player = this;
                }
            }
        }

        /// <summary>
        /// Clears the portrait caches before notifying the base, so the next call to
        /// GetPortraitFileName or GetPortraitUrl rebuilds them from the current Name.
        /// </summary>
        protected override void OnChanged()
        {
            _portraitUrl = null;
            _portraitFileName = null;
            base.OnChanged();
        }

        #region Faction

        /// <summary>
        /// Derived only from the faction: any value other than DireFaction.NULL makes the player
        /// AI.
        /// </summary>
        public bool IsAI
        {
            get { return _faction != DireFaction.NULL; }
        }

        public DireFaction Faction
        {
            get { return _faction; }
            set
            {
                if (_faction == value)
                {
                    return;
                }

                _faction = value;
                OnChanged();
            }
        }

        #endregion

        #region PvP

        /// <summary>
        /// Only a real change raises OnChanged; CanTogglePvP is the check meant to run before
        /// turning it off.
        /// </summary>
        public bool PvP
        {
            get { return _pvp; }
            set
            {
                if (_pvp == value)
                {
                    return;
                }

                _pvp = value;
                OnChanged();
            }
        }

        #endregion

        #region Network

        /// <summary>
        /// Every Send overload quietly does nothing when no session is attached, so callers need
        /// not check IsConnected first.
        /// </summary>
        public void Send(ChatFilterType channel, string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
        {
            if (_mySession != null)
            {
                _mySession.Send(ShowChatCommand.Get(channel, text, contextA, contextB, contextC));
            }
        }

        public void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested)
        {
            if (_mySession != null)
            {
                _mySession.Send(command, tested);
            }
        }

        public void Send(ISbNetCommand command)
        {
            if (_mySession != null)
            {
                _mySession.Send(command);
            }
        }

        public void Send(ISbNetSendable value)
        {
            if (_mySession != null)
            {
                _mySession.Send(value);
            }
        }

        /// <summary>
        /// A single command object is reused and refilled from current state on each call, so a
        /// returned command is overwritten by the next call.
        /// </summary>
        CreatePlayerCommand _command;

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null) _command = new CreatePlayerCommand();
            _command.Set(this);

            return _command;
        }

        /// <summary>
        /// The player's guild is sent through the same tested set, ahead of this player's own
        /// command.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (_guild != null)
            {
                _guild.SendTo(session, tested);
            }
        }

        /// <summary>
        /// Battle status, online status and stats go to every session. Money, caps, social,
        /// settings, mod status, map, quests and crafting go only when the session owns this
        /// player.
        /// </summary>
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            BattleStatus.SendTo(session, tested);
            OnlineStatus.SendTo(session, tested);
            Stats.SendTo(session, tested);

            if (session.IsOwner(this))
            {
                Money.SendTo(session, tested);
                Caps.SendTo(session, tested);
                Social.SendTo(session, tested);
                Settings.SendTo(session, tested);
                ModStatus.SendTo(session, tested);
                Map.SendTo(session, tested);
                QuestTracker.SendTo(session, tested);
                Crafting.SendTo(session, tested);
            }
        }

        #endregion

        #region Crafting

        /// <summary>
        /// Needs a free inventory slot and a level from 1 to 20. Cooldowns apply only to recipes
        /// with positive cooldown minutes, and Masterwork recipes also have their own timer.
        /// Required skills are then checked before required materials, and the first shortfall is
        /// reported.
        /// </summary>
        public bool CanCraftItem(ItemRecipe recipe, int level, out string errorMsg)
        {
            if (recipe == null)
            {
                errorMsg = "Recipe is null!";
                return false;
            }

            if (Items.IsFull)
            {
                errorMsg = "Inventory is full!";
                return false;
            }

            if (level <= 0 || level > 20)
            {
                errorMsg = "Invalid level! (" + level + ")";
                return false;
            }

            if (recipe.CraftingCooldownMinutes > 0)
            {
                var time = DateTime.UtcNow;
                if (time < Crafting.NextCraftTimeUtc)
                {
                    var remaining = Crafting.NextCraftTimeUtc - time;
                    var hours = remaining.TotalHours;
                    // Waits under 1.5 hours are shown in minutes: 1.2 hours gives "72.0 minutes",
                    // while 3 hours gives "3.0 hours".
                    if (hours < 1.5)
                    {
                        errorMsg = "You recently finished a major project!\n\nNext major project in " + (hours * 60).ToString("0.0") + " minutes...";
                    }
                    else
                    {
                        errorMsg = "You recently finished a major project!\n\nNext major project in " + hours.ToString("0.0") + " hours...";
                    }

                    return false;
                }

                if (recipe.IsMasterwork)
                {
                    if (time < Crafting.NextMasterworkCraftTimeUtc)
                    {
                        var remaining = (Crafting.NextMasterworkCraftTimeUtc - time).TotalHours;
                        if (remaining < 1.5)
                        {
                            errorMsg = "You recently finished a Masterwork project!\n\nNext Masterwork project in " + (remaining * 60).ToString("0.0") + " minutes...";
                        }
                        else
                        {
                            errorMsg = "You recently finished a Masterwork project!\n\nNext Masterwork project in " + remaining.ToString("0.0") + " hours...";
                        }

                        return false;
                    }
                }
            }

            // Recipe entries of zero or less are skipped, so only skills the recipe asks for are
            // compared.
            foreach (var skill in PitConstants.CraftingSkills)
            {
                var required = recipe.Get(skill);
                if (required <= 0)
                {
                    continue;
                }

                var mySkill = Crafting.Get(skill);
                if (mySkill >= required)
                {
                    continue;
                }

                errorMsg = recipe.Name + "\nRequires " + required + " " + skill.GetName() + " Skill\n(You only have " + mySkill + ")";
                return false;
            }

            foreach (var type in PitConstants.CraftingMaterials)
            {
                var required = recipe.Get(type);
                if (required <= 0)
                {
                    continue;
                }

                var myAmount = Crafting.Get(type);
                if (myAmount >= required)
                {
                    continue;
                }

                // The message says "don't have any" when the player holds none of the material,
                // and shows the amount held otherwise.
                errorMsg = recipe.Name + "\nRequires " + required + " " + type.GetName(required) + (myAmount > 0 ? "\n(You only have " + myAmount + ")" : "\n(You don't have any)");
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Equip

        /// <summary>
        /// The item must come from this player's inventory rather than another fighter, fit the
        /// slot, be no higher in level than the fighter, and be neither for sale nor AI. The
        /// fighter must be this player's, not in battle, not for sale and not AI. Class limits
        /// apply to weapons (taking the enchant into account) and to armor; trinkets have none, and
        /// an unknown item type throws.
        /// </summary>
        public bool CanEquipItemSwap(PitFighter fighter, EquipmentItem item, EquipmentSlot slot, out string errorMsg)
        {
            #region Item / Fighter Checks

            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            if (fighter.Player != this)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            if (item.Location.Player != this)
            {
                errorMsg = "Item not found in your inventory!";
                return false;
            }
            #endregion

            #region Slot Checks
            if (!item.CanGoInSlot(slot))
            {
                errorMsg = slot.GetEquipFailedMessage();
                return false;
            }
            #endregion

            #region Fighter Can Use Checks

            // Equal levels are allowed: a level 5 fighter may equip a level 5 item.
            if (item.Level > fighter.Level)
            {
                errorMsg = "Fighter must be at least Level " + item.Level + "!";
                return false;
            }

            if (fighter.Status == FighterStatusType.InBattle)
            {
                errorMsg = "That fighter is currently in combat!";
                return false;
            }

            if (fighter.IsForSale)
            {
                errorMsg = "That fighter is for sale!\nCancel the auction first!";
                return false;
            }

            if (item.IsForSale)
            {
                errorMsg = "That item is for sale!\nCancel the auction first!";
                return false;
            }

            if (fighter.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            if (item.IsAI)
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            switch (item.ItemType)
            {
            default:
                throw new EnumValueException();

            case PitItemType.Weapon:
                var weaponItem = (WeaponItem)item;
                if (!fighter.Type.CanUse(weaponItem.Type, item.Enchant))
                {
                    errorMsg = fighter.Type.GetName(fighter.Race) + " class cannot use " + weaponItem.Type.GetName(item.Enchant) + "s!";
                    return false;
                }
                break;

            case PitItemType.Armor:
                var armorItem = (ArmorItem)item;
                if (!fighter.Type.CanUse(armorItem.Type))
                {
                    errorMsg = fighter.Type.GetName(fighter.Race) + " class cannot use " + armorItem.Type + " Armor!";
                    return false;
                }
                break;

            case PitItemType.Trinket:
                break;
            }

            #endregion

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// item is set to whatever occupies the slot as soon as the fighter is known, so it stays
        /// filled even when a later rule fails. Taking it off needs a free inventory slot, and the
        /// fighter must be this player's, out of battle and not AI.
        /// </summary>
        public bool CanUnequipItem(PitFighter fighter, EquipmentSlot slot, out EquipmentItem item, out string errorMsg)
        {
            if (fighter == null)
            {
                item = null;
                errorMsg = "Fighter is null!";
                return false;
            }

            item = fighter.Equipment.Get(slot);
            if (item == null)
            {
                errorMsg = slot.GetName() + " slot is empty!";
                return false;
            }

            if (fighter.Status == FighterStatusType.InBattle)
            {
                errorMsg = "That item's owner is currently in combat!";
                return false;
            }

            if (this != fighter.Player)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            if (Items.IsFull)
            {
                errorMsg = "Inventory is full!";
                return false;
            }

            if (fighter.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            if (item.IsAI)
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The consumable must be in this player's inventory and not for sale; the target rules
        /// then depend on item.Target. Self items need a null target. Fighter and Item targets are
        /// cast with 'as', so a target of the wrong type becomes null and is refused by the
        /// overload's null check. Unknown target kinds throw.
        /// </summary>
        public bool CanUseItem(ConsumableItem item, PitObject target, out string errorMsg)
        {
            if (item == null)
            {
                errorMsg = "Item is null!";
                return false;
            }

            if (item.Location.InMailbox)
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }

            if (item.Location.Player != this)
            {
                errorMsg = "You do not own that item!";
                return false;
            }

            if (item.IsForSale)
            {
                errorMsg = "That item is for sale!\nCancel the auction first!";
                return false;
            }

            switch (item.Target)
            {
            default:
                throw new EnumValueException();

            case ConsumableTarget.Self:
                if (target != null)
                {
                    errorMsg = "Invalid target!";
                    return false;
                }

                errorMsg = null;
                return true;

            case ConsumableTarget.Fighter:
                return CanUseItem(item, target as PitFighter, out errorMsg);

            case ConsumableTarget.Item:
                return CanUseItem(item, target as PitItem, out errorMsg);
            }
        }

        /// <summary>
        /// Level limits depend on the consumable type. Example: a level 10 item that requires a
        /// higher level refuses a level 8 fighter, and one that requires a lower level refuses a
        /// level 12 fighter. The target must also be out of battle, not for sale and not AI.
        /// </summary>
        private bool CanUseItem(ConsumableItem item, PitFighter target, out string errorMsg)
        {
            if (target == null)
            {
                errorMsg = "Target fighter is null!";
                return false;
            }

            if (item.Type.RequireTargetHigherLevel() && target.Level < item.Level)
            {
                errorMsg = "Target fighter must be Level " + item.Level + " or above!";
                return false;
            }

            if (item.Type.RequireTargetLowerLevel() && target.Level > item.Level)
            {
                errorMsg = "Target fighter must be Level " + item.Level + " or below!";
                return false;
            }

            if (target.Status == FighterStatusType.InBattle)
            {
                errorMsg = "That fighter is currently in combat!";
                return false;
            }

            if (target.IsForSale)
            {
                errorMsg = "Target fighter is for sale!\nCancel the auction first!";
                return false;
            }

            if (target.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The target must be a non-AI, non-consumable item other than the consumable itself, must
        /// meet the same level limits, must not be in a mailbox or for sale, and must be located
        /// with a player or a fighter; any other location is refused.
        /// </summary>
        private bool CanUseItem(ConsumableItem item, PitItem target, out string errorMsg)
        {
            if (target == null)
            {
                errorMsg = "Target item is null!";
                return false;
            }

            if (target.IsAI)
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            if (target.ItemType == PitItemType.Consumable)
            {
                errorMsg = "That item is not a valid target!";
                return false;
            }

            if (item == target)
            {
                errorMsg = "You can't use an item on itself!";
                return false;
            }

            if (item.Type.RequireTargetHigherLevel() && target.Level < item.Level)
            {
                errorMsg = "Target item must be Level " + item.Level + " or above!";
                return false;
            }

            if (item.Type.RequireTargetLowerLevel() && target.Level > item.Level)
            {
                errorMsg = "Target item must be Level " + item.Level + " or below!";
                return false;
            }

            if (target.Location.InMailbox)
            {
                errorMsg = "Remove the target item from your mailbox first!";
                return false;
            }

            switch (target.Location.Value)
            {
            default:
                errorMsg = "Target item cannot be used right now!";
                return false;

            case ItemLocationType.Player:
            case ItemLocationType.Fighter:
                break;
            }

            if (target.IsForSale)
            {
                errorMsg = "Target item is for sale!\nCancel the auction first!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        #endregion

        #region Dismiss

        /// <summary>
        /// Fighters that are not bound must be human, must not combine level 10+ with rarity R4 or
        /// higher, and must never have ascended; bound fighters skip these rules. The hero and busy
        /// fighters are refused. The owner must keep more than three fighters that are not for
        /// sale, and ownership is checked only after that count.
        /// </summary>
        public bool CanDismissFighter(PitFighter fighter, out string errorMsg)
        {
            if (fighter == null)
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            var owner = fighter.Player;
            if (owner == null)
            {
                errorMsg = "Nobody controls that fighter!";
                return false;
            }

            if (fighter.IsForSale)
            {
                errorMsg = "That fighter is for sale!\nCancel the auction first!";
                return false;
            }

            if (!fighter.NoDrop)
            {
                if (fighter.Race != RaceType.Human)
                {
                    errorMsg = "You cannot dismiss valuable non-human fighters!";
                    return false;
                }

                if (fighter.Level >= 10 && fighter.Rarity >= RarityType.R4)
                {
                    errorMsg = "You cannot dismiss valuable fighters!";
                    return false;
                }

                if (fighter.AscendCount > 0)
                {
                    errorMsg = "You cannot dismiss valuable ascended fighters!";
                    return false;
                }
            }

            if (fighter.Type == FighterType.Hero)
            {
                errorMsg = "Heroes cannot be dismissed!";
                return false;
            }

            if (fighter.Status != FighterStatusType.NULL)
            {
                errorMsg = "Fighter is busy! (" + fighter.Status.GetName() + ")";
                return false;
            }

            // Counts the owner's fighters that are not for sale, including this one. Example: four
            // fighters with one listed gives 3, so dismissing is refused.
            var count = owner.Fighters.Values.Count(o => !o.IsForSale);
            if (count <= 3)
            {
                errorMsg = "You cannot own less than 3 fighters!\nHire another before dismissing this one.\n(or cancel other fighters for sale)";
                return false;
            }

            if (this != owner)
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            if (fighter.IsAI)
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }
            errorMsg = null;
            return true;
        }

        #endregion
    }
}
