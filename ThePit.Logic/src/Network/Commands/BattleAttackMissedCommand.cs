/*
 * Mirrors on the client an attack that missed. Only the attacker, the hand that struck and the
 * attacker's resulting action time are sent. Execute applies that action time and then fires
 * FighterAttackMissedEventArgs, and Get reuses one shared static instance.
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
	public class BattleAttackMissedCommand : ServerCommand
	{
		private static readonly BattleAttackMissedCommand _cache = new BattleAttackMissedCommand();

		public int AttackerId;
		public bool MainHandWeapon;
		public int ActionTime;

		public override byte TypeIdentityByte
		{
			get { return 105; }
		}

		protected override int GetCacheBufferSize()
		{
			return 9;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.MainHandWeapon);
			data.Write(this.ActionTime);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.AttackerId = data.GetInt();
			this.MainHandWeapon = data.GetBool();
			this.ActionTime = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;

			if (null == battle)
			{
				return;
			}

			// No target is sent, so only the attacker has to be found; an unknown id or a missing
			// battle drops the command.
			FighterInstance attacker = battle.Fighters.Get(this.AttackerId);

			if (null == attacker)
			{
				return;
			}

			attacker.SetActionTime(this.ActionTime);

			WeaponItem weapon = this.MainHandWeapon ? attacker.MainHand : attacker.Offhand;
			FighterAttackMissedEventArgs e = new FighterAttackMissedEventArgs(battle, attacker.MyFighter, weapon, this.ActionTime);
			client.FireEvent(e);
		}

		public static BattleAttackMissedCommand Get(FighterInstance attacker, WeaponItem weapon)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.MainHandWeapon = weapon == attacker.MainHand;
			// Read from the attacker when Get runs, so any action-time change made after Get is
			// not sent.
			_cache.ActionTime = attacker.ActionTime;
			return _cache;
		}
	}
}
