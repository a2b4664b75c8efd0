/*
 * Sends the time left until the conquest prize and the guild silvers it pays, and Execute stores
 * both on the client.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
	//-------------------
	public class SetConquestPrizeCommand : ServerCommand
	{

		public float SecondsToPrize;
		public int GuildSilversPrize;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetConquestPrize; }
		}

		protected override int GetCacheBufferSize()
		{
			// A float and an int, 8 bytes.
			return sizeof(float) + sizeof(int) ;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(SecondsToPrize);
			data.Write(GuildSilversPrize);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			SecondsToPrize = data.GetFloat();
			GuildSilversPrize = data.GetInt();
		}


		private static readonly SetConquestPrizeCommand _cache = new SetConquestPrizeCommand();
		public override void Execute(IPitClient client)
		{
			// The relative seconds become an absolute UTC time based on the receiving machine's
			// clock at the moment Execute runs.
			client.ConquestPrizeTimeUtc = DateTime.UtcNow.AddSeconds(SecondsToPrize);
			client.ConquestPrizeGuildSilvers = GuildSilversPrize;
		}

		/// <summary>
		/// Fills and returns the single shared instance, overwriting the values from any earlier
		/// call.
		/// </summary>
		public static SetConquestPrizeCommand Get(float secondsToPrize, int guildSilversPrize)
		{
			_cache.Cache = null;
			_cache.SecondsToPrize = secondsToPrize;
			_cache.GuildSilversPrize = guildSilversPrize;
			return _cache;
		}
	}
}
