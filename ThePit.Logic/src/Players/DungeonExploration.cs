/*
 * Records which dungeon tiles have been explored, one bit per tile, with each (x, y) packed
 * row-major as x + MAP_SIZE * y. For example, (2, 1) is bit 2 + MAP_SIZE. The bit count is
 * PitDungeon.MAX_NODES.
 */
using ThePit.Logic.Dungeons;
using NUtility.Shared;

namespace ThePit.Logic.Players {
  public class DungeonExploration : BitStorage {
    public int DungeonId { get; set; }
    public DungeonExploration() : base(PitDungeon.MAX_NODES) { }

    /// <summary>
    /// "new" hides the base Set, so a call made through a BitStorage reference reaches the base
    /// Set, which takes a flat index and not a coordinate pair.
    /// </summary>
    public new bool Set(int x, int y, bool value) {
      return base.Set(x + PitDungeon.MAP_SIZE * y, value);
    }

    public bool IsExplored(Logic.Dungeons.DungeonNode node) {
      return Get(node.X + PitDungeon.MAP_SIZE * node.Y);
    }

    public bool IsExplored(int x, int y) {
      return Get(x + PitDungeon.MAP_SIZE * y);
    }
  }
}
