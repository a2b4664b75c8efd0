/*
 * Runs two real host processes as clients of one shared server process, so that a guild invite
 * sent by one account can be accepted by another. The first account's host starts, logs in and is
 * left running. The second account's host then runs its whole script: it creates the guild,
 * deploys its hall, builds and destroys a room, and sends the invite. After that, the first host
 * is fed the rest of its script to accept the invite and read the members list. A second test
 * checks that an invalid guild name is rejected on the client and nothing reaches the server.
 */
using System.Linq;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The guilds job from the program's start: the host against the server stand-in, driven
    /// through the panels.
    /// </summary>
    public class GuildJobTests : IClassFixture<PitServerProcess>
    {
        /// <summary>
        /// One server process shared by every test in this class; xUnit builds it once through
        /// IClassFixture and passes it to each test instance's constructor.
        /// </summary>
        readonly PitServerProcess _server;

        /// <summary>
        /// Every test gets the same fixture instance, so account names must differ between tests in
        /// this class, since all accounts land on one server.
        /// </summary>
        public GuildJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void GuildCreatedInviteAcceptedAndMembersListShowsBoth()
        {
            // bob stays online in a second host while boss (the stand-in's super user) adds
            // himself the guild's, the hall's and a barracks' price, creates the guild, gives it the
            // hall's and the barracks' price, places the hall from the Iron Keep's yard, builds the
            // barracks east of the hall's reliquary with a squad sent there, destroys it from the
            // reliquary, and invites bob.
            int first = _server.LineCount;
            // Begin returns a function instead of a finished run: bob's host keeps running with
            // stdin open until that function is called.
            var bob = JobRunner.Begin(_server, JobRunner.NewAccountAndLogin("bob"));
            // Waits up to 40 s for any AccountLoginRequest printed since first. The run for boss
            // below searches for bob by name, so bob's account must already exist on the server.
            // Any login line counts, but no other host is running here at this point.
            Assert.True(JobRunner.WaitFor(() => _server.LinesSince(first).Any(l => l.Contains("AccountLoginRequest")), 40), "bob did not log in");

            // There is only one `screen` command in this script, after the second BuildRoom with
            // direction W. That makes it the LastScreen checked below. The donated 35000 comes
            // from the 60000 added just before.
            var boss = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                JobRunner.AddMoney(60000) +
                "click PlayerSuperUserPanel.DirePanelBase_Guilds true\nclick GuildListPanel.OnClick_CreateGuild\n" +
                "type TextEntryPanel.SbInput Iron Wolves\nkey Return\nkey Return\nclick PopupPanel.OnClick_Accept\n" +
                "click PlayerInspectPanel.OnClick_Guild\nclick GuildActionsPanel.OnClick_DonateSilvers\n" + JobRunner.Digits(35000) +
                "click PopupPanel.OnClick_Accept\n" + JobRunner.Squad("Iron Keep") +
                "click DungeonHudPanel.OnClick_East\nwait 4\nclick DungeonHudPanel.OnClick_East\nwait 4\n" +
                "click DungeonSquadListButton.OnClick\nclick SquadActionsPanel.OnClick_DeployGuildHall\nclick PopupPanel.OnClick_Accept\n" +
                "wait 1\nclick DungeonSquadListButton.OnClick\nclick SquadActionsPanel.OnClick_ExitDungeon\nwait 1\n" + JobRunner.Squad("Iron Wolves") +
                "click DungeonSquadListButton.OnClick\nclick SquadActionsPanel.OnClick_BuildGuildRoom\n" +
                "click ModifyGuildHallPanel.OnClick_BuildRoom\nclick SelectDirectionPanel.OnClick_E\n" +
                "click SelectGuildHallRoomPanel.OnClick_GuildHallBarracks\nclick PopupPanel.OnClick_Accept\nwait 1\n" +
                "click ModifyGuildHallPanel.OnClick_BuildRoom\nclick SelectDirectionPanel.OnClick_W\nscreen\n" +
                "click ModifyGuildHallPanel.OnClick_DestroyRoom\nclick SelectDirectionPanel.OnClick_E\nclick PopupPanel.OnClick_Accept\nwait 1\n" +
                "click SelectGuildHallRoomPanel.DirePanelBase_Search false\nclick SearchPanel.OnClick_PlayersByName\n" +
                "type SelectAlphaNumericPanel.SbInput bob\nkey Return\nwait 1\n" +
                "click PlayerListPanel.PlayerButton.OnClick\nclick PlayerInspectPanel.OnClick_InviteToGuild\nquit\n");
            // Failure messages dump the server's lines or the host's output, so a failing
            // assertion shows which request was or was not sent.
            Assert.True(boss.ServerGot("boss GuildCreateRequest Name=Iron Wolves"), string.Join("\n", boss.ServerLines));
            Assert.True(boss.ServerGot("boss GuildInviteRequest"), boss.Output);
            Assert.True(boss.ServerGot("boss GuildHallDeployRequest"), string.Join("\n", boss.ServerLines));
            Assert.True(boss.ServerGot("Edit=BuildRoom Dir=E Map=GuildHallBarracks"), string.Join("\n", boss.ServerLines));
            // Taken from the single screen after the barracks was built, which is before the
            // destroy, so the count is still 1.
            Assert.Contains("MaxRoomGuildHallBarracks: 1 / 6 Built", boss.LastScreen);
            Assert.True(boss.ServerGot("Edit=DestroyRoom Dir=E"), boss.Output);

            // The leading wait gives the invite time to reach bob's still-running host before its
            // popup is accepted. Closing stdin inside the returned function ends the run.
            var screen = bob("wait 1\nclick PopupPanel.OnClick_Accept\nclick MainMenuPanel.DirePanelBase_MyPlayer false\n" +
                "click PlayerInspectPanel.OnClick_Guild\nclick GuildActionsPanel.OnClick_Members\nwait 1\nscreen\nquit\n").LastScreen;
            Assert.Contains("TitleText: Members of Iron Wolves", screen);
            Assert.Contains("PlayerNameText: bob", screen);
            Assert.Contains("LevelRankText: Level 1 - Recruit", screen);
            Assert.Contains("PlayerNameText: boss", screen);
            Assert.Contains("LevelRankText: Level 1 - Leader", screen);
            // HasLine searches every line the server has printed since it started, not only lines
            // printed during bob's run.
            Assert.True(_server.HasLine("bob GuildInviteAcceptRequest"));
        }

        [Fact]
        public void InvalidGuildNameGivesTheRulesAndSendsNothing()
        {
            // The name Wolves2 contains a digit, which the client refuses before sending anything.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("dave") +
                "click MainMenuPanel.DirePanelBase_Guilds false\nclick GuildListPanel.OnClick_CreateGuild\n" +
                "type TextEntryPanel.SbInput Wolves2\nkey Return\nkey Return\nscreen\nquit\n");

            Assert.Contains("Title: Create Guild Failed", run.LastScreen);
            Assert.Contains("Name may only contain letters and/or spaces!", run.LastScreen);
            // ServerGot only looks at lines printed during this run, so a GuildCreateRequest from
            // another test does not count here.
            Assert.False(run.ServerGot("GuildCreateRequest"));
        }
    }
}
