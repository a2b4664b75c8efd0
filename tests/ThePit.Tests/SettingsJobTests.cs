using System.IO;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The settings and help job from the program's start: a gameplay setting goes to the server;
    /// a sound volume and a key binding (taking another binding's key) are read back by the next start.
    /// </summary>
    public class SettingsJobTests : IClassFixture<PitServerProcess>
    {
        const string Row = "ListContainer.ButtonPrefab(Clone).";

        readonly PitServerProcess _server;

        public SettingsJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void GameplayReachesTheServerAndSoundAndKeysSurviveARestart()
        {
            var data = JobRunner.NewDataDir();
            var first = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("sam") +
                "click MainMenuPanel.DirePanelBase_Settings false\nclick SettingsPanel.OnClick_Gameplay\n" +
                "click SettingsGameplayPanel.OnClick_ToggleChatTimestamps\nclick SettingsGameplayPanel.OnClick_GoBackToSettings\n" +
                "click SettingsPanel.OnClick_Sound\nclick SettingsSoundPanel.OnClick_SetMusicMAX\nclick SettingsSoundPanel.OnClick_GoBackToSettings\n" +
                "click SettingsPanel.OnClick_Keybind\nclick SettingsKeyBindPanelButton.OnClick_KeyInput\nkey G\nquit\n", data);
            Assert.True(first.ServerGot("sam SetSettingsRequest ProfanityFilter=True ChatTimestamps=True"), string.Join("\n", first.ServerLines));

            // The next start, not logged in: the news from MotdUrl; the gameplay toggle needs a login.
            var motd = Path.Combine(data, "motd.txt");
            File.WriteAllText(motd, "Arena opens at dawn");
            var run = JobRunner.Run(_server, "wait 1\nscreen\nclick MotdPanel.DirePanelBase_Settings false\n" +
                "click SettingsPanel.OnClick_Gameplay\nclick SettingsGameplayPanel.OnClick_ToggleChatTimestamps\nscreen\n" +
                "click PopupPanel.OnClick_Okay\nclick SettingsGameplayPanel.OnClick_GoBackToSettings\n" +
                "click SettingsPanel.OnClick_Sound\nscreen\nclick SettingsSoundPanel.OnClick_GoBackToSettings\n" +
                "click SettingsPanel.OnClick_Keybind\nscreen\nquit\n", data, "--motd", "file://" + motd);

            var screens = run.Screens;
            Assert.Contains("MotdText: Arena opens at dawn", screens[0]);
            Assert.Contains("Text: Please log in to the game first!", screens[1]);
            Assert.Empty(run.ServerLines);
            Assert.Contains("MusicVolumeMaxText: [on]", screens[2]);
            Assert.Contains("BindNameText: Help\n  " + Row + "KeyNameText: G [on]\n", screens[3]);
            Assert.Contains("BindNameText: My Guild\n  " + Row + "KeyNameText: None\n", screens[3]);
        }
    }
}
