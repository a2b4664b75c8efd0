/*
 * Drives one host process through the items panels. It equips the new account's starting item on
 * its Warrior, then tries to unbind that equipped item. The test checks the equip request reached
 * the server and that the unbind is refused on the client, with no request sent.
 */
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The items job from the program's start: the host against the server stand-in.
    /// </summary>
    public class ItemsJobTests : IClassFixture<PitServerProcess>
    {
        readonly PitServerProcess _server;

        public ItemsJobTests(PitServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public void StartingWeaponIsEquippedAndAnEquippedItemCannotBeUnbound()
        {
            // The script has two `screen` commands: the first comes right after the equip is
            // accepted, and the second after the unbind attempt.
            var run = JobRunner.Run(_server, JobRunner.NewAccountAndLogin("ivy") +
                "click MainMenuPanel.DirePanelBase_MyItems false\n" +
                "click ItemListPanel.ItemListContainer.ItemButtonPrefab(Clone).OnClick_Inspect\n" +
                "click ItemActionsPanel.OnClick_UseItem\n" +
                "click FighterButton[Warrior].OnClick\n" +
                "click PopupPanel.OnClick_Accept\n" +
                "screen\n" +
                "click FighterInspectPanel.Weapon1.OnClick\n" +
                "click ItemInspectPanel.OnClick_ShowActions\n" +
                "click ItemActionsPanel.OnClick_Unbind\n" +
                "screen\nquit\n");

            // Screens[0] is the print from the first `screen` command, taken while
            // FighterInspectPanel shows the equipped weapon.
            var equipped = run.Screens[0];
            Assert.True(run.ServerGot("ivy ItemEquipSwapRequest ItemId="), string.Join("\n", run.ServerLines));
            Assert.Contains("[FighterInspectPanel]", equipped);
            Assert.Contains("Weapon1.Title: Shortsword", equipped);
            Assert.Contains("Weapon1.EquippedByText: Equipped by Warrior", equipped);
            Assert.Contains("Title: Unbind Item Failed", run.LastScreen);
            Assert.Contains("Text: Unequip the item first!", run.LastScreen);
            // Only lines from this run are checked, so the refusal must happen before any unbind
            // request leaves the host.
            Assert.False(run.ServerGot("ItemUnbindRequest"));
        }
    }
}
