/*
 * Sends a player id and a title string, id first. Get writes both into one shared instance and
 * clears Cache first.
 */
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SetTitleRequest : ClientRequest
	{
		public int PlayerId;
		public string Title;

		#region Logic

		public override byte TypeIdentityByte { get { return 82; } }

		protected override int GetCacheBufferSize()
		{
			// Four bytes of id, one length byte, then one per character: the title Champion gives
			// 5 + 8 = 13.
			return 5 + Title.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Title);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			// Reads in the order Serialize wrote: the int, then the string.
			PlayerId = data.GetInt();
			Title = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SetTitleRequest _cache = new SetTitleRequest();
		public static SetTitleRequest Get(PitPlayer player, string title)
		{
			// Cleared before the fields change.
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Title = title;
			return _cache;
		}

		#endregion
	}
}
