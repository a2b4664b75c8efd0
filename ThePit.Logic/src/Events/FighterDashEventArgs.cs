using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// A dash, blink or shadow step; the action tells which. Like a move it is filtered as Debug
    /// and its log message is left empty.
    /// </summary>
    public class FighterDashEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        public readonly FighterAction Action;

        public bool IsBlink { get { return Action.IsBlink(); } }
        public bool IsShadowStep { get { return Action.IsShadowStep(); } }

        public FighterDashEventArgs(PitBattle battle, PitFighter fighter, int actionTime, FighterAction action
            ) : base(battle, fighter, actionTime)
        {
            Action = action;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        }
    }
}
