/*
 * Drives the host through player search, inspect and friends against the shared server process.
 * One test first creates a second account from a separate host run. It then searches for that
 * account by part of its name, inspects its fighters, marks it watched and finds it in the friends
 * list. Another test checks that an empty search is refused without a request.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The players and social job from the program's start: search, inspect, friends.
    /// </summary>
    public class PlayersJobTests : IClassFixture<PitServerProcess>
    {
        /// <summary>
        /// Script prefix shared by both tests: it opens player search by name from the main menu.
        /// </summary>
        const string SearchByName = "click MainMenuPanel.DirePanelBase_Search false\nclick SearchPanel.OnClick_PlayersByName\n";

        readonly PitServerProcess _server;

        public PlayersJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void SecondAccountIsFoundInspectedAndMadeAFriend()
        {
            // Creates finn without logging in, then quits. This is enough for the account to exist
            // on the server for the search that follows.
            JobRunner.Run(_server, JobRunner.NewAccount("finn", "secret12") + "quit\n");
            // The filter "fin" is only a prefix of finn. The assertions show that the search still
            // lists finn.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("gwen") +
                SearchByName + "type SelectAlphaNumericPanel.SbInput fin\nclick SelectAlphaNumericPanel.SbInput.Submit\nwait 2\nscreen\n" +
                "click PlayerListPanel.PlayerButton.OnClick_Inspect\nclick PlayerInspectPanel.OnClick_Fighters\nwait 2\nscreen\n" +
                "click FighterListPanel.Hide\nclick PlayerInspectPanel.OnClick_ToggleWatched\nclick PlayerInspectPanel.Hide\n" +
                "click PlayerListPanel.Hide\nclick SelectAlphaNumericPanel.Hide\nclick SearchPanel.OnClick_MyFriends\nwait 2\nscreen\nquit\n");

            var screens = run.Screens;
            // The exact count guards the indexes below. A missing or extra `screen` print would
            // shift which panel each index holds.
            Assert.Equal(3, screens.Length);
            Assert.Contains("PlayerNameText: finn", screens[0]);
            // The newline and two-space indent tie PlayerName to the PlayerInspectPanel block,
            // rather than matching the name anywhere in the print.
            Assert.Contains("[PlayerInspectPanel]\n  PlayerName: finn", screens[1]);
            Assert.Contains("TitleText: Fighters Owned by finn", screens[1]);
            Assert.Contains("TitleText: My Friends List", screens[2]);
            Assert.Contains("PlayerNameText: finn", screens[2]);
            Assert.True(run.ServerGot("gwen SearchRequestPlayers Filter=fin"), string.Join("\n", run.ServerLines));
            Assert.True(run.ServerGot("gwen InspectPlayerRequest"), string.Join("\n", run.ServerLines));
            // Marking the player as watched is what sends PlayerFriendRequest; the friends list
            // screen above then shows finn.
            Assert.True(run.ServerGot("gwen PlayerFriendRequest"), string.Join("\n", run.ServerLines));
        }

        [Fact]
        public void EmptySearchIsRefused()
        {
            // Submitting with nothing typed must be refused on the client.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("hank") +
                SearchByName + "click SelectAlphaNumericPanel.SbInput.Submit\nscreen\nquit\n");

            Assert.Contains("Title: Search Failed", run.LastScreen);
            Assert.Contains("Text: Invalid Player Name Search", run.LastScreen);
            // Checks only this run's server lines: no search request was sent.
            Assert.False(run.ServerGot("SearchRequestPlayers"));
        }
    }
}
