/*
 * Sends a fighter id and a race, with the race narrowed to one byte. Get refills one shared
 * instance.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModRaceRequest : ClientRequest
	{
		public int FighterId;
		public RaceType Race;

		#region Logic

		public override byte TypeIdentityByte { get { return 180; } }

		protected override int GetCacheBufferSize()
		{
			// Four-byte id plus the race byte.
			return 5;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			// A RaceType value above 255 would lose its high bits in this cast.
			data.Write((byte)Race);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			// Any byte becomes a RaceType, whether it is a defined member or not.
			Race = (RaceType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterModRaceRequest _cache = new SuperFighterModRaceRequest();
		public static SuperFighterModRaceRequest Get(PitFighter fighter, RaceType race)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Race = race;
			return _cache;
		}

		#endregion
	}
}
