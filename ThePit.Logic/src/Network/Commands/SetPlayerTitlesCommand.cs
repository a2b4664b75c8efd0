using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	/// <summary>
	/// Replaces a player's titles, creating a placeholder player if none is known.
	/// </summary>
	public class SetPlayerTitlesCommand : ServerCommand
	{
		public int PlayerId;

		public string[] Values;

		public override byte TypeIdentityByte
		{
			get
			{
				return 23;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// The id and the count byte, then one length byte and the characters per title.
			return 5 + this.Values.Length + this.Values.Sum((string value) => value.Length);
		}

		public SetPlayerTitlesCommand()
		{
		}

		public void Set(PlayerTitles value)
		{
			this.Cache = null;
			this.PlayerId = value.Player.Id;
			this.Values = value.Values.ToArray();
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
			PitPlayer player = client.Players.Get(this.PlayerId);
			if (player == null)
			{
				player = new PitPlayer(false)
				{
					Id = this.PlayerId,
					Name = "?LOADING?"
				};
				client.Players.Add(player);
			}
			player.Titles.Values = this.Values;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);
			// The count is one byte, so more than 255 titles would wrap.
			data.Write((byte)this.Values.Length);
			for (int i = 0; i < this.Values.Length; i++)
			{
				data.Write(this.Values[i]);
			}
		}
	}
}
