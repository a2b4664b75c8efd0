/*
 * Sent by the client to leave a battle, with a flag for giving up; on the server, Execute hands it
 * to the server's handler. Get returns one of two fixed instances instead of filling a shared one.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class BattleExitRequest : ClientRequest
	{
		public bool GiveUp;

		private static readonly BattleExitRequest _cacheTrue;

		private static readonly BattleExitRequest _cacheFalse;

		public override byte TypeIdentityByte
		{
			get
			{
				return 108;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 1;
		}

		/// <summary>
		/// Both instances are built once with their flag already set, so Get never writes fields
		/// and doesn't clear Cache.
		/// </summary>
		static BattleExitRequest()
		{
			BattleExitRequest._cacheTrue = new BattleExitRequest()
			{
				GiveUp = true
			};
			BattleExitRequest._cacheFalse = new BattleExitRequest()
			{
				GiveUp = false
			};
		}

		public BattleExitRequest()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.GiveUp = data.GetBool();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static BattleExitRequest Get(bool giveUp)
		{
			if (giveUp)
			{
				return BattleExitRequest._cacheTrue;
			}
			return BattleExitRequest._cacheFalse;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.GiveUp);
		}
	}
}
