using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The fighters job from the program's start: the starting fighter renamed through the list,
    /// the inspect panel and FighterActionsPanel.
    /// </summary>
    public class FighterJobTests : IClassFixture<PitServerProcess>
    {
        const string Rename =
            "click MainMenuPanel.DirePanelBase_MyFighters false\n" +
            "click FighterButton[Warrior].OnClick\n" +
            "click FighterInspectPanel.OnClick_ShowActions\n" +
            "click FighterActionsPanel.OnClick_ChangeName\n";

        readonly PitServerProcess _server;

        public FighterJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void TheStartingFighterIsRenamedAndTheListShowsTheNewName()
        {
            // The 8,000 Silvers come through the super-user path (the stand-in makes "boss" one).
            // While the name box is open the actions panel is set to the Archer; the Warrior, whose
            // name box it is, is still the one renamed.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                JobRunner.AddMoney(9000) + Rename +
                "click FighterButton[Archer].OnClick\nclick FighterInspectPanel.OnClick_ShowActions\n" +
                "type TextEntryPanel.SbInput Brave Gus\nclick TextEntryPanel.SbInput.Submit\n" +
                "screen\nclick PopupPanel.OnClick_Accept\nscreen\nquit\n");

            Assert.Contains("Title: Change Fighter Name", run.Screens[0]);
            Assert.Contains("'Brave Gus'", run.Screens[0]);
            Assert.True(run.ServerGot("boss FighterSetNameRequest FighterId="), string.Join("\n", run.ServerLines));
            Assert.True(run.ServerGot("Name=Brave Gus"), string.Join("\n", run.ServerLines));
            Assert.Contains("FighterListContainer.FighterButtonPrefab(Clone).Title: Brave Gus", run.LastScreen);
            Assert.DoesNotContain("Title: Warrior", run.LastScreen);
            Assert.Contains("Title: Archer", run.LastScreen);
        }

        [Fact]
        public void AnInvalidNameIsRefusedWithTheCodesMessage()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("dora") +
                Rename + "type TextEntryPanel.SbInput Bad1Name\nclick TextEntryPanel.SbInput.Submit\nscreen\nquit\n");

            Assert.Contains("Title: Change Fighter Name Failed", run.LastScreen);
            Assert.Contains("Fighter names may only contain letters!", run.LastScreen);
            Assert.False(run.ServerGot("FighterSetNameRequest"), string.Join("\n", run.ServerLines));
        }
    }
}
