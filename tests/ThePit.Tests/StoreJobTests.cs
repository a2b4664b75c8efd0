using System.IO;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The store job from the program's start, on a Steam build (the host's --steam): the buy-silvers
    /// button's purchase goes to Steam, whose stand-in does not authorize it.
    /// </summary>
    public class StoreJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public StoreJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void UnpaidPurchaseEndsInTheFailurePopupAndGrantsNothing()
        {
            // The third login is what makes ClientManager.ShowBuySilvers show the buttons.
            var relogin = "click MainMenuPanel.DirePanelBase_LogOut true\n" + JobRunner.Login("carol", "secret12");
            var buy = "click MainMenuPanel.DirePanelBase_Settings false\nclick SettingsPanel.DirePanelBase_BuySilvers true\n" +
                "click SelectTextListPanel.DireButton.OnClick\n";
            var data = JobRunner.NewDataDir();
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("carol") +
                relogin + relogin + "screen\n" + buy + "screen\n" + buy + "click PopupPanel.OnClick_Okay\nscreen\n" +
                "steam\nclick PopupPanel.OnClick_Okay\nscreen\nquit\n", data, "--steam", "480", "--product", "silvers_500=500 Silvers");

            Assert.Contains("<ShowPurchaseOptions>true</ShowPurchaseOptions>", File.ReadAllText(Path.Combine(data, "config.xml")));
            Assert.Contains("[StatusBar] 0 Silvers", run.Screens[0]);
            Assert.Contains("Title: Steam Order", run.Screens[1]);
            Assert.Contains("[Steam overlay] BeginSteamPurchaseTxn/steamid=", run.Screens[1]);
            Assert.Contains("&appid=480&language=english&productId=silvers_500&devpayload=carol", run.Screens[1]);
            // A second purchase while Steam has the first is refused by the store.
            Assert.Contains("Fail Code: ExistingPurchasePending", run.Screens[2]);
            Assert.Contains("Title: Purchase Info\n  Text: Did not complete purchase (Cancel)", run.LastScreen);
            Assert.Contains("[StatusBar] 0 Silvers", run.LastScreen);
            Assert.DoesNotContain("[Steam overlay]", run.LastScreen);
            Assert.DoesNotContain("error:", run.Output);
        }
    }
}
