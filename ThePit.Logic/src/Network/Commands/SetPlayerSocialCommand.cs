/*
 * Client command that sets a player's friend and ignore lists, sent as arrays of player ids. Set
 * copies the ids out of PlayerSocial, and Execute turns them back into player lookups on the
 * client.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Client;
	using ThePit.Logic.Players;
	using NUtility.Shared.Network;
	using System.Linq;

	public class SetPlayerSocialCommand : ServerCommand
	{
		public int PlayerId;
		public int[] FriendIds;
		public int[] IgnoredIds;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetPlayerSocial; }
		}

		protected override int GetCacheBufferSize()
		{
			// Both arrays must be filled by Set or Deserialize before this runs. For example, 3
			// friends and 2 ignored players give 12 + 12 + 8 = 32 bytes.
			return 12 + this.FriendIds.Length * 4 + this.IgnoredIds.Length * 4;
		}

		public void Set(PlayerSocial value)
		{
			this.Cache = null;
			this.PlayerId = value.Player.Id;

			this.FriendIds = value.FriendKeys.ToArray();
			this.IgnoredIds = value.IgnoreKeys.ToArray();
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);

			data.Write(this.FriendIds);
			data.Write(this.IgnoredIds);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.PlayerId = data.GetInt();

			this.FriendIds = data.GetIntArray();
			this.IgnoredIds = data.GetIntArray();
		}

		public override void Execute(IPitClient client)
		{
			var player = client.Players.Get(this.PlayerId);
			if (player == null)
			{
				// An unknown player gets a placeholder named "?LOADING?" so the lists have an
				// owner.
				player = new PitPlayer(false) { Id = this.PlayerId, Name = "?LOADING?" };
				client.Players.Add(player);
			}

			var social = player.Social;
			// Select is deferred, so each id is looked up in client.Players when the sequence is
			// enumerated, not at this point.
			social.Friends = this.FriendIds.Select(client.Players.Get);
			social.Ignored = this.IgnoredIds.Select(client.Players.Get);
		}
	}
}
