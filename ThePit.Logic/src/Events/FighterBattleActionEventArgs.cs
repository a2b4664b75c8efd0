/*
 * Abstract base for battle events tied to one fighter, storing that fighter and an action time
 * next to the battle given to the base class.
 */
using NUtility;
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;

namespace ThePit.Logic.Events
{
	public abstract class FighterBattleActionEventArgs : BattleEventArgs
	{
		public readonly PitFighter Fighter;
		public readonly int ActionTime;

		#region Logic

		protected FighterBattleActionEventArgs(PitBattle battle, PitFighter fighter, int actionTime)
			: base(battle)
		{
			Fighter = fighter;
			ActionTime = actionTime;
		}

		#endregion
	}
}
