/*
 * Client request pairing a fighter id with a rarity, sent as an int and then a byte, so the rarity
 * value must fit in a byte. Get copies the fighter's id into one shared static instance.
 */
using NUtility;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModRarityRequest : ClientRequest
	{
		public int FighterId;
		public RarityType Rarity;

		#region Logic

		public override byte TypeIdentityByte { get { return 177; } }

		protected override int GetCacheBufferSize()
		{
			// Four bytes for the id plus one for the rarity.
			return 5;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Rarity);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Rarity = (RarityType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterModRarityRequest _cache = new SuperFighterModRarityRequest();
		public static SuperFighterModRarityRequest Get(PitFighter fighter, RarityType rarity)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Rarity = rarity;
			return _cache;
		}

		#endregion
	}
}
