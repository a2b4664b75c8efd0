/*
 * Marker for the treasure maps in a dungeon. Clicking it lists several maps as items in a panel
 * titled with the dungeon name, or inspects a single map directly. It does nothing when there are
 * no maps, or while the maps or the dungeon are unset.
 */
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Items;

public class WorldMapTreasure : WorldMapObject
{
	public WorldMapTreasure()
	{
	}

	public IEnumerable<ConsumableItem> TreasureMaps { get; set; }

	public override void OnClick()
	{
		if (TreasureMaps == null || Dungeon == null)
		{
			return;
		}

		var maps = TreasureMaps.ToArray();

		switch (maps.Length)
		{
			default:
				var iPanel = PanelManager.ShowPanel<ItemListPanel>();
				// The maps are passed as plain items so the general item list panel can show them.
				iPanel.Set("Treasure Hunts in " + Dungeon.Name, maps.Cast<PitItem>(), null, false, false, false,
					false, false, false, null);
				break;

			case 1:
				UiManager.Inspect(maps.FirstOrDefault());
				break;

			case 0:
				break;
		}
	}
}
