/*
 * Sends a player's checkpoint nodes to the client as three parallel arrays: dungeon id, X and Y.
 * Set flattens PlayerMap.Checkpoints into the arrays. Serialize writes a short count and then one
 * id, X, Y triple per entry, and Deserialize rebuilds the arrays from that count. Execute turns
 * the triples back into node references on the player's map, first registering a placeholder
 * player when the id is unknown.
 */
namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerMapCommand : ServerCommand
    {
        public int PlayerId;
        public short CheckpointCount;
        /// <summary>
        /// Index i of each array describes the same checkpoint; all three hold CheckpointCount
        /// entries.
        /// </summary>
        public int[] CheckpointDungeonIds;
        public byte[] CheckpointXs;
        public byte[] CheckpointYs;

        public override byte TypeIdentityByte
        {
            get { return 25; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 bytes for PlayerId, 2 for the count and 6 per checkpoint; three checkpoints give 4
            // + 2 + 18 = 24.
            return 4 +
                2 +
                CheckpointCount * (4 + 1 + 1);
        }

        public void Set(Players.PlayerMap value)
        {
            this.Cache = null;

            this.PlayerId = value.Player.Id;

            // The count is cut to a short to fit the 2-byte field on the wire; Checkpoints must
            // yield no more than that many nodes, or the loop below runs past the arrays.
            this.CheckpointCount = (short)value.CheckpointCount;
            this.CheckpointDungeonIds = new int[this.CheckpointCount];
            this.CheckpointXs = new byte[this.CheckpointCount];
            this.CheckpointYs = new byte[this.CheckpointCount];

            var i = 0;
            foreach (var node in value.Checkpoints)
            {
                this.CheckpointDungeonIds[i] = node.Dungeon.Id;
                this.CheckpointXs[i] = node.X;
                this.CheckpointYs[i] = node.Y;
                ++ i;
            }
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            data.Write(this.CheckpointCount);
            for (var i = 0; i < this.CheckpointCount; ++i)
            {
                data.Write(this.CheckpointDungeonIds[i]);
                data.Write(this.CheckpointXs[i]);
                data.Write(this.CheckpointYs[i]);
            }
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.CheckpointCount = data.GetShort();
            // The arrays are sized from the count just read, so the loop reads exactly that many
            // triples.
            this.CheckpointDungeonIds = new int[this.CheckpointCount];
            this.CheckpointXs = new byte[this.CheckpointCount];
            this.CheckpointYs = new byte[this.CheckpointCount];
            for (var i = 0; i < this.CheckpointCount; ++i)
            {
                this.CheckpointDungeonIds[i] = data.GetInt();
                this.CheckpointXs[i] = data.GetByte();
                this.CheckpointYs[i] = data.GetByte();
            }
        }

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var player = client.Players.Get(this.PlayerId);
            if (player == null)
            {
                player = new Players.PitPlayer(false)
                {
                    Id = this.PlayerId,
                    Name = "?LOADING?",
                };
                client.Players.Add(player);
            }

            var map = player.Map;

            // A new array replaces map.Checkpoints whole; each entry is found by its dungeon id
            // and then by its X, Y within that dungeon.
            var checkpoints = new Dungeons.DungeonNode[this.CheckpointCount];
            for (var i = 0; i < this.CheckpointCount; ++i)
            {
                var dungeon = client.Dungeons.Get(this.CheckpointDungeonIds[i]);
                checkpoints[i] = dungeon.GetNode(this.CheckpointXs[i], this.CheckpointYs[i]);
            }
            map.Checkpoints = checkpoints;
        }
    }
}
