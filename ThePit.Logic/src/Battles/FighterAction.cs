namespace ThePit.Logic.Battles
{
	public enum FighterAction
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		GiveUp,

		MoveN,

		MoveS,

		MoveE,

		MoveW,

		TurnLeft,

		TurnRight,

		UseMainHand,

		UseOffhand,

		UseMainHand_Alt,

		UseOffhand_Alt,

		Wait1,

		Wait3,

		Guard5,

		Guard10,

		Rest5,

		Rest10,

		ShadowStepN,

		ShadowStepS,

		ShadowStepE,

		ShadowStepW,

		TauntN,

		TauntS,

		TauntE,

		TauntW,

		EvadeN,

		EvadeS,

		EvadeE,

		EvadeW,


		Dash1,

		Dash2,

		Dash3,

		Dash4,

		Dash5,


		BlinkN2,

		BlinkN3,

		BlinkN4,

		BlinkN5,


		BlinkS2,

		BlinkS3,

		BlinkS4,

		BlinkS5,


		BlinkE2,

		BlinkE3,

		BlinkE4,

		BlinkE5,


		BlinkW2,

		BlinkW3,

		BlinkW4,

		BlinkW5,
	}
}
