/*
 * Extension methods that give the label and the silver cost of a guild hall edit. GetDescription
 * builds the text from the direction, plus the map name for BuildRoom. GetCost needs the node's
 * dungeon to belong to a guild, and it prices each kind of edit from SilverCost and the guild's
 * room counts. Both throw EnumValueException for an edit value they do not handle.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Client
{
    public static class Extensions
    {
        public static string GetDescription(this GuildHallEdit edit, Direction dir, MapType map)
        {
            switch (edit)
            {
                default:
                    throw new NUtility.Shared.EnumValueException();

                case GuildHallEdit.TogglePath: return "Toggle Path " + dir.GetName();
                case GuildHallEdit.SwapRoom: return "Swap Room " + dir.GetName();
                case GuildHallEdit.DestroyRoom: return "Destroy Room " + dir.GetName();
                case GuildHallEdit.BuildRoom: return "Build " + map.GetName() + " " + dir.GetName();
            }
        }

        public static int GetCost(this GuildHallEdit edit, DungeonNode myNode, Direction selectedDir, MapType selectedMap)
        {
            var guild = myNode.Dungeon.Guild;

            // The check runs before the switch, so even the fixed-price edits throw outside a
            // guild hall.
            if (guild == null)
                throw new Exception("This node is not in a guild hall");

            switch (edit)
            {
                default:
                    throw new NUtility.Shared.EnumValueException();

                case GuildHallEdit.TogglePath:
                    return SilverCost.GUILDHALL_MOD_PATH;

                case GuildHallEdit.SwapRoom:
                    return SilverCost.GUILDHALL_MOD_SWAP_ROOM;

                case GuildHallEdit.DestroyRoom:
                    var destroyTarget = myNode.GetNeighbor(selectedDir);

                    // int.MaxValue marks a destroy that cannot happen: no neighbor, a disabled
                    // room, a room without an exit, or one that cannot be edited.
                    if (destroyTarget is null ||
                        destroyTarget.IsDisabled ||
                        !destroyTarget.HasExit ||
                        !destroyTarget.CanGuildHallEdit)
                        return int.MaxValue;

                    var mapCount = guild.Stats.GetGuildHallRoomCount(destroyTarget.Map);

                    // Uses the build cost at one fewer room of that map, which is the price of the
                    // last such room, and negates it.
                    var silversNeeded = -SilverCost.GetGuildHallBuildCost(destroyTarget.Map, mapCount - 1);

                    // Integer math keeps 80 percent and truncates toward zero: a build cost of 500
                    // gives -500 * 80 / 100 = -400, and 333 gives -266.
                    return (silversNeeded * 80 / 100);

                case GuildHallEdit.BuildRoom:
                    var selectedMapCount = guild.Stats.GetGuildHallRoomCount(selectedMap);

                    // The price depends on how many rooms of the selected map the guild already
                    // has.
                    return SilverCost.GetGuildHallBuildCost(selectedMap, selectedMapCount);

            }
        }
    }
}
