/*
 * Carries no fields, so both serializers are empty and every Get returns the same static instance
 * without clearing Cache.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class CapIncreaseItemsRequest : ClientRequest
	{
		#region Logic

		public override byte TypeIdentityByte { get { return 140; } }

		protected override int GetCacheBufferSize()
		{
			return 1;
		}

		public override void Serialize(IBinaryBuffer data)
		{
		}
		public override void Deserialize(IBinaryBuffer data)
		{
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			// The static type of this selects which server Execute overload handles the request.
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly CapIncreaseItemsRequest _cache = new CapIncreaseItemsRequest();
		public static CapIncreaseItemsRequest Get()
		{
			return _cache;
		}

		#endregion
	}
}
