/*
 * Carries a taunt between two battle fighters. Get fills a shared static instance from the
 * fighters' current action times and the target's facing, and Serialize and Deserialize move those
 * fields in a fixed order. On the receiving client, Execute updates both fighters and raises a
 * FighterTauntedEventArgs event. The two Display times are only forwarded to the event, while the
 * other two times are applied to the fighters.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	//-------------------
	public class BattleFighterTauntedCommand : ServerCommand
	{

		public int AttackerId, TargetId;

		public byte DisplayAttackerActionTime, DisplayTargetActionTime, AttackerActionTime, TargetActionTime;

		public Direction TargetFacing;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandBattleFighterTaunted; }
		}

		protected override int GetCacheBufferSize()
		{
			// Two int IDs plus five single bytes (four times and the facing), 13 bytes in all.
			return sizeof(int) * 2 + 5;
		}

		/// <summary>
		/// The field order here must match Deserialize exactly, or every later field is read from
		/// the wrong offset.
		/// </summary>
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(TargetId);
			data.Write(DisplayAttackerActionTime);
			data.Write(DisplayTargetActionTime);
			data.Write(AttackerActionTime);
			data.Write(TargetActionTime);
			data.Write((byte)TargetFacing);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			TargetId = data.GetInt();
			DisplayAttackerActionTime = data.GetByte();
			DisplayTargetActionTime = data.GetByte();
			AttackerActionTime = data.GetByte();
			TargetActionTime = data.GetByte();
			TargetFacing = (Direction)data.GetByte();
		}


		private static readonly BattleFighterTauntedCommand _cache = new BattleFighterTauntedCommand();
		/// <summary>
		/// Returns silently if the battle or either fighter is unknown, leaving all state
		/// unchanged.
		/// </summary>
		public override void Execute(IPitClient client)
		{
			var battle = client.MyBattle;

			if(battle == null)
				return;

			var fighters = battle.Fighters;
			var attacker = fighters.Get(AttackerId);

			if(attacker == null)
				return;

			var target = fighters.Get(TargetId);

			if(target == null)
				return;

			attacker.SetActionTime(AttackerActionTime);
			target.SetActionTime(TargetActionTime);
			target.Facing = TargetFacing;

			var eventArgs = new FighterTauntedEventArgs(
				battle,
				attacker.MyFighter,
				target.MyFighter,
				DisplayAttackerActionTime,
				DisplayTargetActionTime
			);

			client.FireEvent(eventArgs);
		}


		/// <summary>
		/// Returns the one shared instance, so each call overwrites the previous command and it
		/// must be sent before Get is called again. The byte casts keep only the low eight bits of
		/// each time.
		/// </summary>
		public static BattleFighterTauntedCommand Get(FighterInstance attacker, FighterInstance target, int displayAttackerActionTime, int displayTargetActionTime)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.TargetId = target.Id;
			_cache.DisplayAttackerActionTime = (byte)displayAttackerActionTime;
			_cache.DisplayTargetActionTime = (byte)displayTargetActionTime;
			_cache.AttackerActionTime = (byte)attacker.ActionTime;
			_cache.TargetActionTime = (byte)target.ActionTime;
			_cache.TargetFacing = target.Facing;
			return _cache;
		}
	}
}
