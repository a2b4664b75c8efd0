using System.Linq;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>The stand-in with rhea as a second super user, for the relic test's silvers.</summary>
    public sealed class CraftingServer : PitServerProcess
    {
        public CraftingServer() : base("--super", "rhea")
        {
        }
    }

    /// <summary>
    /// The crafting job from the program's start: a stack of Wood (a 25-silver recipe of ItemRecipe)
    /// crafted from the item list's recipe list, and a relic's enhance of a fighter and of an item.
    /// </summary>
    public class CraftingJobTests : IClassFixture<CraftingServer>
    {
        // Items, Craft Item, category Crafting Resource, material Wood (the list's second, after PvP Skulls), its recipe.
        const string CraftWood =
            "click MainMenuPanel.DirePanelBase_MyItems false\nclick ItemListPanel.OnClick_CraftItem\n" +
            "click RecipeListPanel.OnClick_Category\nclick SelectTextListPanel.DireButton[0].OnClick\n" +
            "click SelectTextListPanel.DireButton[1].OnClick\nclick RecipeListPanel.RecipeButton[0].OnClick\nscreen\n";

        readonly CraftingServer _server;

        public CraftingJobTests(CraftingServer server)
        {
            _server = server;
        }

        [Fact]
        public void AWoodStackIsCraftedAndShowsInTheItemList()
        {
            // The silvers come through the super-user path (the stand-in makes "boss" one).
            // The item list redraws every 30 frames, hence the wait.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("boss") +
                JobRunner.AddMoney(50) +
                CraftWood + "click PopupPanel.OnClick_Accept\nwait 1\nscreen\nquit\n");

            Assert.Contains("Title: Craft Item\n  Text: Wood\n    Common Crafting Resource", run.Screens[0]);
            Assert.Contains("SilverCostText: Costs 25 Silvers", run.Screens[0]);
            Assert.True(run.ServerGot("boss CraftItemRequest RecipeId=4008020 Level=20"), string.Join("\n", run.ServerLines));
            Assert.Contains("ItemListContainer.ItemButtonPrefab(Clone).Title: Wood x1", run.LastScreen);
            Assert.Contains("CapText: 2 Items", run.LastScreen);
            Assert.Contains("SuperStatusText: 25 Silvers", run.LastScreen);
        }

        [Fact]
        public void TheOldMinesRelicEnhancesTheWarriorAndTheArchersBow()
        {
            // rhea gives herself the two enhances' 10 silvers and walks a squad to the relic (a room east and one
            // north); the Warrior and then the Archer's Shortbow are enhanced from RelicActionsPanel.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("rhea") +
                JobRunner.AddMoney(10) +
                JobRunner.Squad("Old Mine") + "click DungeonHudPanel.OnClick_East\nwait 3\nclick DungeonHudPanel.OnClick_North\nwait 3\n" +
                "click DungeonTreasureListButton.OnClick\nclick RelicActionsPanel.OnClick_EnhanceFighter\nclick FighterButton[Warrior].OnClick\n" +
                "screen\nclick PopupPanel.OnClick_Accept\nclick RelicActionsPanel.OnClick_EnhanceItem\nclick ItemButton[Shortbow].OnClick\n" +
                "click PopupPanel.OnClick_Accept\nwait 1\nclick DungeonSquadListButton.OnClick\nclick SquadActionsPanel.OnClick_InspectFighters\n" +
                "click FighterButton[Warrior].OnClick\nscreen\nclick FighterButton[Archer].OnClick\nclick FighterInspectPanel.Weapon1.OnClick\n" +
                "screen\nquit\n");

            Assert.Contains("Title: Enhance Fighter\n  Text: Warrior", run.Screens[0]);
            Assert.Contains("Apply Relic Bonus of +0.1 Attack?\n  CancelButtonText: Cancel\n  SilverCostText: Costs 5 Silvers", run.Screens[0]);
            foreach (var request in new[] { "rhea FighterEnhanceRequest FighterId=", "rhea ItemEnhanceRequest ItemId=" })
                Assert.True(run.ServerLines.Any(l => l.StartsWith(request) && l.EndsWith(" RelicRarity=R1 RelicStat=Attack")), string.Join("\n", run.ServerLines));
            Assert.Contains("FighterName: Warrior\n  ClassText: Initiate Level 1 Human Warrior\n  EnhancedText: Enhanced with +0.1 Attack", run.Screens[1]);
            Assert.Contains("EnhancedText: Enhanced with +0.1 Attack (2x)\n  ScrapValue: 4 Silvers Scrap Value\n  ItemName: Shortbow", run.LastScreen);
            Assert.Contains("[StatusBar] 0 Silvers", run.LastScreen);
        }

        [Fact]
        public void CraftingWithoutTheSilversIsRefused()
        {
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("cora") +
                CraftWood + "quit\n");

            Assert.Contains("Title: Craft Item\n  Text: That costs 25 Silvers!\n    (You don't have any)", run.LastScreen);
            Assert.False(run.ServerGot("CraftItemRequest"), string.Join("\n", run.ServerLines));
        }
    }
}
