using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The mail job from the program's start. "boss" is the stand-in's super user: mail to staff
    /// has no fee, so a new account with no silvers can send it, and only staff may mail everyone.
    /// </summary>
    public class MailJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public MailJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void AMailSentToAnotherPlayerIsListedReadAndDeleted()
        {
            var data = JobRunner.NewDataDir();
            var send = JobRunner.Run(_server, JobRunner.NewAccount("boss", "secret12") + JobRunner.NewAccountAndLogin("mia") +
                "click MainMenuPanel.DirePanelBase_Search false\nclick SearchPanel.OnClick_PlayersByName\n" +
                "type SelectAlphaNumericPanel.SbInput boss\nclick SbTextInput.Submit\nwait 1.5\nclick PlayerButton.OnClick_Mail\n" +
                "type CreateMailPanel.SbInputSubject Hello boss\ntype CreateMailPanel.SbInputBody See you at the pit\n" +
                "click CreateMailPanel.OnClick_Submit\nclick PopupPanel.OnClick_Accept\nquit\n", data);
            // boss is the stand-in's first player: id 12, after its dungeon's 1, the dungeon's AI squad (2-10: its player,
            // squad, two fighters and their five items) and the keep's 11.
            Assert.True(send.ServerGot("mia MailSendRequest ReceiverId=12 Subject=Hello boss Body=See you at the pit Silvers=0"),
                send.Output + string.Join("\n", send.ServerLines));

            var read = JobRunner.Run(_server, JobRunner.Login("boss", "secret12") + "screen\n" +
                "click MainMenuPanel.DirePanelBase_MyMailbox false\nclick MailListButton.OnClick_Read\nscreen\n" +
                "click ReadMailPanel.OnClick_Delete\nscreen\nquit\n", data);
            var screens = read.Screens;
            Assert.Contains("NewMailCount: 1", screens[0]);
            Assert.Contains("SenderNameText: From: mia", screens[1]);
            Assert.Contains("SubjectText: Hello boss", screens[1]);
            Assert.Contains("[ReadMailPanel]", screens[1]);
            Assert.Contains("See you at the pit", screens[1]);
            Assert.DoesNotContain("From: mia", screens[2]);
            Assert.True(read.ServerGot("boss MailDeleteRequest"), string.Join("\n", read.ServerLines));
        }

        [Fact]
        public void MailToEveryoneWithAnEmptySubjectIsRefused()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                "click MainMenuPanel.DirePanelBase_MyMailbox false\nclick MailListPanel.OnClick_MailEveryone\n" +
                "type CreateMailPanel.SbInputBody Server news\nclick CreateMailPanel.OnClick_Submit\nclick PopupPanel.OnClick_Okay\n" +
                "click SelectNumberPanel.OnClick_Submit 7\nscreen\nquit\n");

            Assert.Contains("Title: DM Mail Failed", run.LastScreen);
            Assert.Contains("You cannot have an empty Subject or Body!", run.LastScreen);
            Assert.False(run.ServerGot("MailSendEveryoneRequest"));
        }
    }
}
