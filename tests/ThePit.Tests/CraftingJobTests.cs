using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The crafting job from the program's start: a stack of Wood (a 25-silver recipe of ItemRecipe)
    /// crafted from the item list's recipe list.
    /// </summary>
    public class CraftingJobTests : IClassFixture<PitServerProcess>
    {
        // Items, Craft Item, category Crafting Resource, material Wood (the list's second, after PvP Skulls), its recipe.
        const string CraftWood =
            "click MainMenuPanel.DirePanelBase_MyItems false\nclick ItemListPanel.OnClick_CraftItem\n" +
            "click RecipeListPanel.OnClick_Category\nclick SelectTextListPanel.DireButton[0].OnClick\n" +
            "click SelectTextListPanel.DireButton[1].OnClick\nclick RecipeListPanel.RecipeButton[0].OnClick\nscreen\n";

        readonly PitServerProcess _server;

        public CraftingJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void AWoodStackIsCraftedAndShowsInTheItemList()
        {
            // The silvers come through the super-user path (the stand-in makes "boss" one).
            // The item list redraws every 30 frames, hence the wait.
            var run = JobRunner.Run(_server, JobRunner.NewAccount("boss", "secret12") + JobRunner.Login("boss", "secret12") +
                "click MainMenuPanel.DirePanelBase_MyPlayer false\nclick PlayerInspectPanel.OnClick_SuperUserActions\n" +
                "click PlayerSuperUserPanel.OnClick_SuperAddMoney\nclick NumberEntryPanel.OnClick_5\nclick NumberEntryPanel.OnClick_0\n" +
                "click NumberEntryPanel.OnClick_Submit\nclick PopupPanel.OnClick_Accept\n" +
                CraftWood + "click PopupPanel.OnClick_Accept\nwait 1\nscreen\nquit\n");

            Assert.Contains("Title: Craft Item\n  Text: Wood\n    Common Crafting Resource", run.Screens[0]);
            Assert.Contains("SilverCostText: Costs 25 Silvers", run.Screens[0]);
            Assert.True(run.ServerGot("boss CraftItemRequest RecipeId=4008020 Level=20"), string.Join("\n", run.ServerLines));
            Assert.Contains("ItemListContainer.ItemButtonPrefab(Clone).Title: Wood x1", run.LastScreen);
            Assert.Contains("CapText: 2 Items", run.LastScreen);
            Assert.Contains("SuperStatusText: 25 Silvers", run.LastScreen);
        }

        [Fact]
        public void CraftingWithoutTheSilversIsRefused()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccount("cora", "secret12") + JobRunner.Login("cora", "secret12") +
                CraftWood + "quit\n");

            Assert.Contains("Title: Craft Item\n  Text: That costs 25 Silvers!\n    (You don't have any)", run.LastScreen);
            Assert.False(run.ServerGot("CraftItemRequest"), string.Join("\n", run.ServerLines));
        }
    }
}
