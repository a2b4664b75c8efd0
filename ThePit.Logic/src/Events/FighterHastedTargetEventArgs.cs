/*
 * Records one fighter hasting another with a weapon and writes its log line, showing the full roll
 * breakdown only when the client asks for full log events.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Items;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// Haste event. Like a heal it passes 0 for the flank, defense, evasion and resist modifiers.
    /// Haste is the action time taken off the target.
    /// </summary>
    public class FighterHastedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        /// <summary>
        /// A byte, so the time taken off ranges from 0 to 255.
        /// </summary>
        public readonly byte Haste;
        public readonly int TargetHealth;

        /// <summary>
        /// Only luck and hit chance reach the base class, so FinalRoll here is baseRoll +
        /// hitChanceMod + luckMod.
        /// </summary>
        public FighterHastedTargetEventArgs(PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, byte haste
            , int baseRoll, float luckMod, float hitChanceMod, int actionTime, int targetHealth
            ) : base(battle, attacker, weapon, baseRoll, luckMod, 0, hitChanceMod, 0, 0, 0, actionTime)
        {
            Target = target;
            Haste = haste;
            TargetHealth = targetHealth;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" hasted ");
            sb.Append(Target);
            sb.Append(" with ");
            sb.Append(Weapon);
            sb.Append("! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
            // The full form prints every non-zero modifier and the final roll through AppendRoll;
            // the short form prints only the base roll. Both end with the haste amount.
            if (client.FullLogEvents)
            {
                sb.Append("\n  ");
                AppendRoll(sb);
                sb.Append("\n     ...Hasted (-");
            }
            else
            {
                sb.Append("\n  Roll(");
                sb.Append(BaseRoll);
                sb.Append(") ...Hasted (-");
            }
            sb.Append(Haste);
            sb.Append(" T)!");
        }
    }
}
