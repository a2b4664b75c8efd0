/*
 * Drives one host process through the quests panels. It lists the new account's starting quest,
 * inspects it with its story and reward, then switches the list to community quests. There, that
 * quest no longer appears and no popup is shown.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The quests job from the program's start: the new account's quest listed, inspected with
    /// its story, and hidden by a filter that excludes it.
    /// </summary>
    public class QuestsJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public QuestsJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void StartingQuestIsListedInspectedAndFilteredOut()
        {
            // There are three `screen` commands: on the quest list, after the story opens, and
            // after the community filter is toggled.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("quinn") +
                "click MainMenuPanel.DirePanelBase_MyQuests false\nscreen\nclick QuestListPanel.QuestButton.OnClick\n" +
                "click QuestInspectPanel.OnClick_Story\nwait 1\nscreen\nclick StoryPanel.Hide\nclick QuestInspectPanel.Hide\n" +
                "click QuestListPanel.OnClick_QuestToggleCommunity\nscreen\nquit\n");

            var screens = run.Screens;
            // The exact count keeps each index tied to its step; a missing print would shift which
            // panel each assertion reads.
            Assert.Equal(3, screens.Length);
            Assert.Contains("QuestNameText: The Conquest of Dire", screens[0]);
            Assert.Contains("QuestFilterRarityText: Any Rarity", screens[0]);
            // The newline and indent tie the quest name to the QuestInspectPanel block rather than
            // to the list behind it.
            Assert.Contains("[QuestInspectPanel]\n  QuestNameText: The Conquest of Dire", screens[1]);
            Assert.Contains("RewardContainer.ButtonPrefab(Clone).Title: Dagger", screens[1]);
            Assert.Contains("[StoryPanel]\n  StoryText: Outlaws camp outside", screens[1]);
            Assert.True(run.ServerGot("quinn InspectQuestRequest QuestId="), string.Join("\n", run.ServerLines));
            Assert.Contains("QuestFilterTypeText: Community Quests", screens[2]);
            // No QuestNameText at all means the filtered list is empty. The check on the next line
            // confirms the empty list did not come from an error popup.
            Assert.DoesNotContain("QuestNameText", screens[2]);
            Assert.DoesNotContain("Popup", screens[2]);
        }
    }
}
