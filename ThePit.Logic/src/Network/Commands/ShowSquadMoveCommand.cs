/*
 * Tells the client which direction a squad last moved. Set fills the id and direction from a
 * squad, Serialize writes them, and Execute stores the direction on the client's copy of that
 * squad, creating and registering a placeholder squad if the id is unknown.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class ShowSquadMoveCommand : ServerCommand
    {
        public int SquadId;
        public Direction Dir;



        public override byte TypeIdentityByte => 47;

        protected override int GetCacheBufferSize()
        {
            // Five bytes: four for the int SquadId and one for Dir, which is written as a single
            // byte, so Direction values must fit 0 to 255.
            return 5;
        }

        public void Set(PitSquad squad, Direction dir)
        {
            // Cache is nulled before the fields change, matching the static Get helpers on the
            // other messages.
            Cache = null;
            SquadId = squad.Id;
            Dir = dir;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write((byte)Dir);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            Dir = (Direction)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            PitSquad squad = client.Squads.Get(SquadId);
            if(squad == null)
            {
                squad = new PitSquad(false){Id = SquadId};
                client.Squads.Add(squad);
            }

            squad.Client.LastMoveDirection = Dir;
        }
    }
}
