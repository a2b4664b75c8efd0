/*
 * Tells the client which player is the logged-in one: Execute sets client.MyPlayer from the player
 * list and raises LoginSuccessEventArgs. Get reuses one static instance for every call.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class LoginSuccessCommand : ServerCommand
    {
        private static readonly LoginSuccessCommand _cache = new LoginSuccessCommand();
        public int MyPlayerId;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandLoginSuccess; }
        }

        protected override int GetCacheBufferSize()
        {
            // The payload is only the player id, which takes 4 bytes.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(MyPlayerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            MyPlayerId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // No placeholder is created here, so the player with this id must already be in
            // client.Players for MyPlayer to refer to it.
            client.MyPlayer = client.Players.Get(MyPlayerId);

            var e = new LoginSuccessEventArgs(client.MyPlayer);
            client.FireEvent(e);
        }

        public static LoginSuccessCommand Get(int playerId)
        {
            // Every call returns the same object, so a reference from an earlier Get now carries
            // the new id as well.
            _cache.Cache = null;
            _cache.MyPlayerId = playerId;
            return _cache;
        }
    }
}
