/*
 * A client request carrying a fighter auction search query, whose own Serialize and Deserialize
 * define the wire format. Execute hands the request to the server's matching overload.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Requests
{
	public class SearchRequestFighters : ClientRequest
	{
		private static readonly SearchRequestFighters _cache = new SearchRequestFighters();

		public FighterAuctionSearchQuery Query;

		public override byte TypeIdentityByte { get { return 10; } }

		protected override int GetCacheBufferSize() { return 19; }

		/// <summary>
		/// Query must be set, normally through Get, before serializing.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			this.Query.Serialize(data);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			// The query object is created on first receive and reused afterwards, so each
			// Deserialize overwrites the previous contents.
			if (null == this.Query)
			{
				this.Query = new FighterAuctionSearchQuery();
			}
			this.Query.Deserialize(data);
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SearchRequestFighters Get(FighterAuctionSearchQuery query)
		{
			_cache.Cache = null;
			// Stores the caller's query object itself, not a copy.
			_cache.Query = query;
			return _cache;
		}
	}
}
