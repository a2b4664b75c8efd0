/*
 * Contract for an AI that is initialized with a fighter and returns that fighter's next
 * FighterAction.
 */
namespace ThePit.Logic.Battles
{
	public interface IAiController
	{
		FighterInstance Fighter
		{
			get;
		}

		BattleMap Map
		{
			get;
		}


		void Init(FighterInstance fighter);

		FighterAction GetNextAction();
	}
}
