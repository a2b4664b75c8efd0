/*
 * Client request naming a gate key to delete, sent as a single string.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class DeleteGateKeyRequest : ClientRequest
    {
        static readonly DeleteGateKeyRequest _cache = new DeleteGateKeyRequest();

        public string KeyName;

        public override byte TypeIdentityByte => 45;

        protected override int GetCacheBufferSize()
        {
            // Reads KeyName.Length, so KeyName must be set through Get before the size is
            // requested; a null name throws here.
            return 1 + KeyName.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(KeyName);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            KeyName = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static DeleteGateKeyRequest Get(string keyName)
        {
            _cache.Cache = null;
            // Overwrites the shared instance's key name, so any earlier result of Get, being the
            // same object, changes with it.
            _cache.KeyName = keyName;
            return _cache;
        }
    }
}
