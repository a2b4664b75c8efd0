/*
 * Holds eight float combat stats and writes them to, or reads them from, a binary buffer in one
 * fixed order. Deserialize must read in the order Serialize writes. SerializedByteCount, 32,
 * equals eight floats at four bytes each.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic
{
	public class DbPitStats
	{
		public const int SerializedByteCount = 32;

		public float MaxHealth;
		public float Defense;
		public float Magic;
		public float Luck;
		public float Attack;
		public float Aim;
		public float Deflect;
		public float Evasion;

		public DbPitStats Clone()
		{
			return (DbPitStats) MemberwiseClone();
		}

		public void Serialize(IBinaryBuffer data)
		{
			data.Write(MaxHealth);
			data.Write(Defense);
			data.Write(Magic);
			data.Write(Luck);
			data.Write(Attack);
			data.Write(Aim);
			data.Write(Deflect);
			data.Write(Evasion);
		}

		public void Deserialize(IBinaryBuffer data)
		{
			MaxHealth = data.GetFloat();
			Defense = data.GetFloat();
			Magic = data.GetFloat();
			Luck = data.GetFloat();
			Attack = data.GetFloat();
			Aim = data.GetFloat();
			Deflect = data.GetFloat();
			Evasion = data.GetFloat();
		}
	}
}
