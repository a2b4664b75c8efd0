/*
 * Handles clicks on a world map marker for the guild halls in a dungeon. Several guilds open a
 * list panel titled with the dungeon name, exactly one guild is inspected directly, and none does
 * nothing. Clicks are ignored while the guilds or the dungeon are unset.
 */
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Guilds;

public class WorldMapGuild : WorldMapObject
{
	public WorldMapGuild()
	{
	}

	public IEnumerable<PitGuild> Guilds { get; set; }

	public override void OnClick()
	{
		if (Guilds == null || Dungeon == null)
		{
			return;
		}

		// Copied to an array once, so the count and the first element come from the same snapshot.
		var guilds = Guilds.ToArray();

		switch (guilds.Length)
		{
			default:
			{
				var gPanel = PanelManager.ShowPanel<GuildListPanel>();
				gPanel.SetOverride("Guild Halls in " + Dungeon.Name, guilds);
				break;
			}

			case 1:
			{
				UiManager.Inspect(guilds.First());
				break;
			}

			case 0:
			{
				break;
			}
		}
	}
}
