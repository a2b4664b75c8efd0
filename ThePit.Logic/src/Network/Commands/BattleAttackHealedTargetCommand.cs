/*
 * Mirrors on the client an attack that healed a fighter. Get fills one shared static instance, and
 * Serialize and Deserialize move its ten fields in the same order. Execute updates the attacker's
 * action time and the target's health before firing FighterHealedTargetEventArgs. Unlike the
 * damaged variant, the target's action time and facing are neither sent nor changed.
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
	public class BattleAttackHealedTargetCommand : ServerCommand
	{
		private static readonly BattleAttackHealedTargetCommand _cache = new BattleAttackHealedTargetCommand();

		public int AttackerId;
		public bool MainHandWeapon;
		public int TargetId;
		public int Damage;
		public sbyte BaseRoll;
		public float LuckMod;
		public float HitChanceMod;
		public int DisplayActionTime;
		public int AttackerActionTime;
		public int TargetHealth;

		public override byte TypeIdentityByte
		{
			get { return 109; }
		}

		protected override int GetCacheBufferSize()
		{
			return 34;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.MainHandWeapon);
			data.Write(this.TargetId);
			data.Write(this.Damage);
			data.Write(this.BaseRoll);
			data.Write(this.LuckMod);
			data.Write(this.HitChanceMod);
			data.Write(this.DisplayActionTime);
			data.Write(this.AttackerActionTime);
			data.Write(this.TargetHealth);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.AttackerId = data.GetInt();
			this.MainHandWeapon = data.GetBool();
			this.TargetId = data.GetInt();
			this.Damage = data.GetInt();
			this.BaseRoll = data.GetSByte();
			this.LuckMod = data.GetFloat();
			this.HitChanceMod = data.GetFloat();
			this.DisplayActionTime = data.GetInt();
			this.AttackerActionTime = data.GetInt();
			this.TargetHealth = data.GetInt();
		}

		/// <summary>
		/// Returns without any effect if there is no battle or if either fighter id is unknown
		/// locally.
		/// </summary>
		public override void Execute(IPitClient client)
		{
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

			attacker.SetActionTime(this.AttackerActionTime);

			target.SetHealth(this.TargetHealth);

			// A false flag selects the offhand, and this includes any weapon Get received that was
			// not the main hand.
			WeaponItem weapon = this.MainHandWeapon ? attacker.MainHand : attacker.Offhand;
			FighterHealedTargetEventArgs e = new FighterHealedTargetEventArgs(battle, attacker.MyFighter, target.MyFighter, weapon, this.Damage, this.BaseRoll, this.LuckMod, this.HitChanceMod, this.DisplayActionTime,this.TargetHealth);
			client.FireEvent(e);
		}

		public static BattleAttackHealedTargetCommand Get(FighterInstance attacker, FighterInstance target, WeaponItem weapon, int damage,int baseRoll, float luckMod, float hitChanceMod, int displayActionTime)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;
			_cache.TargetId = target.Id;
			_cache.Damage = damage;
			// The same signed-byte truncation applies as in the damaged command; for example, 130
			// becomes -126.
			_cache.BaseRoll = (sbyte)baseRoll;
			_cache.LuckMod = luckMod;
			_cache.HitChanceMod = hitChanceMod;
			_cache.DisplayActionTime = displayActionTime;
			_cache.AttackerActionTime = attacker.ActionTime;
			// Health is read from the target when Get runs, so a heal applied after this call is
			// not part of the sent value.
			_cache.TargetHealth = target.Health;
			return _cache;
		}
	}
}
