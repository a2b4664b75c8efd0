/*
 * Wraps a persisted DbAuction record for one parent PitObject and exposes its sale state, bids,
 * buyout and end time through properties. Amount setters clamp their input to the allowed silver
 * range, and every setter raises OnChanged only when the stored value actually changes. The bidder
 * and exclusive-player setters also keep those players' recent and exclusive collections in step,
 * picking the fighter or item collection by the parent's runtime type. Subclasses supply the
 * network command.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

namespace ThePit.Logic
{
    public abstract class AuctionComponent<T> : SbNetSendable
        where T : PitObject
    {
        private const int MIN_SILVERS = 200;
        private const int MAX_SILVERS = PitConstants.SILVERS_MAX_AMT;

        public readonly T Parent;
        /// <summary>
        /// Holds the persisted values; most properties read and write it directly, while the
        /// bidder, guild and player objects live in fields here with only their ids stored in it.
        /// </summary>
        public DbAuction DbObj = new DbAuction();

        public bool IsForSale
        {
            get
            {
                return DbObj.IsForSale;
            }
        }

        public bool IsBuyoutOnly
        {
            get
            {
                return DbObj.IsBuyoutOnly;
            }
        }

        public double RemainingDays
        {
            get
            {
                // Divides minutes by 1440, so 2160 remaining minutes gives 1.5 days.
                return (DbObj.RemainingMinutes / 60.0 / 24.0);
            }
        }

        public double RemainingMinutes
        {
            get
            {
                return DbObj.RemainingMinutes;
            }
        }

        /// <summary>
        /// Kept on the component only; it is never written to DbObj.
        /// </summary>
        public bool EndingSoonNotice = false;

        /// <summary>
        /// Not for sale gives 0; once someone has bid it is the current bid plus 100, otherwise the
        /// larger of the current bid and MIN_SILVERS. For example, 500 with a bidder gives 600, and
        /// 150 with no bidder gives 200.
        /// </summary>
        public int MinNextBid
        {
            get
            {
                if (DbObj.IsForSale == false)
                    return 0;

                if (Bidder != null)
                    return CurrentBid + 100;

                if (CurrentBid > MIN_SILVERS)
                    return CurrentBid;

                return MIN_SILVERS;
            }
        }

        public int Buyout
        {
            get
            {
                return DbObj.Buyout;
            }
            set
            {
                // Zero or negative clears to 0, anything else is held between MIN_SILVERS and
                // MAX_SILVERS, so 50 becomes 200 while -5 becomes 0; CurrentBid and MaxBid use the
                // same rule.
                if (value <= 0)
                    value = 0;
                else if (value > MAX_SILVERS)
                    value = MAX_SILVERS;
                else if (value < MIN_SILVERS)
                    value = MIN_SILVERS;

                if (DbObj.Buyout == value)
                    return;

                DbObj.Buyout = value;

                OnChanged();
            }
        }

        public int CurrentBid
        {
            get
            {
                return DbObj.CurrentBid;
            }
            set
            {
                if (value <= 0)
                    value = 0;
                else if (value > MAX_SILVERS)
                    value = MAX_SILVERS;
                else if (value < MIN_SILVERS)
                    value = MIN_SILVERS;

                if (DbObj.CurrentBid == value)
                    return;

                DbObj.CurrentBid = value;

                OnChanged();
            }
        }

        public int MaxBid
        {
            get
            {
                return DbObj.MaxBid;
            }
            set
            {
                if (value <= 0)
                    value = 0;
                else if (value > MAX_SILVERS)
                    value = MAX_SILVERS;
                else if (value < MIN_SILVERS)
                    value = MIN_SILVERS;

                if (DbObj.MaxBid == value)
                    return;

                DbObj.MaxBid = value;

                OnChanged();
            }
        }

        public DateTime EndTimeUtc
        {
            get
            {
                return DbObj.EndTimeUtc;
            }
            set
            {
                if (DbObj.EndTimeUtc == value)
                    return;

                DbObj.EndTimeUtc = value;

                OnChanged();
            }
        }

        private PitPlayer _bidder;
        public PitPlayer Bidder
        {
            get
            {
                return _bidder;
            }
            set
            {
                // The id is written before the equality check, so it is refreshed even when the
                // same player is set again; null is stored as int.MinValue.
                DbObj.BidderId = value == null ? int.MinValue : value.Id;

                if (_bidder == value)
                    return;

                _bidder = value;

                // A new bidder records the parent in its recent fighters or items; the previous
                // bidder's collection is left as it is.
                if (_bidder != null)
                {
                    if (Parent is Fighters.PitFighter)
                        _bidder.RecentAuctionFighters.Add(Parent as Fighters.PitFighter);
                    else if (Parent is Items.PitItem)
                        _bidder.RecentAuctionItems.Add(Parent as Items.PitItem);
                }

                OnChanged();
            }
        }

        private PitGuild _exclusiveGuild;
        public PitGuild ExclusiveGuild
        {
            get
            {
                return _exclusiveGuild;
            }
            set
            {
                DbObj.ExclusiveGuildId = value == null ? int.MinValue : value.Id;

                if (_exclusiveGuild == value)
                    return;

                _exclusiveGuild = value;

                OnChanged();
            }
        }

        private PitPlayer _exclusivePlayer;
        public PitPlayer ExclusivePlayer
        {
            get
            {
                return _exclusivePlayer;
            }
            set
            {
                DbObj.ExclusivePlayerId = value == null ? int.MinValue : value.Id;

                if (_exclusivePlayer == value)
                    return;

                var oldValue = _exclusivePlayer;
                _exclusivePlayer = value;

                // Moves the parent out of the old player's exclusive collection and into the new
                // player's.
                if (oldValue != null)
                {
                    if (Parent is Fighters.PitFighter)
                        oldValue.ExclusiveFighters.Remove(Parent as Fighters.PitFighter);
                    else if (Parent is Items.PitItem)
                        oldValue.ExclusiveItems.Remove(Parent as Items.PitItem);
                }

                if (_exclusivePlayer != null)
                {
                    if (Parent is Fighters.PitFighter)
                        _exclusivePlayer.ExclusiveFighters.Add(Parent as Fighters.PitFighter);
                    else if (Parent is Items.PitItem)
                        _exclusivePlayer.ExclusiveItems.Add(Parent as Items.PitItem);
                }

                OnChanged();
            }
        }

        protected AuctionComponent(T parent)
        {
            Parent = parent;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // Sends the parent and each non-null bidder, guild and player to the session, passing
            // the same tested set to every call.
            Parent.SendTo(session, tested);

            if (_bidder != null)
                _bidder.SendTo(session, tested);

            if (_exclusiveGuild != null)
                _exclusiveGuild.SendTo(session, tested);

            if (_exclusivePlayer != null)
                _exclusivePlayer.SendTo(session, tested);
        }

        /// <summary>
        /// Goes through the setters, so OnChanged fires only where a value changes; the sale flag
        /// and end time are left as they are.
        /// </summary>
        public void Clear()
        {
            Buyout = 0;
            CurrentBid = 0;
            MaxBid = 0;
            Bidder = null;
            ExclusiveGuild = null;
            ExclusivePlayer = null;
        }
    }
}
