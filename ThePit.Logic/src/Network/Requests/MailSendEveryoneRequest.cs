/*
 * Client request with a subject, a body and an expiry in days. The body uses the long-string
 * writer and reader while the subject uses the plain ones, and both sides must agree. Get refills
 * one shared static instance.
 */
using System.Text;
using NUtility;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class MailSendEveryoneRequest : ClientRequest
	{
		public string Subject;
		public string Body;

		public int ExpireInDays;

		#region Logic

		public override byte TypeIdentityByte { get { return 21; } }

		protected override int GetCacheBufferSize()
		{
			// 9 plus both character counts, with the int expiry taking 4 of the fixed 9; Subject
			// and Body must be non-null.
			return 9 + Subject.Length + Body.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Subject);
			data.WriteLongString(Body);
			data.Write(ExpireInDays);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Subject = data.GetString();
			Body = data.GetLongString();
			ExpireInDays = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly MailSendEveryoneRequest _cache = new MailSendEveryoneRequest();
		public static MailSendEveryoneRequest Get(string subject, string body, int expireInDays)
		{
			_cache.Cache = null;
			_cache.Subject = subject;
			_cache.Body = body;
			_cache.ExpireInDays = expireInDays;
			return _cache;
		}

		#endregion
	}
}
