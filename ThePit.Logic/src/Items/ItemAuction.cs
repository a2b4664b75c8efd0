/*
 * Binds the auction component to items: GetNetCommand fills a public auction command, and
 * PostSendTo sends a private command only to the session owning the current bidder. Both commands
 * are created once and refilled on each use, and OnChanged invalidates the private command's
 * cached max bid so it goes out again.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Items
{
    public class ItemAuction : AuctionComponent<PitItem>
    {
        public ItemAuction(PitItem item) : base(item)
        {
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (session.IsOwner(Bidder))
            {
                if (_privateCommand == null)
                    _privateCommand = new SetItemAuctionPrivateCommand();

                //Likelyhood of two bidders with the same max bid where this will be a problem is quite low.
                if (_privateCommand.MaxBid != MaxBid)
                {
                    _privateCommand.Set(this);
                    session.Send(_privateCommand);
                }
            }
        }

        SetItemAuctionCommand _command;
        SetItemAuctionPrivateCommand _privateCommand;
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetItemAuctionCommand();

            _command.Set(this);
            return _command;
        }

        protected override void OnChanged()
        {
            if (_privateCommand != null)
                _privateCommand.MaxBid = int.MinValue;

            base.OnChanged();
        }
    }
}
