/*
 * Shows a guild invite on the client. Execute looks the guild up by id, builds accept and reject
 * requests for it and shows an accept/decline prompt naming the guild. Get keeps one command per
 * guild id instead of one shared instance.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Network.Commands
{
	public class ShowGuildInviteCommand : ServerCommand
	{
		/// <summary>
		/// Holds one command per guild id for the life of the process. Entries are never removed,
		/// and since the only field is GuildId, a stored command never changes.
		/// </summary>
		private static readonly Dictionary<int, ShowGuildInviteCommand> _cache;

		public int GuildId;

		public override byte TypeIdentityByte
		{
			get
			{
				return 101;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		static ShowGuildInviteCommand()
		{
			ShowGuildInviteCommand._cache = new Dictionary<int, ShowGuildInviteCommand>();
		}

		public ShowGuildInviteCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.GuildId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitGuild guild = client.Guilds.Get(this.GuildId);
			GuildInviteAcceptRequest acceptRequest = new GuildInviteAcceptRequest()
			{
				GuildId = this.GuildId
			};
			GuildInviteRejectRequest declineRequest = new GuildInviteRejectRequest()
			{
				GuildId = this.GuildId
			};
			string message = string.Concat(guild.Name, " sent you a guild invite!");
			client.ShowAcceptDecline(0, "Guild Invite", message, acceptRequest, declineRequest);
		}

		public static ShowGuildInviteCommand Get(PitGuild guild)
		{
			ShowGuildInviteCommand cmd;
			if (ShowGuildInviteCommand._cache.TryGetValue(guild.Id, out cmd))
			{
				return cmd;
			}
			cmd = new ShowGuildInviteCommand()
			{
				GuildId = guild.Id
			};
			ShowGuildInviteCommand._cache[guild.Id] = cmd;
			return cmd;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.GuildId);
		}
	}
}
