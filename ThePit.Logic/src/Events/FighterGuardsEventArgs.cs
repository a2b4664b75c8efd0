using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// The fighter takes a guard stance; the log shows only the time cost.
    /// </summary>
    public class FighterGuardsEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.BattleEvent; } }

        public FighterGuardsEventArgs(PitBattle battle, PitFighter fighter, int actionTime
            ) : base(battle, fighter, actionTime)
        {
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" guards! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
        }
    }
}
