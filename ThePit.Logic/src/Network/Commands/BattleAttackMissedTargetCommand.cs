/*
 * Carries a missed attack from server to client. The server side fills one shared instance through
 * Get and writes it with Serialize. The client reads the same fields back in the same order with
 * Deserialize and then runs Execute. Execute resolves both fighters in the client's current
 * battle, sets the attacker's action time and raises a missed-target event with the roll and every
 * modifier. The wire layout is the order of Serialize, so Serialize and Deserialize must change
 * together.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
	public class BattleAttackMissedTargetCommand : ServerCommand
	{
		public int AttackerId;

		/// <summary>
		/// True when the weapon used was the attacker's main hand; any other weapon is read back as
		/// the off hand in Execute.
		/// </summary>
		public bool MainHandWeapon;

		public int TargetId;

		public bool IsCounterAttack;

		public sbyte BaseRoll;

		public float LuckMod;

		public float FlankMod;

		public float HitChanceMod;

		public float DefenseMod;

		public float EvasionMod;

		public float ResistMod;

		public int DisplayActionTime;

		public int AttackerActionTime;

		/// <summary>
		/// One instance is reused by every Get call, and each call overwrites its fields, so a
		/// returned command must be written out before Get is called again.
		/// </summary>
		private static readonly BattleAttackMissedTargetCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 107;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 44;
		}

		static BattleAttackMissedTargetCommand()
		{
			BattleAttackMissedTargetCommand._cache = new BattleAttackMissedTargetCommand();
		}

		public BattleAttackMissedTargetCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			// The read order matches Serialize exactly: HitChanceMod sits between FlankMod and
			// DefenseMod on the wire, although Get and the event constructor take it after
			// ResistMod.
			this.AttackerId = data.GetInt();
			this.MainHandWeapon = data.GetBool();
			this.TargetId = data.GetInt();
			this.IsCounterAttack = data.GetBool();
			this.BaseRoll = data.GetSByte();
			this.LuckMod = data.GetFloat();
			this.FlankMod = data.GetFloat();
			this.HitChanceMod = data.GetFloat();
			this.DefenseMod = data.GetFloat();
			this.EvasionMod = data.GetFloat();
			this.ResistMod = data.GetFloat();
			this.DisplayActionTime = data.GetInt();
			this.AttackerActionTime = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
			{
				return;
			}
			PitBattleFighters fighters = battle.Fighters;
			FighterInstance attacker = fighters.Get(this.AttackerId);
			// An unknown attacker or target id ends Execute without touching any state, so the
			// action time is not applied either.
			if (attacker == null)
			{
				return;
			}
			FighterInstance target = fighters.Get(this.TargetId);
			if (target == null)
			{
				return;
			}
			attacker.SetActionTime(this.AttackerActionTime);
			WeaponItem weapon = (this.MainHandWeapon ? attacker.MainHand : attacker.Offhand);
			client.FireEvent(new FighterMissedTargetEventArgs(battle, attacker.MyFighter, target.MyFighter, weapon, this.IsCounterAttack, this.BaseRoll, this.LuckMod, this.FlankMod, this.DefenseMod, this.EvasionMod, this.ResistMod, this.HitChanceMod, this.DisplayActionTime));
		}

		public static BattleAttackMissedTargetCommand Get(FighterInstance attacker, FighterInstance target, WeaponItem weapon, bool isCounterAttack, int baseRoll, float luckMod, float flankMod, float defenseMod, float evasionMod, float resistMod, float hitChanceMod, int displayActionTime)
		{
			BattleAttackMissedTargetCommand._cache.Cache = null;
			BattleAttackMissedTargetCommand._cache.AttackerId = attacker.Id;
			BattleAttackMissedTargetCommand._cache.MainHandWeapon = weapon == attacker.MainHand;
			BattleAttackMissedTargetCommand._cache.TargetId = target.Id;
			BattleAttackMissedTargetCommand._cache.IsCounterAttack = isCounterAttack;
			// The cast keeps only the low 8 bits, so the roll must lie in -128 to 127; a roll of
			// 130 would arrive as -126.
			BattleAttackMissedTargetCommand._cache.BaseRoll = (sbyte)baseRoll;
			BattleAttackMissedTargetCommand._cache.LuckMod = luckMod;
			BattleAttackMissedTargetCommand._cache.FlankMod = flankMod;
			BattleAttackMissedTargetCommand._cache.HitChanceMod = hitChanceMod;
			BattleAttackMissedTargetCommand._cache.DefenseMod = defenseMod;
			BattleAttackMissedTargetCommand._cache.EvasionMod = evasionMod;
			BattleAttackMissedTargetCommand._cache.ResistMod = resistMod;
			BattleAttackMissedTargetCommand._cache.DisplayActionTime = displayActionTime;
			// This is the attacker's value at the moment Get runs, not a parameter, and Execute
			// sets the client's fighter to exactly this value.
			BattleAttackMissedTargetCommand._cache.AttackerActionTime = attacker.ActionTime;
			return BattleAttackMissedTargetCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.MainHandWeapon);
			data.Write(this.TargetId);
			data.Write(this.IsCounterAttack);
			data.Write(this.BaseRoll);
			data.Write(this.LuckMod);
			data.Write(this.FlankMod);
			data.Write(this.HitChanceMod);
			data.Write(this.DefenseMod);
			data.Write(this.EvasionMod);
			data.Write(this.ResistMod);
			data.Write(this.DisplayActionTime);
			data.Write(this.AttackerActionTime);
		}
	}
}
