/*
 * Sends a fighter id, a stat and a float value. Get sets all three on one shared instance after
 * clearing Cache.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModStatRequest : ClientRequest
	{
		public int FighterId;
		public StatType Stat;
		public float Value;

		#region Logic

		public override byte TypeIdentityByte { get { return 176; } }

		protected override int GetCacheBufferSize()
		{
			// Id 4, stat byte 1, float 4: 9 bytes.
			return 9;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Stat);
			// The float follows the stat byte, so Deserialize must read GetByte before GetFloat.
			data.Write(Value);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Stat = (StatType)data.GetByte();
			Value = data.GetFloat();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterModStatRequest _cache = new SuperFighterModStatRequest();
		public static SuperFighterModStatRequest Get(PitFighter fighter, StatType stat, float value)
		{
			_cache.Cache = null;
			// Each call replaces the values an earlier caller received.
			_cache.FighterId = fighter.Id;
			_cache.Stat = stat;
			_cache.Value = value;
			return _cache;
		}

		#endregion
	}
}
