/*
 * Three account flows are covered, each run as a scripted host against the shared server process.
 * A password reset is sent from the start panel. A saved login is reused by a later start with the
 * same data directory. A malformed e-mail is refused before anything is sent.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The rest of the accounts job from the program's start: reset password, the remembered password and a
    /// malformed e-mail.
    /// </summary>
    public class AccountRestJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public AccountRestJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void ResetPasswordReachesTheServerWithTheEmail()
        {
            // The account is only created, not logged in, so the start panel is still up for the
            // forgotten-password click.
            var run = JobRunner.Run(_server, JobRunner.NewAccount("erin", "secret12") +
                "click MotdPanel.OnClick_ForgotPassword\n" +
                "type ResetPasswordPanel.Email erin@example.com\n" +
                "click ResetPasswordPanel.OnClick_Submit\n" +
                "screen\nquit\n");

            Assert.True(run.ServerGot("- AccountResetPasswordRequest"), string.Join("\n", run.ServerLines));
            Assert.Contains("Text: Password reset requested for erin@example.com.", run.LastScreen);
            // The reset panel must have closed after the submit, leaving only the confirmation
            // text.
            Assert.DoesNotContain("[ResetPasswordPanel]", run.LastScreen);
        }

        [Fact]
        public void RememberedPasswordFillsTheLoginOnTheNextStart()
        {
            // Both runs share this directory, so the second start can read the login that the
            // first run left in it.
            var data = JobRunner.NewDataDir();
            JobRunner.Run(_server, JobRunner.NewAccountAndLogin("frank") + "quit\n", data);
            // Login is clicked without typing anything, so it works only if the account and
            // password fields were already filled from the saved data.
            var run = JobRunner.Run(_server, "screen\nclick MotdPanel.OnClick_Login\nscreen\nquit\n", data);

            // Screens[0] is captured before the login click, which shows the fields were prefilled
            // at start and not typed in.
            Assert.Contains("SbAccountInput.Input: frank", run.Screens[0]);
            Assert.Contains("SbPasswordInput.Input: secret12", run.Screens[0]);
            Assert.Contains("MyPlayerName: frank", run.Screens[1]);
        }

        [Fact]
        public void MalformedEmailGivesTheRulesAndSendsNothing()
        {
            var run = JobRunner.Run(_server,
                "click MotdPanel.OnClick_NewAccount\n" +
                "click EulaPanel.OnClick_Accept\n" +
                "type NewAccountPanel.SbAccountName gina\n" +
                "type NewAccountPanel.SbPassword1 secret12\n" +
                "type NewAccountPanel.SbPassword2 secret12\n" +
                "type NewAccountPanel.SbEmail gina.example.com\n" +
                "click NewAccountPanel.OnClick_Submit\n" +
                "screen\nquit\n");

            // The e-mail has no "@", and it is the client's own rules popup that must answer.
            Assert.Contains("Title: Invalid Email", run.LastScreen);
            Assert.Contains("Required for validation and password recovery!", run.LastScreen);
            // No request reaching the server shows the submit was stopped in the client.
            Assert.Empty(run.ServerLines);
        }
    }
}
