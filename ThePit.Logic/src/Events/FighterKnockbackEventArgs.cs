using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// Fighter is the one knocked back and Attacker may be null. Like a move it is filtered as
    /// Debug and its log message is left empty.
    /// </summary>
    public class FighterKnockbackEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        public readonly PitFighter Attacker;

        public FighterKnockbackEventArgs(PitBattle battle, PitFighter attacker, PitFighter target
            ) : base(battle, target, 0)
        {
            Attacker = attacker;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        }
    }
}
