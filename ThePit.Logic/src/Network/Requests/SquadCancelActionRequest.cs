/*
 * Client request naming one squad by id, sent as a single int. Get reuses one static instance,
 * resetting Cache and replacing SquadId, so an earlier result changes when Get is called again.
 */
using NUtility;
using ThePit.Logic.Dungeons;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SquadCancelActionRequest : ClientRequest
	{
		public int SquadId;

		#region Logic

		public override byte TypeIdentityByte { get { return 100; } }

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(SquadId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			SquadId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SquadCancelActionRequest _cache = new SquadCancelActionRequest();
		public static SquadCancelActionRequest Get(PitSquad mySquad)
		{
			_cache.Cache = null;
			_cache.SquadId = mySquad.Id;
			return _cache;
		}

		#endregion
	}
}
