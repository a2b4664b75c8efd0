/*
 * Client request naming the squad the player selects, sent as a 4-byte squad id. On the server,
 * Execute hands the request and the session to the server's Execute overload for this type. Get
 * reuses one static instance, so each call overwrites the previous squad id.
 */
namespace ThePit.Logic.Network.Requests
{
    public class SquadSelectRequest : ClientRequest
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return 110; }
        }


        protected override int GetCacheBufferSize()
        {
            return
                4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.SquadId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
        }


        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly SquadSelectRequest _cache = new SquadSelectRequest();
        /// <summary>
        /// Clears Cache before the id changes; every caller gets the same object, so it must be
        /// sent before the next Get.
        /// </summary>
        public static SquadSelectRequest Get(Dungeons.PitSquad squad)
        {
            _cache.Cache = null;
            _cache.SquadId = squad.Id;
            return _cache;
        }
    }
}
