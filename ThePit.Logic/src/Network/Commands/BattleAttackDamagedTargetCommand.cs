/*
 * Mirrors on the client a hit that damaged a fighter. On the sending side, Get fills one shared
 * static instance from the live fighters and the supplied roll modifiers, and Serialize writes its
 * fields in a fixed order. On the receiving side, Deserialize reads them back in that same order.
 * Execute then applies the new action times, health and facing to the local fighters before
 * raising a FighterDamagedTargetEventArgs. Because Get always returns the same object, each result
 * must be sent before Get is called again.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackDamagedTargetCommand : ServerCommand
	{
		/// <summary>
		/// Single instance handed out by every Get call; its fields are overwritten each time.
		/// </summary>
		private static readonly BattleAttackDamagedTargetCommand _cache = new BattleAttackDamagedTargetCommand();

		public int AttackerId;
		/// <summary>
		/// The weapon travels as a flag rather than an identifier: true means the attacker's main
		/// hand and false means the offhand.
		/// </summary>
		public bool MainHandWeapon;
		public int TargetId;
		public bool IsCounterAttack;
		public int Damage;
		/// <summary>
		/// Stored as a signed byte, so only rolls in -128..127 survive the round trip unchanged.
		/// </summary>
		public sbyte BaseRoll;
		public float LuckMod;
		public float FlankMod;
		public float HitChanceMod;
		public float DefenseMod;
		public float EvasionMod;
		public float ResistMod;
		public int DisplayActionTime;
		public int AttackerActionTime;
		public byte StunDuration;
		public int TargetHealth;
		public int TargetActionTime;
		public Direction TargetFacing;

		public override byte TypeIdentityByte
		{
			get { return 113; }
		}

		protected override int GetCacheBufferSize()
		{
			return 62;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.MainHandWeapon);
			data.Write(this.TargetId);
			data.Write(this.IsCounterAttack);
			data.Write(this.Damage);
			data.Write(this.BaseRoll);
			data.Write(this.LuckMod);
			data.Write(this.FlankMod);
			data.Write(this.HitChanceMod);
			data.Write(this.DefenseMod);
			data.Write(this.EvasionMod);
			data.Write(this.ResistMod);
			data.Write(this.DisplayActionTime);
			data.Write(this.AttackerActionTime);
			data.Write(this.StunDuration);
			data.Write(this.TargetHealth);
			data.Write(this.TargetActionTime);
			data.Write((byte) this.TargetFacing);
		}

		/// <summary>
		/// Field order and widths here must match Serialize exactly; for example, the bool is read
		/// before TargetId because that is the order in which it was written.
		/// </summary>
		public override void Deserialize(IBinaryBuffer data)
		{
			this.AttackerId = data.GetInt();
			this.MainHandWeapon = data.GetBool();
			this.TargetId = data.GetInt();
			this.IsCounterAttack = data.GetBool();
			this.Damage = data.GetInt();
			this.BaseRoll = data.GetSByte();
			this.LuckMod = data.GetFloat();
			this.FlankMod = data.GetFloat();
			this.HitChanceMod = data.GetFloat();
			this.DefenseMod = data.GetFloat();
			this.EvasionMod = data.GetFloat();
			this.ResistMod = data.GetFloat();
			this.DisplayActionTime = data.GetInt();
			this.AttackerActionTime = data.GetInt();
			this.StunDuration = data.GetByte();
			this.TargetHealth = data.GetInt();
			this.TargetActionTime = data.GetInt();
			this.TargetFacing = (Direction) data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			// A command that arrives with no active battle, or that names a fighter not in it, is
			// dropped without raising an event.
			PitBattle battle = client.MyBattle;

			if (null == battle)
			{
				return;
			}

			PitBattleFighters fighters = battle.Fighters;			
			FighterInstance attacker = fighters.Get(this.AttackerId);

			if (null == attacker)
			{
				return;
			}

			FighterInstance target = fighters.Get(this.TargetId);

			if (null == target)
			{
				return;
			}

			// State is applied before the event is fired, so handlers see the post-hit action
			// times, health and facing.
			attacker.SetActionTime(this.AttackerActionTime);
			target.SetActionTime(this.TargetActionTime);

			target.SetHealth(this.TargetHealth);
			target.Facing = this.TargetFacing;

			// Any weapon other than the main hand was encoded as false, so it resolves to the
			// offhand here.
			WeaponItem weapon = this.MainHandWeapon ? attacker.MainHand : attacker.Offhand;
			FighterDamagedTargetEventArgs e = new FighterDamagedTargetEventArgs(battle, attacker.MyFighter, target.MyFighter, weapon, this.IsCounterAttack, this.Damage, this.BaseRoll, this.LuckMod, this.FlankMod, this.HitChanceMod, this.DefenseMod, this.EvasionMod, this.ResistMod, this.DisplayActionTime, this.StunDuration, this.TargetHealth);
			client.FireEvent(e);
		}

		public static BattleAttackDamagedTargetCommand Get(FighterInstance attacker, FighterInstance target, WeaponItem weapon, bool isCounterAttack, int damage, int baseRoll, float luckMod, float flankMod, float hitChanceMod, float defenseMod, float evasionMod, float resistMod, int displayActionTime, byte stunDuration, int targetHealth)
		{
			// The inherited Cache is reset before the fields are overwritten.
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;
			_cache.IsCounterAttack = isCounterAttack;
			_cache.TargetId = target.Id;
			_cache.Damage = damage;
			// The cast keeps only the low byte: a roll of 200 would arrive as -56.
			_cache.BaseRoll = (sbyte)baseRoll;
			_cache.LuckMod = luckMod;
			_cache.FlankMod = flankMod;
			_cache.HitChanceMod = hitChanceMod;
			_cache.DefenseMod = defenseMod;
			_cache.EvasionMod = evasionMod;
			_cache.ResistMod = resistMod;
			_cache.DisplayActionTime = displayActionTime;
			// Action times and facing are read from the fighters as they stand when Get runs,
			// while target health comes from the caller.
			_cache.AttackerActionTime = attacker.ActionTime;
			_cache.StunDuration = stunDuration;
			_cache.TargetHealth = targetHealth;
			_cache.TargetActionTime = target.ActionTime;
			_cache.TargetFacing = target.Facing;

			return _cache;
		}
	}
}
