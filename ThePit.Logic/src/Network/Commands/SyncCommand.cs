/*
 * Sends the client the server's network version, server id and current UTC time. Get fills one
 * shared instance with version 59, the current PitConstants.ServerId and DateTime.UtcNow. The time
 * travels as its 64-bit Ticks and is rebuilt with DateTimeKind.Utc. Execute disconnects when the
 * server's version is above the client's own 59; otherwise it adopts the server id and shows a
 * popup when the local clock is two minutes or more away from the server's.
 */
using System;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SyncCommand : ServerCommand
    {
        public short ServerNetworkVersion;
        public int ServerId;
        public DateTime ServerTimeUtc;

        public override byte TypeIdentityByte
        {
            get { return 1; }
        }


        protected override int GetCacheBufferSize()
        {
            return
                2 +
                4 +
                8;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.ServerNetworkVersion);
            data.Write(this.ServerId);
            // Only Ticks are sent and Deserialize marks the result Utc, so ServerTimeUtc must
            // already be UTC on the sending side.
            data.Write(this.ServerTimeUtc.Ticks);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.ServerNetworkVersion = data.GetShort();
            this.ServerId = data.GetInt();
            this.ServerTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
        }


        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            // A server version of 60 disconnects, while 59 or lower passes, so only newer servers
            // are refused.
            if (59 < this.ServerNetworkVersion)
            {
                client.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.VersionMismatch);
                return;
            }

            // Replaces the static PitConstants.ServerId for the whole process.
            PitConstants.ServerId = this.ServerId;

            var now = DateTime.UtcNow;
            // Positive when the server is ahead; for example, server 10:05 against local 10:02
            // gives 3 minutes and shows the popup, while 1.5 minutes either way does not.
            var deltaMinutes = (this.ServerTimeUtc - now).TotalMinutes;
            if (Math.Abs(deltaMinutes) >= 2)
            {
                var errorBody =
                    "Your system clock is out of sync with the server!\n" +
                    "Expected Time: " + this.ServerTimeUtc.ToLocalTime().ToString("G") + "\n" +
                    "Your Time: " + now.ToLocalTime().ToString("G") + "\n" +
                    "Update your system clock to the correct time...\n" +
                    "...or let us know our server might be wrong!";
                client.ShowPopup("Server Time Sync Error", errorBody);
            }
        }

        private static readonly SyncCommand _cache = new SyncCommand();
        public static SyncCommand Get()
        {
            _cache.Cache = null;
            _cache.ServerNetworkVersion = 59;
            _cache.ServerId = PitConstants.ServerId;
            _cache.ServerTimeUtc = DateTime.UtcNow;
            return _cache;
        }
    }
}
