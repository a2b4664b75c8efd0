/*
 * Holds the eight float combat stats shared by its subclasses in a replaceable DbPitStats record.
 * Setters compare with NFloat.NearEquals, so a value within its tolerance counts as unchanged and
 * raises no OnChanged, while replacing the whole record always raises it. Get and Set map a
 * StatType to the matching property and throw EnumValueException for any other value.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic
{
	public abstract class PitStats : SbNetSendable
	{
		#region Fields

		/// <summary>
		/// Starts as a default record, so the getters work before any record is assigned.
		/// </summary>
		private DbPitStats _dbObj = new DbPitStats();

		#endregion Fields

		#region Properties

		public float MaxHealth
		{
			get { return this.DbObj.MaxHealth; }
			set
			{
				// A near-equal value counts as no change, so tiny float differences raise no
				// OnChanged.
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.MaxHealth, value))
					return;

				this.DbObj.MaxHealth = value;

				this.OnChanged();
			}
		}

		public float Defense
		{
			get { return this.DbObj.Defense; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Defense, value))
					return;

				this.DbObj.Defense = value;

				this.OnChanged();
			}
		}

		public float Magic
		{
			get { return this.DbObj.Magic; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Magic, value))
					return;

				this.DbObj.Magic = value;

				this.OnChanged();
			}
		}

		public float Luck
		{
			get { return this.DbObj.Luck; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Luck, value))
					return;

				this.DbObj.Luck = value;

				this.OnChanged();
			}
		}

		public float Attack
		{
			get { return this.DbObj.Attack; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Attack, value))
					return;

				this.DbObj.Attack = value;

				this.OnChanged();
			}
		}

		public float Aim
		{
			get { return this.DbObj.Aim; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Aim, value))
					return;

				this.DbObj.Aim = value;

				this.OnChanged();
			}
		}

		public float Deflect
		{
			get { return this.DbObj.Deflect; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Deflect, value))
					return;

				this.DbObj.Deflect = value;

				this.OnChanged();
			}
		}

		public float Evasion
		{
			get { return this.DbObj.Evasion; }
			set
			{
				if (NUtility.Shared.NFloat.NearEquals(this.DbObj.Evasion, value))
					return;

				this.DbObj.Evasion = value;

				this.OnChanged();
			}
		}

		public DbPitStats DbObj
		{
			get { return _dbObj; }
			// There is no equality check here, so assigning even the same record raises OnChanged.
			set
			{
				_dbObj = value;

				this.OnChanged();
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Zeroes each stat through its setter, so OnChanged fires once for each stat that was not
		/// already near zero.
		/// </summary>
		public void Clear()
		{
			this.MaxHealth = 0;
			this.Defense = 0;
			this.Magic = 0;
			this.Luck = 0;
			this.Attack = 0;
			this.Aim = 0;
			this.Deflect = 0;
			this.Evasion = 0;
		}

		/// <summary>
		/// Only the eight stored stats are handled; any other StatType throws.
		/// </summary>
		public float Get(StatType stat)
		{
			switch (stat)
			{
				default: throw new NUtility.Shared.EnumValueException();
				case StatType.MaxHealth: return this.MaxHealth;
				case StatType.Defense: return this.Defense;
				case StatType.Magic: return this.Magic;
				case StatType.Luck: return this.Luck;
				case StatType.Attack: return this.Attack;
				case StatType.Aim: return this.Aim;
				case StatType.Deflect: return this.Deflect;
				case StatType.Evasion: return this.Evasion;
			}
		}

		/// <summary>
		/// Routes through the property setters, so the NearEquals check and OnChanged still apply.
		/// </summary>
		public void Set(StatType stat, float value)
		{
			switch (stat)
			{
				default: throw new NUtility.Shared.EnumValueException();
				case StatType.MaxHealth: this.MaxHealth = value; break;
				case StatType.Defense: this.Defense = value; break;
				case StatType.Magic: this.Magic = value; break;
				case StatType.Luck: this.Luck = value; break;
				case StatType.Attack: this.Attack = value; break;
				case StatType.Aim: this.Aim = value; break;
				case StatType.Deflect: this.Deflect = value; break;
				case StatType.Evasion: this.Evasion = value; break;
			}
		}

		#endregion Methods
	}
}
