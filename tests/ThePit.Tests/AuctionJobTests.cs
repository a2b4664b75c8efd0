/*
 * Two scripted runs share one server process. The first account puts its first item up for auction
 * with a minimum bid, a buyout and a duration. The second account is given 700 silver, finds the
 * item through a category search and bids twice. The first bid is over its silver and must be
 * refused in the client; the second is under it and must reach the server.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The auctions job from the program's start: one account sells its Shortsword, the stand-in's super user
    /// "boss" gives himself silver, finds it with an item search and bids.
    /// </summary>
    public class AuctionJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public AuctionJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void ItemSoldFoundBySearchAndBidOnABidAboveTheSilverIsRefused()
        {
            // The item list's first button is the item for sale. The script enters 500 as the
            // minimum bid and 900 as the buyout, then picks 3 in the number panel and accepts.
            var seller = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("sella") +
                "click MainMenuPanel.DirePanelBase_MyItems false\nclick ItemListPanel.ItemButton.OnClick\nclick ItemInspectPanel.OnClick_Buy\n" +
                "click AuctionPanel.OnClick_BidButton\n" + JobRunner.Digits(500) + "click AuctionPanel.OnClick_BuyoutButton\n" + JobRunner.Digits(900) +
                "click AuctionPanel.OnClick_SubmitAuctionButton\nclick PopupPanel.OnClick_Okay\nclick SelectNumberPanel.OnClick_Submit 3\n" +
                "click PopupPanel.OnClick_Accept\nwait 1\nscreen\nquit\n");
            Assert.True(seller.ServerGot("sella AuctionSetItemRequest ItemId="), string.Join("\n", seller.ServerLines));
            // These three values come straight from the digits and the number chosen in the script
            // above.
            Assert.True(seller.ServerGot(" MinBid=500 Buyout=900 Days=3 MyGuildOnly=False"), string.Join("\n", seller.ServerLines));
            Assert.Contains("TitleText: My Item Auction", seller.LastScreen);

            // This account is given 700 silver first. Entry 15 of the category list is the one
            // that the query check below expects to send Category=MeleeWeapon.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                JobRunner.AddMoney(700) +
                "click PlayerSuperUserPanel.DirePanelBase_Market true\nclick AuctionSearchPanel.OnClick_SearchItems\n" +
                "click AuctionSearchItemsPanel.OnClick_SelectCategory\nclick SelectTextListPanel.DireButton[15].OnClick\n" +
                "click AuctionSearchItemsPanel.OnClick_Submit\nwait 1\nscreen\n" +
                "click ItemListPanel.ItemButton.OnClick\nclick ItemInspectPanel.OnClick_Buy\n" +
                "click AuctionPanel.OnClick_BidButton\n" + JobRunner.Digits(800) + "screen\nclick PopupPanel.OnClick_Cancel\n" +
                "click AuctionPanel.OnClick_BidButton\n" + JobRunner.Digits(600) + "click PopupPanel.OnClick_Accept\nwait 1\nscreen\nquit\n");

            Assert.True(run.ServerGot("boss SearchRequestItems Query={Rarity=NULL Category=MeleeWeapon"), string.Join("\n", run.ServerLines));
            Assert.Contains("TitleText: Item Auction Search\n  ItemListContainer.ItemButtonPrefab(Clone).Title: Shortsword", run.Screens[0]);
            // A bid of 800 against 700 held brings up the cost popup, which the script then
            // cancels.
            Assert.Contains("Text: That costs 800 Silvers!\n    (You only have 700)", run.Screens[1]);
            // The refused 800 bid must never appear in any request the server received.
            Assert.False(run.ServerGot("MaxBid=800"));
            Assert.True(run.ServerGot("boss ItemBidRequest ItemId=") && run.ServerGot(" MaxBid=600"), string.Join("\n", run.ServerLines));
            // With a maximum bid of 600 held, the current bid shown is 500, the seller's minimum
            // bid.
            Assert.Contains("InfoSubtitle: My Max Bid: 600 Silvers\n  BidButtonText: My Current Bid\n  BidButtonSubtitle: 500 Silvers", run.LastScreen);
        }
    }
}
