/*
 * A squad of the starting fighters is deployed and moved, driven by host scripts against the
 * shared server process. The first test deploys the squad at the dungeon checkpoint, moves it one
 * room east, and checks both the HUD subtitle and the requests logged. The second test submits the
 * deploy panel with no fighter chosen and expects a client-side refusal.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The dungeon job from the program's start: a squad of the starting fighters deployed at the stand-in
    /// dungeon's checkpoint and moved a room east, and a deploy with no fighter refused.
    /// </summary>
    public class DungeonJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public DungeonJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void SquadOfTheStartingFightersIsDeployedAndMovesEast()
        {
            // The first capture is taken right after deploying; the second is taken after one move
            // east and a wait for it to finish.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("erin") + JobRunner.Squad("Old Mine") +
                "screen\nclick DungeonHudPanel.OnClick_East\nwait 3\nscreen\nquit\n");

            Assert.Contains("[DungeonHudPanel]", run.Screens[0]);
            Assert.Contains("TextSubtitle: Old Mine [9 / 9]", run.Screens[0]);
            // After the move east, the subtitle changes from 9 / 9 to 10 / 9.
            Assert.Contains("TextSubtitle: Old Mine [10 / 9]", run.LastScreen);
            Assert.Contains("TextStatus: Idle", run.LastScreen);
            // The squad deploys at the checkpoint's coordinates, 8,8.
            Assert.True(run.ServerGot("erin SquadDeployRequest CheckpointDungeonId=1 CheckpointX=8 CheckpointY=8"), string.Join("\n", run.ServerLines));
            // The move target is NodeX=9, NodeY=8: one step up in x from checkpoint 8, with y
            // unchanged, for a move east.
            Assert.True(run.ServerGot("erin SquadMoveRequest") && run.ServerGot("NodeX=9 NodeY=8 Option=None"), string.Join("\n", run.ServerLines));
        }

        [Fact]
        public void DeployWithNoFighterIsRefused()
        {
            // A checkpoint is picked and submit is pressed without choosing any fighter.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("fred") + "click MainMenuPanel.DirePanelBase_CreateSquad true\n" +
                "click CheckpointButton[Old Mine].OnClick\nclick BuildSquadPanel.OnClick_Submit\nscreen\nquit\n");

            Assert.Contains("[BuildSquadPanel]", run.LastScreen);
            Assert.Contains("Title: Deploy Squad Failed", run.LastScreen);
            Assert.Contains("You must select exactly 3 fighters!", run.LastScreen);
            // The refusal happens in the client, so no deploy request reaches the server.
            Assert.False(run.ServerGot("SquadDeployRequest"));
        }
    }
}
