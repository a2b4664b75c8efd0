/*
 * Tells the client where a squad is moving, as a dungeon node given by dungeon id and X/Y (or no
 * node), plus a move option. A null node is encoded as DungeonId int.MinValue, and then the node
 * coordinates are neither written nor read, so Serialize and Deserialize must apply the same
 * check. Execute resolves the node on the client and hands it to the squad's State.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateMoveTargetCommand : ServerCommand
    {
        public int SquadId;
        public SquadMoveOption Option;
        public int DungeonId;
        public byte NodeX;
        public byte NodeY;

        public override byte TypeIdentityByte => 44;

        protected override int GetCacheBufferSize()
        {
            // 11 bytes is the largest form: SquadId 4 + DungeonId 4 + Option 1 + NodeX 1 + NodeY
            // 1; with no node only 9 are written.
            return 11;
        }

        public void Set(PitSquad squad, DungeonNode node, SquadMoveOption option)
        {
            Cache = null;
            SquadId = squad.Id;
            Option = option;

            if (node != null)
            {
                DungeonId = node.Dungeon.Id;
                NodeX = node.X;
                NodeY = node.Y;
            }
            else
                DungeonId = int.MinValue;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(DungeonId);
            // Option is narrowed to one byte on the wire and cast back to SquadMoveOption on read.
            data.Write((byte)Option);

            if(DungeonId != int.MinValue)
            {
                data.Write(NodeX);
                data.Write(NodeY);
            }
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            DungeonId = data.GetInt();
            Option = (SquadMoveOption)data.GetByte();

            if (DungeonId != int.MinValue)
            {
                NodeX = data.GetByte();
                NodeY = data.GetByte();
            }
        }

        public override void Execute(IPitClient client)
        {
            PitSquad squad = client.Squads.Get(SquadId);

            if(squad == null)
            {
                squad = new PitSquad(false) { Id = SquadId };
                client.Squads.Add(squad);
            }

            var dungeon = client.Dungeons.Get(DungeonId);
            // A missing dungeon yields a null node through ?. rather than an exception.
            var node = dungeon?.GetNode(NodeX, NodeY);

            squad.State.SetMoveTarget(node, Option, false);
        }
    }
}
