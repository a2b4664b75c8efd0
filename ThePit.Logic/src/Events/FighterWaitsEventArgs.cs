using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// The fighter spends its turn waiting; the log shows only the time cost.
    /// </summary>
    public class FighterWaitsEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.BattleEvent; } }

        public FighterWaitsEventArgs(PitBattle battle, PitFighter fighter, int actionTime
            ) : base(battle, fighter, actionTime)
        {
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" waits. (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
        }
    }
}
