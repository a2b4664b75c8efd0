/*
 * Sends only a player id. Get copies the id from the given PitPlayer into a shared instance,
 * clearing Cache first.
 */
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperBanRequest : ClientRequest
	{
		public int PlayerId;

		#region Logic

		public override byte TypeIdentityByte { get { return 146; } }

		protected override int GetCacheBufferSize()
		{
			// The single int.
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			// Overload resolution on this picks the server handler for this type.
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperBanRequest _cache = new SuperBanRequest();
		/// <summary>
		/// player must be non-null, because its Id is read at once.
		/// </summary>
		public static SuperBanRequest Get(PitPlayer player)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			return _cache;
		}

		#endregion
	}
}
