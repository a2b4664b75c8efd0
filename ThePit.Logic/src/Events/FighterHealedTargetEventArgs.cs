/*
 * Log event for a heal on a target, reusing the combat event base with a weapon, base roll, and
 * luck and hit-chance modifiers. The constructor passes zero for the flank, defense, evasion and
 * resist modifiers. The message mirrors the damage event but ends with the amount healed, and it
 * never reads the stored TargetHealth.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Items;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class FighterHealedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        public readonly int Damage;
        public readonly int TargetHealth;

        public FighterHealedTargetEventArgs(PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, int damage
            , int baseRoll, float luckMod, float hitChanceMod, int actionTime, int targetHealth
            ) : base(battle, attacker, weapon, baseRoll, luckMod, 0, hitChanceMod, 0, 0, 0, actionTime)
        {
            Target = target;
            Damage = damage;
            TargetHealth = targetHealth;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" healed ");
            sb.Append(Target);
            sb.Append(" with ");
            sb.Append(Weapon);
            sb.Append("! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
            if (client.FullLogEvents)
            {
                sb.Append("\n  ");
                AppendRoll(sb);
                sb.Append("\n     ...Healed ");
            }
            else
            {
                sb.Append("\n  Roll(");
                sb.Append(BaseRoll);
                sb.Append(") ...Healed ");
            }
            // Here Damage is the amount restored, printed as "Healed 5 damage!" for 5.
            sb.Append(Damage);
            sb.Append(" damage!");
        }
    }
}
