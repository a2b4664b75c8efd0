/*
 * Sends a fighter id, a fighter type and a hardcore flag. After the id, the type and flag use the
 * same byte-and-bool encoding as FighterHireRequest.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModTypeRequest : ClientRequest
	{
		public int FighterId;
		public FighterType Type;
		public bool IsHardcore;

		#region Logic

		public override byte TypeIdentityByte { get { return 178; } }

		protected override int GetCacheBufferSize()
		{
			// 4 for the id, 1 for the type, 1 for the bool.
			return 6;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Type);
			data.Write(IsHardcore);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			// The read order of id, type and flag mirrors Serialize.
			Type = (FighterType)data.GetByte();
			IsHardcore = data.GetBool();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterModTypeRequest _cache = new SuperFighterModTypeRequest();
		public static SuperFighterModTypeRequest Get(PitFighter fighter, FighterType type, bool isHardcore)
		{
			// Cleared because all three fields change below.
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Type = type;
			_cache.IsHardcore = isHardcore;
			return _cache;
		}

		#endregion
	}
}
