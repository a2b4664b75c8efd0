/*
 * Marker for a quest; clicking it inspects that quest.
 */
using ThePit.Logic.Quests;

public class WorldMapQuest : WorldMapObject
{
	public WorldMapQuest()
	{
	}

	public PitQuest Quest { get; set; }

	public override void OnClick()
	{
		UiManager.Inspect(Quest);
	}
}
