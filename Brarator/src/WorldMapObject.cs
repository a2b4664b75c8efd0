/*
 * Base for clickable world map markers; a marker's dungeon comes from its parent dungeon object,
 * or is null when there is no parent.
 */
using Brarator.Unity;
using ThePit.Logic.Dungeons;

public abstract class WorldMapObject : SbBehaviour
{
	public abstract void OnClick();

	protected virtual PitDungeon Dungeon => Parent == null ? null : Parent.MyDungeon;

	public WorldMapDungeon Parent { get; internal set; }
}
