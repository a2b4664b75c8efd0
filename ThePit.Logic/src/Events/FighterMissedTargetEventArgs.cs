/*
 * Log event for an attack that missed a named target, possibly as a counterattack. It carries the
 * full set of roll modifiers, so the full-log form can print the same roll breakdown as a hit.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class FighterMissedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        public readonly bool IsCounterAttack;

        /// <summary>
        /// hitChanceMod comes after resistMod in this parameter list but is passed to the base
        /// between flankMod and defenseMod, so callers must follow this order, not the base's.
        /// </summary>
        public FighterMissedTargetEventArgs(PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, bool isCounterAttack
            , int baseRoll, float luckMod, float flankMod, float defenseMod, float evasionMod, float resistMod
            , float hitChanceMod, int actionTime
            ) : base(battle, attacker, weapon, baseRoll, luckMod, flankMod, hitChanceMod, defenseMod, evasionMod, resistMod, actionTime)
        {
            Target = target;
            IsCounterAttack = isCounterAttack;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" missed ");
            sb.Append(Target);
            sb.Append(" with ");
            sb.Append(Weapon);
            sb.Append("! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
            // The short form appends the roll on the same line, unlike the hit and heal events,
            // which start a new line. IsCounterAttack is stored but does not change the wording.
            if (client.FullLogEvents)
            {
                sb.Append("\n  ");
                AppendRoll(sb);
            }
            else
            {
                sb.Append(" Roll(");
                sb.Append(BaseRoll);
                sb.Append(") ");
            }
        }
    }
}
