/*
 * Checks from the program's start that adding money as a super user depends on the logged-in
 * account. In the first run, boss gives a fighter to eve, opens her player panel through the
 * fighter's owner, and adds 500 silvers. The test then checks the request the server received and
 * the balance the panel shows. In the second run, an ordinary account tries the same action on its
 * own player, and the test checks that no money request leaves the client and no popup appears.
 */
using System.Linq;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The super user job from the program's start: the stand-in makes "boss" (its --super account) a super user
    /// and no one else.
    /// </summary>
    public class SuperUserJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public SuperUserJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void SuperUserAddsMoneyToAnotherAccount()
        {
            // eve has to exist before boss can name her as the fighter's new owner, so this first
            // run only registers her and quits.
            JobRunner.Run(_server, JobRunner.NewAccount("eve", "secret12") + "quit\n");
            // boss reaches eve's panel through the owner of the fighter he gives her.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                "click MainMenuPanel.DirePanelBase_MyFighters\nclick FighterListPanel.FighterButton.OnClick\n" +
                "click FighterInspectPanel.OnClick_ShowActions\nclick FighterActionsPanel.OnClick_SuperUser\n" +
                "click FighterSuperUserPanel.OnClick_GiveToPlayer\ntype TextEntryPanel.SbInput eve\nkey Return\nkey Return\n" +
                "click FighterInspectPanel.OnClick_Owner\nclick PlayerInspectPanel.OnClick_SuperUserActions\n" +
                "click PlayerSuperUserPanel.OnClick_SuperAddMoney\n" + JobRunner.Digits(500) + "click PopupPanel.OnClick_Accept\nscreen\nquit\n");

            // Only the start and end of the line are matched, because eve's player id comes from
            // the server and the test does not know it.
            Assert.True(run.ServerLines.Any(l => l.StartsWith("boss SuperAddMoneyRequest PlayerId=") && l.EndsWith(" Amount=500")),
                string.Join("\n", run.ServerLines));
            Assert.Contains("PlayerName: eve", run.LastScreen);
            Assert.Contains("[PlayerSuperUserPanel]\n  SuperStatusText: 500 Silvers", run.LastScreen);
            Assert.DoesNotContain("error:", run.Output);
        }

        [Fact]
        public void OrdinaryAccountIsRefusedByTheClient()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("fred") +
                "click MainMenuPanel.DirePanelBase_MyPlayer\nclick PlayerInspectPanel.OnClick_SuperUserActions\n" +
                "click PlayerSuperUserPanel.OnClick_SuperAddMoney\n" + JobRunner.Digits(5) + "screen\nquit\n");

            Assert.True(run.ServerGot("fred InspectPlayerRequest"), string.Join("\n", run.ServerLines));
            // The refusal happens in the client: the inspect request reaches the server, but no
            // money request does.
            Assert.False(run.ServerGot("SuperAddMoneyRequest"), string.Join("\n", run.ServerLines));
            Assert.DoesNotContain("[PopupPanel]", run.LastScreen);
        }
    }
}
