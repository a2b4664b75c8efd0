using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// A fighter leaves the battle, with no action time. Only giving up is a battle event; any
    /// other exit is filtered as Debug.
    /// </summary>
    public class FighterExitBattleEventArgs : FighterBattleActionEventArgs
    {
        public readonly bool GaveUp;
        public readonly bool Hide;
        public override ChatFilterType Filter { get { return GaveUp ? ChatFilterType.BattleEvent : ChatFilterType.Debug; } }

        public FighterExitBattleEventArgs(PitBattle battle, PitFighter fighter, bool gaveUp, bool hide
            ) : base(battle, fighter, 0)
        {
            GaveUp = gaveUp;
            Hide = hide;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(GaveUp ? " gave up!" : " left the battle.");
        }
    }
}
