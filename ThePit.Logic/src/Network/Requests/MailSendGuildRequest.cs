/*
 * Client request for guild-wide mail: guild id, subject, long-string body, minimum rank byte and
 * expiry in days. Deserialize must read in the exact order Serialize writes. Get copies the
 * guild's id into one shared static instance and overwrites every field.
 */
using System.Text;
using NUtility;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class MailSendGuildRequest : ClientRequest
	{
		public int GuildId;
		public string Subject;
		public string Body;
		public GuildRankType MinRank;

		public int ExpireInDays;

		#region Logic

		public override byte TypeIdentityByte { get { return 15; } }

		protected override int GetCacheBufferSize()
		{
			// 14 plus both character counts; the two ints and the rank byte take 9 of the fixed
			// 14. Subject and Body must be non-null.
			return 14 + Subject.Length + Body.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(GuildId);
			data.Write(Subject);
			data.WriteLongString(Body);
			data.Write((byte)MinRank);
			data.Write(ExpireInDays);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			GuildId = data.GetInt();
			Subject = data.GetString();
			Body = data.GetLongString();
			MinRank = (GuildRankType)data.GetByte();
			ExpireInDays = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly MailSendGuildRequest _cache = new MailSendGuildRequest();
		public static MailSendGuildRequest Get(PitGuild guild, string subject, string body, GuildRankType minRank, int expireInDays)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			_cache.Subject = subject;
			_cache.Body = body;
			_cache.MinRank = minRank;
			_cache.ExpireInDays = expireInDays;
			return _cache;
		}

		#endregion
	}
}
