/*
 * Each test runs the host on a scripted list of clicks, typing and screen captures against the
 * shared server process. It then checks two things: the captured panel dumps and the request lines
 * the server logged. The second test checks that the client stops a bad account name itself,
 * before any request is sent.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The accounts job, creating an account and logging in, from the program's start: the host
    /// against the server stand-in, driven through the panels.
    /// </summary>
    public class AccountJobTests : IClassFixture<PitServerProcess>
    {
        /// <summary>
        /// xUnit builds one PitServerProcess for the whole class and hands the same instance to
        /// every test through the constructor.
        /// </summary>
        readonly PitServerProcess _server;

        public AccountJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void NewAccountAndLoginBringTheMainMenuWithThePlayer()
        {
            // The first "screen" captures the panel shown before any input; the second captures
            // the panel after the account is created and logged in.
            var run = JobRunner.Run(_server, "screen\n" + JobRunner.NewAccountAndLogin("carol") + "screen\nquit\n");

            var screens = run.Screens;
            // Exactly two captures are expected, one for each "screen" command, so any extra
            // capture would shift the indices below.
            Assert.Equal(2, screens.Length);
            Assert.Contains("[MotdPanel]", screens[0]);
            Assert.Contains("[MainMenuPanel]", screens[1]);
            Assert.Contains("MyPlayerName: carol", screens[1]);
            Assert.DoesNotContain("[MotdPanel]", screens[1]);
            // The server's log is passed as the failure message, so a failed match shows which
            // requests did arrive.
            Assert.True(run.ServerGot("- AccountCreateRequest ServerNetworkVersion=59"), string.Join("\n", run.ServerLines));
            Assert.True(run.ServerGot("- AccountLoginRequest ServerNetworkVersion=59"), string.Join("\n", run.ServerLines));
            Assert.DoesNotContain("error:", run.Output);
        }

        [Fact]
        public void EmptyAccountNameGivesTheRulesAndSendsNothing()
        {
            // The account-name "type" line carries no text, so the submit runs with an empty name.
            var run = JobRunner.Run(_server,
                "click MotdPanel.OnClick_NewAccount\n" +
                "click EulaPanel.OnClick_Accept\n" +
                "type NewAccountPanel.SbAccountName\n" +
                "type NewAccountPanel.SbPassword1 secret12\n" +
                "type NewAccountPanel.SbPassword2 secret12\n" +
                "type NewAccountPanel.SbEmail dave@example.com\n" +
                "click NewAccountPanel.OnClick_Submit\n" +
                "screen\nquit\n");

            Assert.Contains("[NewAccountPanel]", run.LastScreen);
            Assert.Contains("Title: Invalid Account Name", run.LastScreen);
            Assert.Contains("Name must be 2 to 12 letters or numbers", run.LastScreen);
            // An empty log means this run's client sent no request at all.
            Assert.Empty(run.ServerLines);
        }
    }
}
