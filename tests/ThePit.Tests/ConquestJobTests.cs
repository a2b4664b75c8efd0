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

        // A super user's rarity change of one of the Warrior's weapons, from his FighterInspectPanel.
        static string SetRarity(string weapon, string rarity)
        {
            return "click FighterInspectPanel." + weapon + ".OnClick\nclick ItemInspectPanel.OnClick_ShowActions\n" +
                "click ItemActionsPanel.OnClick_SuperUser\nclick ItemSuperUserPanel.OnClick_SetRarity\nclick SelectRarityTypePanel.OnClick_" + rarity + "\n";
        }

        [Fact]
        public void AGuildsCapturedTileShowsOnAnotherAccountsBoard()
        {
            // carol, in no guild yet, opens the board.
            var data = JobRunner.NewDataDir();
            var empty = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("carol") +
                "click MainMenuPanel.DirePanelBase_TerritoryLeaderboard false\nwait 1\nscreen\nquit\n", data).LastScreen;
            Assert.Contains("TotalPrizeText: 10,000 Guild Silvers Prize", empty);
            Assert.Contains("TotalPointsText: 0 Total Captured Tiles", empty);
            Assert.DoesNotContain("LeaderboardButtonPrefab", empty);
            Assert.DoesNotContain("[PopupPanel]", empty);

            // boss, the stand-in's super user, pays for the guild, makes the Warrior skull worthy (his sword and shield
            // raised to Ultimate and Heroic: 6 + 4 + 1 rarity), deploys at the level 10 keep's gate, turns PvP on and
            // captures the tile.
            var boss = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                JobRunner.AddMoney(25000) +
                "click PlayerSuperUserPanel.DirePanelBase_Guilds true\nclick GuildListPanel.OnClick_CreateGuild\n" +
                "type TextEntryPanel.SbInput Iron Wolves\nkey Return\nkey Return\nclick PopupPanel.OnClick_Accept\n" +
                "click MainMenuPanel.DirePanelBase_MyFighters false\nclick FighterButton[Warrior].OnClick\n" +
                SetRarity("Weapon1", "R6") + SetRarity("Weapon2", "R4") +
                JobRunner.Squad("Iron Keep") + "click DungeonSquadListButton.OnClick\nclick SquadActionsPanel.OnClick_TogglePvP\n" +
                "click PopupPanel.OnClick_Accept\nwait 1\nclick SquadActionsPanel.OnClick_CaptureTerritory\nwait 1\nquit\n");
            Assert.True(boss.ServerGot("boss SquadCaptureTerritoryRequest"), boss.Output + string.Join("\n", boss.ServerLines));

            var board = JobRunner.Run(_server, JobRunner.Login("carol", "secret12") +
                "click MainMenuPanel.DirePanelBase_TerritoryLeaderboard false\nwait 1\nscreen\nquit\n", data).LastScreen;
            Assert.Contains("TotalPointsText: 1 Total Captured Tiles", board);
            Assert.Contains("TitleText: <Iron Wolves>\n  ListContainer.LeaderboardButtonPrefab(Clone).RankText: #1", board);
            Assert.Contains("PointsText: 1 Captured Tiles (100% Victory)", board);
            Assert.Contains("PrizeText: 10,000 Silvers Prize", board);
        }
    }
}
