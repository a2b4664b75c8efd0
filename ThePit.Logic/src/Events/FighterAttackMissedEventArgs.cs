/*
 * Log event for an attack that missed and carries no target. It keeps the weapon next to the
 * attacker, battle and action time held by the base class, it is filed under the battle-event chat
 * filter, and it renders as one line.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class FighterAttackMissedEventArgs : FighterBattleActionEventArgs
    {
        public readonly WeaponItem Weapon;
        public override ChatFilterType Filter { get { return ChatFilterType.BattleEvent; } }

        public FighterAttackMissedEventArgs(PitBattle battle, PitFighter attacker, WeaponItem weapon, int actionTime
            ) : base(battle, attacker, actionTime)
        {
            Weapon = weapon;
        }

        /// <summary>
        /// With an ActionTime of 12, this writes "&lt;fighter&gt; attacked with &lt;weapon&gt;!
        /// MISS! (+12 T)"; the client argument is not consulted.
        /// </summary>
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" attacked with ");
            sb.Append(Weapon);
            sb.Append("! MISS! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
        }
    }
}
