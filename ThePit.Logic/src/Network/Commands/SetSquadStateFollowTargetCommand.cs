/*
 * Tells the client which squad, if any, a squad is following. Set encodes a missing target as
 * int.MinValue. Execute looks both squads up on the client, creating bare placeholders for unknown
 * ids, and passes the target to the squad's State.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateFollowTargetCommand : ServerCommand
    {
        public int SquadId;
        public int TargetId;

        public override byte TypeIdentityByte => 42;

        protected override int GetCacheBufferSize()
        {
            // Two ints of 4 bytes each.
            return 8;
        }

        public void Set(PitSquad squad, PitSquad target)
        {
            Cache = null;
            SquadId = squad.Id;
            // int.MinValue stands for no target, so no real squad id may equal it.
            TargetId = target == null ? int.MinValue : target.Id;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(TargetId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            TargetId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            PitSquad squad = client.Squads.Get(SquadId);

            if (squad == null)
            {
                squad = new PitSquad(false) { Id = SquadId };
                client.Squads.Add(squad);
            }

            PitSquad target = client.Squads.Get(TargetId);

            // The sentinel check keeps a cleared target from becoming a placeholder squad with id
            // int.MinValue.
            if (target == null && TargetId != int.MinValue)
            {
                target = new PitSquad(false) { Id = TargetId };
                client.Squads.Add(target);
            }

            squad.State.SetFollowTarget(target, false);
        }
    }
}
