/*
 * Sends a fighter type and a hardcore flag in two bytes, type first. Get refills one shared
 * instance, so a reference kept from an earlier call sees the new values.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class FighterHireRequest : ClientRequest
	{
		public FighterType Type;
		public bool IsHardcore;

		#region Logic

		public override byte TypeIdentityByte { get { return 104; } }

		protected override int GetCacheBufferSize()
		{
			// One byte for the type cast plus one for the bool.
			return 2;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write((byte)Type);
			data.Write(IsHardcore);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			// The byte is cast back without a check, so a value with no FighterType member still
			// deserializes.
			Type = (FighterType)data.GetByte();
			IsHardcore = data.GetBool();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly FighterHireRequest _cache = new FighterHireRequest();
		public static FighterHireRequest Get(FighterType type, bool isHardcore)
		{
			_cache.Cache = null;
			_cache.Type = type;
			_cache.IsHardcore = isHardcore;
			return _cache;
		}

		#endregion
	}
}
