/*
 * Marker for the squads in a dungeon: several squads open a list panel titled with the dungeon
 * name, a single squad is inspected, and none or unset data does nothing.
 */
using Brarator.Unity;
using System.Collections.Generic;
using ThePit.Logic.Dungeons;

public class WorldMapSquad : WorldMapObject
{
	public WorldMapSquad()
	{
	}

	public List<PitSquad> Squads { get; set; }

	public override void OnClick()
	{
		if (Squads == null || Dungeon == null)
		{
			return;
		}

		switch (Squads.Count)
		{
			default:
				var sPanel = PanelManager.ShowPanel<SquadListPanel>();
				sPanel.Set("Squads at " + Dungeon.Name, false, Squads, null);
				break;
			case 1:
				UiManager.Inspect(Squads[0]);
				break;
			case 0:
				break;
		}
	}
}
