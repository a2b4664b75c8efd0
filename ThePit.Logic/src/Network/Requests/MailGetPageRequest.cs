/*
 * Client request for one mail page number, sent as a single byte.
 */
using System.Collections.Generic;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class MailGetPageRequest : ClientRequest
	{
		public byte Page;

		#region Logic

		public override byte TypeIdentityByte { get { return 210; } }

		protected override int GetCacheBufferSize()
		{
			return 1;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Page);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Page = data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		/// <summary>
		/// Holds one instance per page value, created on first use and kept. A stored instance's
		/// Page never changes, so Get doesn't reset Cache. There can be at most 256 entries, one
		/// per byte value.
		/// </summary>
		static readonly Dictionary<byte, MailGetPageRequest> _cache = new Dictionary<byte, MailGetPageRequest>();
		public static MailGetPageRequest Get(byte page)
		{
			MailGetPageRequest value;
			if (_cache.TryGetValue(page, out value))
				return value;
			value = new MailGetPageRequest();
			value.Page = page;
			_cache[page] = value;
			return value;
		}

		#endregion
	}
}
