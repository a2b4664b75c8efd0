/*
 * Carries a guild name to the server. Serialize writes Name as a string, Deserialize reads it
 * back, and Execute dispatches to the server.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildCreateRequest : ClientRequest
    {
        public string Name;

        public override byte TypeIdentityByte => 0x72;

        /// <summary>
        /// One byte plus one per character of Name, so "Wolves" gives 7. A null Name throws here.
        /// </summary>
        protected override int GetCacheBufferSize() { return 1 + Name.Length; }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Name);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Name = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
