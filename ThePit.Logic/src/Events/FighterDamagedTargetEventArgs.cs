/*
 * Log event for a hit that landed on a target. It stores the damage, any stun, whether it was a
 * counterattack and the target health passed in, alongside the roll modifiers that the combat base
 * class keeps. GetLogMessage writes a heading line, then either the full roll breakdown or only
 * the base roll, depending on the client's FullLogEvents setting. It then adds the damage and stun
 * results, and a kill line when that health is zero or below.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class FighterDamagedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        public readonly bool IsCounterAttack;
        public readonly int Damage;
        public readonly int StunDuration;
        public readonly int TargetHealth;

        public FighterDamagedTargetEventArgs(PitBattle battle, PitFighter attacker, PitFighter target
            , WeaponItem weapon, bool isCounterAttack, int damage         
            , int baseRoll, float luckMod, float flankMod, float hitChanceMod, float defenseMod, float evasionMod, float resistMod, int actionTime
            , int stunDuration, int targetHealth
            ) : base(battle, attacker, weapon, baseRoll, luckMod, flankMod, hitChanceMod, defenseMod, evasionMod, resistMod, actionTime)
        {
            Target = target;
            IsCounterAttack = isCounterAttack;
            Damage = damage;
            StunDuration = stunDuration;
            TargetHealth = targetHealth;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(IsCounterAttack ? " countered " : " attacked ");
            sb.Append(Target);
            sb.Append(" with ");
            sb.Append(Weapon);
            sb.Append("! (+");
            sb.Append(ActionTime);
            sb.Append(" T)");
            // Full logging puts the base class's roll breakdown on its own line; otherwise only
            // BaseRoll is shown.
            if (client.FullLogEvents)
            {
                sb.Append("\n  ");
                AppendRoll(sb);
                sb.Append("\n     ...");
            }
            else
            {
                sb.Append("\n   Roll(");
                sb.Append(BaseRoll);
                sb.Append(") ...");
            }

            // Positive damage is shown with the weapon's enchant name in lower case when the
            // enchant is not NULL, reading "7 <enchant> damage!" for 7. Zero or negative damage
            // reads "No Damage!". Weapon must be non-null on the positive path.
            if (Damage > 0)
            {
                sb.Append(Damage);
                if (Weapon.Enchant != EnchantType.NULL)
                {
                    sb.Append(" ");
                    sb.Append(Weapon.Enchant.ToString().ToLower());
                }
                sb.Append(" damage!");
            }
            else sb.Append("No Damage!");

            // A stun of 1 uses the singular wording; other positive values print the count, so 3
            // gives "3 Turns!".
            if (StunDuration > 0)
            {
                sb.Append(" ...Stunned ");
                if (StunDuration != 1)
                {
                    sb.Append(StunDuration);
                    sb.Append(" Turns!");
                }
                else sb.Append(" 1 Turn!");
            }
            // TargetHealth is the value handed to the constructor, so the kill line appears for
            // zero or negative health even when Damage is 0.
            if (TargetHealth <= 0)
            {
                sb.Append("\n");
                sb.Append(Target);
                sb.Append(" was killed by ");
                sb.Append(Fighter);
                sb.Append("!");
            }
        }
    }
}
