/*
 * Server command, type byte 24, that sends a player's keychain strings to the client. Set
 * snapshots the keychain into an array. On the wire come the player id, a one-byte count and each
 * string. Execute replaces the client player's keychain values, creating a placeholder player when
 * needed.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerKeychainCommand : ServerCommand
    {
        public int PlayerId;
        public string[] Values;
        public override byte TypeIdentityByte { get { return 24; } }
        
        protected override int GetCacheBufferSize() 
        {
            // 4 bytes for PlayerId and 1 for the count, then one extra byte per string plus its
            // length. Keys ab and cde give 5 + 2 + 5 = 12.
            return 5 + this.Values.Length + this.Values.Sum((string value) =>
            {
                return value.Length;
            });
        }
        public void Set(PlayerKeychain value)
        {
            this.Cache = null;
            this.PlayerId = value.Player.Id;
            // ToArray copies the values, so later changes to the keychain's collection do not
            // alter this command.
            this.Values = value.Values.ToArray<string>();
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            // The count byte limits a keychain to 255 strings for a faithful round trip.
            data.Write((byte)this.Values.Length);
            string[] values = this.Values;
            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];
                data.Write(value);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.Values = new string[data.GetByte()];
            for (int i = 0; i < this.Values.Length; i++)
            {
                this.Values[i] = data.GetString();
            }
        }
        public override void Execute(IPitClient client)
        {
            PitPlayer pitPlayer = client.Players.Get(this.PlayerId);
            if (pitPlayer == null)
            {
                // An unknown player id gets a ?LOADING? placeholder, so the keychain still has an
                // owner to land on.
                pitPlayer = new PitPlayer(false) { Id = this.PlayerId, Name = "?LOADING?" };
                client.Players.Add(pitPlayer);
            }
            pitPlayer.Keychain.Values = this.Values;
        }
    }
}
