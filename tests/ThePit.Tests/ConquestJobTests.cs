using Xunit;

namespace ThePit.Tests
{
    /// <summary>The stand-in started with a conquest prize of 10,000 guild silvers paid out in 60 minutes.</summary>
    public sealed class ConquestPrizeServer : PitServerProcess
    {
        public ConquestPrizeServer() : base("--conquest-prize", "10000", "60")
        {
        }
    }

    /// <summary>
    /// The conquest leaderboard job from the program's start: the host against the server stand-in.
    /// </summary>
    public class ConquestJobTests : IClassFixture<ConquestPrizeServer>
    {
        readonly ConquestPrizeServer _server;

        public ConquestJobTests(ConquestPrizeServer server)
        {
            _server = server;
        }

        [Fact]
        public void BoardShowsThePrizeAndNoGuildWithoutTilesNorError()
        {
            // boss, the stand-in's super user, adds himself the guild's price and creates the guild.
            var boss = JobRunner.Run(_server, JobRunner.NewAccount("boss", "secret12") + JobRunner.Login("boss", "secret12") +
                "click MainMenuPanel.DirePanelBase_MyPlayer false\nclick PlayerInspectPanel.OnClick_SuperUserActions\n" +
                "click PlayerSuperUserPanel.OnClick_SuperAddMoney\nclick NumberEntryPanel.OnClick_2\nclick NumberEntryPanel.OnClick_5\n" +
                "click NumberEntryPanel.OnClick_0\nclick NumberEntryPanel.OnClick_0\nclick NumberEntryPanel.OnClick_0\n" +
                "click NumberEntryPanel.OnClick_Submit\nclick PopupPanel.OnClick_Accept\n" +
                "click PlayerSuperUserPanel.DirePanelBase_Guilds true\nclick GuildListPanel.OnClick_CreateGuild\n" +
                "type TextEntryPanel.SbInput Iron Wolves\nkey Return\nkey Return\nclick PopupPanel.OnClick_Accept\nquit\n");
            Assert.True(boss.ServerGot("boss GuildCreateRequest Name=Iron Wolves"), boss.Output);

            // carol, in no guild, opens the board and then the guild list.
            var carol = JobRunner.Run(_server, JobRunner.NewAccount("carol", "secret12") + JobRunner.Login("carol", "secret12") +
                "click MainMenuPanel.DirePanelBase_TerritoryLeaderboard false\nwait 1\nscreen\n" +
                "click MainMenuPanel.DirePanelBase_Guilds false\nscreen\nquit\n");
            var board = carol.Screens[0];
            Assert.Contains("TotalPrizeText: 10,000 Guild Silvers Prize", board);
            Assert.Contains("NextPayoutText: Next Payout in 5", board);
            // The guild holds no tile yet, and the board lists only guilds holding at least one.
            Assert.Contains("TotalPointsText: 0 Total Captured Tiles", board);
            Assert.DoesNotContain("Iron Wolves", board);
            Assert.DoesNotContain("PopupPanel", board);
            Assert.Contains("GuildInfo: 0 Relics - 0 Treasures - 0 Conquest", carol.LastScreen);
            Assert.Contains("Title: Iron Wolves", carol.LastScreen);
        }
    }
}
