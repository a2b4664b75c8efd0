using System;
using System.Linq;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The chat job from the program's start: two hosts against one server stand-in, one typing in its chat
    /// bar, the other showing the line in its chat panel.
    /// </summary>
    public class ChatJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public ChatJobTests(PitServerProcess server)
        {
            _server = server;
        }

        /// <summary>The chat panel's own lines (not its sticky lines of the other channels).</summary>
        static string[] ChatLines(string screen)
        {
            return screen.Substring(screen.IndexOf("[ChatPanel]", StringComparison.Ordinal)).Split('\n')
                .Where(l => l.StartsWith("  LineContainer.", StringComparison.Ordinal)).ToArray();
        }

        [Fact]
        public void ALineTypedByOneAccountShowsInAnothersChatPanelUnlessItsChannelIsFilteredOut()
        {
            // gina opens the full chat panel and says hello, which tells the test she is logged in.
            var gina = JobRunner.Begin(_server, JobRunner.NewAccountAndLogin("gina") +
                "click MainMenuPanel.DirePanelBase_ToggleQuickChat\nkey Return\ntype ChatPanel.Input.InputControl hi all\nkey Return\n");
            Assert.True(JobRunner.WaitFor(() => _server.HasLine("gina ChatRequest Channel=World Text=hi all"), 60), "gina did not chat");

            // hank presses Enter on an empty quick chat line, then sends one.
            var hank = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("hank") +
                "key Return\nkey Return\ntype QuickChatPanel.Input.InputControl\nkey Return\n" +
                "type QuickChatPanel.Input.InputControl hello gina\nkey Return\nquit\n");
            Assert.Equal(new[] { "hank ChatRequest Channel=World Text=hello gina" }, hank.ServerLines.Where(l => l.Contains("ChatRequest")));

            var run = gina("wait 1\nscreen\nclick ChatPanel.Input.OnClick_SelectChannel\nclick SelectChatChannelPanel.OnClick_Market\nscreen\nquit\n");
            Assert.Contains(ChatLines(run.Screens[0]), l => l.Contains("[hank]</color></link>: hello gina"));
            Assert.DoesNotContain(ChatLines(run.LastScreen), l => l.Contains("hello gina"));
            Assert.Contains("Input.ChannelButtonText: Market Chat", run.LastScreen);
        }
    }
}
