using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// The fighter rests. Healed is the health it got back, and a rest that healed nothing adds no
    /// heal text to the log.
    /// </summary>
    public class FighterRestsEventArgs : FighterBattleActionEventArgs
    {
        public readonly int Healed;
        public override ChatFilterType Filter { get { return ChatFilterType.BattleEvent; } }

        public FighterRestsEventArgs(PitBattle battle, PitFighter fighter, int actionTime, int healed
            ) : base(battle, fighter, actionTime)
        {
            Healed = healed;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" rests! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
            if (Healed > 0)
            {
                sb.Append(" ...Healed ");
                sb.Append(Healed);
                sb.Append("!");
            }
        }
    }
}
