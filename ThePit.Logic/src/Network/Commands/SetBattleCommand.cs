/*
 * Sends a battle's id, name, tutorial flag, dungeon id and map to the client. Set fills the fields
 * from a PitBattle and clears Cache. Execute detaches every client fighter from its old instance,
 * resolves the dungeon (or creates a placeholder for an unknown id), and installs a new PitBattle
 * as MyBattle.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
    public class SetBattleCommand : ServerCommand
    {
        public int BattleId;
        public string Name;
        public bool IsTutorial;
        public int DungeonId;
        public BattleMap Map;

        public override byte TypeIdentityByte { get { return 85; } }

        protected override int GetCacheBufferSize()
        {
            // 422 fixed bytes plus one per character of Name.
            return 422 + Name.Length;
        }

        public void Set(PitBattle battle)
        {
            Cache = null;
            BattleId = battle.Id;
            Name = battle.Name;
            IsTutorial = battle.IsTutorial;
            // int.MinValue stands for "no dungeon", and Execute checks for it.
            DungeonId = (battle.Dungeon == null) ? int.MinValue : battle.Dungeon.Id;
            Map = battle.Map;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(BattleId);
            data.Write(Name);
            data.Write(IsTutorial);
            data.Write(DungeonId);
            // The map goes last, and Deserialize likewise builds BattleMap from the buffer after
            // the other fields.
            Map.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            BattleId = data.GetInt();
            Name = data.GetString();
            IsTutorial = data.GetBool();
            DungeonId = data.GetInt();
            Map = new BattleMap(data);
        }

        public override void Execute(IPitClient client)
        {
            // Each client fighter's Instance is cleared before the new battle replaces MyBattle.
            foreach (var fighter in client.Fighters.Values)
            {
                fighter.Instance = null;
            }

            var dungeon = client.Dungeons.Get(DungeonId);
            // An unknown non-sentinel id gets a placeholder dungeon named "?LOADING?", added to
            // the client's dungeons, so the battle still references a dungeon object.
            if (dungeon == null && DungeonId != int.MinValue)
            {
                dungeon = new PitDungeon(false);
                dungeon.Id = DungeonId;
                dungeon.Name = "?LOADING?";
                client.Dungeons.Add(dungeon);
            }
            client.MyBattle = new PitBattle(BattleId, Name, Map, dungeon, IsTutorial, false);
        }
    }
}
