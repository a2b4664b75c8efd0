/*
 * Client request setting a squad's combat priority, sent as the squad id plus one priority byte.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadSetCombatPriorityRequest : ClientRequest
    {
        static readonly SquadSetCombatPriorityRequest _cache = new SquadSetCombatPriorityRequest();

        public int SquadId;
        /// <summary>
        /// The priority is a single byte, so it can take values from 0 to 255.
        /// </summary>
        public byte CombatPriority;

        public override byte TypeIdentityByte => 219;

        protected override int GetCacheBufferSize()
        {
            // SquadId's 4 bytes plus the 1-byte priority.
            return 5;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(CombatPriority);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            CombatPriority = data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static SquadSetCombatPriorityRequest Get(PitSquad squad, byte combatPriority)
        {
            _cache.Cache = null;
            _cache.SquadId = squad.Id;
            _cache.CombatPriority = combatPriority;
            // Returns the static instance after replacing both fields; hold on to it only until
            // the next Get.
            return _cache;
        }
    }
}
