/*
 * Client request for mail to one player: subject, long-string body, silvers and an optional item
 * id, serialized in that order. Get fills one shared static instance.
 */
using System.Text;
using NUtility;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class MailSendRequest : ClientRequest
	{
		public int ReceiverId;
		public string Subject;
		public string Body;
		public int Silvers;
		public int ItemId;

		#region Logic

		public override byte TypeIdentityByte { get { return 17; } }

		protected override int GetCacheBufferSize()
		{
			// 17 plus both character counts; the three ints take 12 of the 17.
			return 17 + Subject.Length + Body.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ReceiverId);
			data.Write(Subject);
			data.WriteLongString(Body);
			data.Write(Silvers);
			data.Write(ItemId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ReceiverId = data.GetInt();
			Subject = data.GetString();
			Body = data.GetLongString();
			Silvers = data.GetInt();
			ItemId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly MailSendRequest _cache = new MailSendRequest();
		public static MailSendRequest Get(PitPlayer receiver, string subject, string body, int silvers, PitItem item)
		{
			_cache.Cache = null;
			_cache.ReceiverId = receiver.Id;
			_cache.Subject = subject;
			_cache.Body = body;
			_cache.Silvers = silvers;
			// Casting to object makes this a plain reference null test that skips any == overload
			// on PitItem. With no item, ItemId is int.MinValue.
			_cache.ItemId = (object)item == null ? int.MinValue : item.Id;
			return _cache;
		}

		#endregion
	}
}
