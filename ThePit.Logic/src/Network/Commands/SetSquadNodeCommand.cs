/*
 * Places a squad on a dungeon node on the client. Set takes the squad's current node and records
 * its dungeon id, X and Y. The wire form is squad id, dungeon id, X and Y, 10 bytes in all.
 * Execute finds or creates both the squad and the dungeon, then points the squad at that dungeon
 * and at the node with those coordinates.
 */
namespace ThePit.Logic.Network.Commands
{
    public class SetSquadNodeCommand : ServerCommand
    {
        public int SquadId;
        public int DungeonId;
        public byte X;
        public byte Y;

        public override byte TypeIdentityByte
        {
            get { return 43; }
        }


        protected override int GetCacheBufferSize()
        {
            return 4 + 4 + 1 + 1;
        }

        public void Set(Dungeons.PitSquad squad)
        {
            this.Cache = null;
            this.SquadId = squad.Id;
            // squad.Node must be set before calling Set; its Dungeon supplies DungeonId.
            var node = squad.Node;
            this.DungeonId = node.Dungeon.Id;
            this.X = node.X;
            this.Y = node.Y;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.SquadId);
            data.Write(this.DungeonId);
            data.Write(this.X);
            data.Write(this.Y);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
            this.DungeonId = data.GetInt();
            this.X = data.GetByte();
            this.Y = data.GetByte();
        }

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var squad = client.Squads.Get(this.SquadId);
            if (squad == null)
            {
                squad = new Dungeons.PitSquad(false)
                {
                    Id = this.SquadId,
                };
                client.Squads.Add(squad);
            }

            var dungeon = client.Dungeons.Get(this.DungeonId);
            if (dungeon == null)
            {
                // An unknown dungeon gets a placeholder named "?LOADING?" with only its Id set.
                dungeon = new Dungeons.PitDungeon(false)
                {
                    Id = this.DungeonId,
                    Name = "?LOADING?",
                };
                client.Dungeons.Add(dungeon);
            }

            var node = dungeon.GetNode(this.X, this.Y);

            // MyDungeon and Node are set together, so both refer to the same dungeon.
            squad.MyDungeon = dungeon;
            squad.Node = node;
        }
    }
}
