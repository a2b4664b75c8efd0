using System.Linq;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The battle job from the program's start: the starting squad attacks the mine's AI squad; in the battle a dash the Hero
    /// cannot take is refused by the client, the Hero moves, the Warrior attacks the Skeleton ahead (its floating text
    /// shows), the Archer shoots, the AI's fighters wait their turns until a player's fighter has the next, and giving
    /// up loses the battle: its report shows the defeat.
    /// </summary>
    public class BattleJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public BattleJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void AttackStartsABattleTheFightersActTheAiWaitsAndGivingUpBringsTheDefeatReport()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("gil") +
                JobRunner.Squad("Old Mine") + "click DungeonHudPanel.OnClick_East\nwait 3\nclick DungeonHudPanel.OnClick_East\nwait 3\n" +
                "click DungeonHudPanel.EnemySquadsContainer.EnemyButtonPrefab(Clone).OnClick\nclick SquadActionsPanel.OnClick_Attack\nwait 2\n" +
                "click BattleHudPanel.OnClick_Dash5\nclick BattleHudPanel.OnClick_Forward\nclick BattleHudPanel.OnClick_Weapon1\nscreen\n" +
                "click BattleHudPanel.OnClick_Weapon1\nscreen\nclick BattleHudPanel.OnClick_Weapon1\n" +
                "click BattleHudPanel.DirePanelBase_Settings false\nclick SettingsBattlePanel.OnClick_BattleGiveUp\nclick PopupPanel.OnClick_Accept\n" +
                "screen\nquit\n");

            var battle = run.Screens[0];
            var log = string.Join("\n", run.ServerLines);
            Assert.True(run.ServerGot("gil SquadAttackRequest"), log);
            Assert.False(run.ServerGot("Action=Dash5"), log);
            Assert.True(run.ServerGot("gil BattleActionRequest") && run.ServerGot("Action=MoveN"), log);
            Assert.Contains("BattleNameTitle: Alpha vs The Bane", battle);
            Assert.Contains("[FighterHealthBar]\n  Title: Trooper", battle);
            // The Hero's move costs its armor's move speed; the Warrior's attack hits or misses the Trooper, and the
            // floating text of its outcome shows over the Trooper.
            Assert.Contains("TurnListContainer.TurnListItemPrefab(Clone).Name: Hero\n  TurnListContainer.TurnListItemPrefab(Clone).TurnCount: 3.0", battle);
            Assert.Contains("[Trooper]</color></link> with <link><#000000>[Longsword]", battle);
            Assert.Matches(@"\[FighterFloatingText\]\n  Text: (225 Physical|MISS)\n", battle);
            // After the Archer's shot the AI's fighters wait (the stand-in's AI turns) until a player's fighter's turn comes back.
            Assert.Contains("</color></link> waits. (+", run.Screens[1]);
            Assert.Contains("[FighterFloatingText]\n  Text: WAIT", run.Screens[1]);
            Assert.Equal(3, run.ServerLines.Count(l => l.Contains("Action=UseMainHand")));
            // Giving up is each fighter's death: the AI's team is left standing and wins.
            Assert.True(run.ServerGot("gil BattleExitRequest GiveUp=True"), log);
            Assert.Contains("[BattleReportPanel]", run.LastScreen);
            Assert.Contains("BattleNameText: Alpha vs The Bane", run.LastScreen);
            Assert.Contains("LevelText: Lvl 1 Skeleton Trooper", run.LastScreen);
            Assert.Contains("Defeat!", run.LastScreen);
            Assert.DoesNotContain("[BattleHudPanel]", run.LastScreen);
        }
    }
}
