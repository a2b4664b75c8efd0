/*
 * Carries a taunt between two fighters in a battle, with a display action time for each side. It
 * reports under the Debug chat filter, and its log message adds nothing to the builder.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
	public class FighterTauntedEventArgs: BattleEventArgs
	{
		public readonly PitFighter Attacker;
		public readonly PitFighter Target;
		public readonly int AttackerDisplayActionTime;
		public readonly int TargetDisplayActionTime;

		public FighterTauntedEventArgs(PitBattle battle, PitFighter attacker, PitFighter target, int attackerDisplayActionTime, int targetDisplayActionTime) : base(battle)
		{
			Attacker = attacker;
			Target = target;
			AttackerDisplayActionTime = attackerDisplayActionTime;
			TargetDisplayActionTime = targetDisplayActionTime;
		}

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
		}
	}
}
