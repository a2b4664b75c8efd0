using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// Job 13 from the program's start: the starting squad attacks the mine's AI squad; in the battle a dash the Hero
    /// cannot take is refused by the client, the Hero moves, the Warrior attacks the Skeleton ahead, and leaving the
    /// battle brings its report.
    /// </summary>
    public class BattleJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public BattleJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void AttackStartsABattleTheFightersMoveAndAttackAndTheExitBringsTheReport()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccount("gil", "secret12") + JobRunner.Login("gil", "secret12") +
                "click MainMenuPanel.DirePanelBase_CreateSquad true\nclick CheckpointButton[Old Mine].OnClick\n" +
                "click FighterButton[Hero].OnClick\nclick FighterButton[Warrior].OnClick\nclick FighterButton[Archer].OnClick\n" +
                "click PopupPanel.OnClick_Accept\nwait 1\nclick DungeonHudPanel.OnClick_East\nwait 3\nclick DungeonHudPanel.OnClick_East\nwait 3\n" +
                "click DungeonHudPanel.EnemySquadsContainer.EnemyButtonPrefab(Clone).OnClick\nclick SquadActionsPanel.OnClick_Attack\nwait 2\n" +
                "click BattleHudPanel.OnClick_Dash5\nclick BattleHudPanel.OnClick_Forward\nwait 1\nclick BattleHudPanel.OnClick_Weapon1\nwait 4\nscreen\n" +
                "click BattleHudPanel.DirePanelBase_Settings false\nclick SettingsBattlePanel.OnClick_BattleExit\nclick PopupPanel.OnClick_Accept\n" +
                "wait 3\nscreen\nquit\n");

            var battle = run.Screens[0];
            var log = string.Join("\n", run.ServerLines);
            Assert.True(run.ServerGot("gil SquadAttackRequest"), log);
            Assert.False(run.ServerGot("Action=Dash5"), log);
            Assert.True(run.ServerGot("gil BattleActionRequest") && run.ServerGot("Action=MoveN") && run.ServerGot("Action=UseMainHand"), log);
            Assert.Contains("BattleNameTitle: Alpha vs The Bane", battle);
            Assert.Contains("[FighterHealthBar]\n  Title: Trooper", battle);
            // The Hero's move costs its armor's move speed; the Warrior's attack hits or misses the Trooper.
            Assert.Contains("TurnListContainer.TurnListItemPrefab(Clone).Name: Hero\n  TurnListContainer.TurnListItemPrefab(Clone).TurnCount: 3.0", battle);
            Assert.Contains("[Trooper]</color></link> with <link><#000000>[Longsword]", battle);
            Assert.True(run.ServerGot("gil BattleExitRequest GiveUp=False"), log);
            Assert.Contains("[BattleReportPanel]", run.LastScreen);
            Assert.Contains("BattleNameText: Alpha vs The Bane", run.LastScreen);
            Assert.Contains("LevelText: Lvl 1 Skeleton Trooper", run.LastScreen);
            Assert.DoesNotContain("[BattleHudPanel]", run.LastScreen);
        }
    }
}
