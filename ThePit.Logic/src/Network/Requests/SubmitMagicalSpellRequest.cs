/*
 * Client request carrying one string, written and read with the plain string methods. Get refills
 * a shared static instance.
 */
using System.Text;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SubmitMagicalSpellRequest : ClientRequest
	{
		public string MagicalSpell;

		#region Logic

 		public override byte TypeIdentityByte { get { return 9; } }

		protected override int GetCacheBufferSize()
		{
			// One plus the string's character count, so "abc" gives 4; the string must be
			// non-null.
			return 1 + MagicalSpell.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(MagicalSpell);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			MagicalSpell = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SubmitMagicalSpellRequest _cache = new SubmitMagicalSpellRequest();
		public static SubmitMagicalSpellRequest Get(string magicalSpell)
		{
			_cache.Cache = null;
			_cache.MagicalSpell = magicalSpell;
			return _cache;
		}

		#endregion
	}
}
