using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
    /// <summary>
    /// Base of the weapon events against a target. It keeps the roll and every modifier the
    /// server sent, and adds them up the way BattleHelper.GetAttackMods does.
    /// </summary>
    public abstract class FighterCombatEventArgs : FighterBattleActionEventArgs
    {
        /// <summary>
        /// A final roll of 1 or more hits, below PitConstants.GRAZE_ROLL it only grazes, and from
        /// this value on it is a critical.
        /// </summary>
        private const float CRITICAL_ROLL = 100.0f;

        public readonly WeaponItem Weapon;
        public readonly int BaseRoll;
        readonly float _luckMod;
        readonly float _flankMod;
        readonly float _hitChanceMod;
        readonly float _defenseMod;
        readonly float _evasionMod;
        readonly float _resistMod;
        public readonly float FinalRoll;

        public override ChatFilterType Filter { get { return ChatFilterType.BattleEvent; } }

        public bool IsCritical { get { return FinalRoll >= CRITICAL_ROLL; } }
        public bool IsGraze { get { return FinalRoll < PitConstants.GRAZE_ROLL; } }

        protected FighterCombatEventArgs(PitBattle battle, PitFighter attacker, WeaponItem weapon
            , int baseRoll, float luckMod, float flankMod, float hitChanceMod, float defenseMod, float evasionMod, float resistMod, int actionTime
            ) : base(battle, attacker, actionTime)
        {
            Weapon = weapon;
            BaseRoll = baseRoll;
            _luckMod = luckMod;
            _flankMod = flankMod;
            _hitChanceMod = hitChanceMod;
            _defenseMod = defenseMod;
            _evasionMod = evasionMod;
            _resistMod = resistMod;
            FinalRoll = baseRoll + hitChanceMod + luckMod + flankMod - defenseMod - evasionMod - resistMod;
        }

        /// <summary>
        /// Writes the whole breakdown, for example "Roll(97) +Hit(12.0) +Luck(0.5) -Defense(8.0) =
        /// 101.5 CRITICAL!". Modifiers of 0 are left out, so a heal shows only roll, hit and luck.
        /// </summary>
        protected void AppendRoll(IGameEventStringBuilder sb)
        {
            sb.Append("Roll(");
            sb.Append(BaseRoll);
            sb.Append(")");
            AppendMod(sb, " +Hit(", _hitChanceMod);
            AppendMod(sb, " +Luck(", _luckMod);
            AppendMod(sb, " +Flank(", _flankMod);
            AppendMod(sb, " -Defense(", _defenseMod);
            AppendMod(sb, " -Evasion(", _evasionMod);
            AppendMod(sb, " -Resist(", _resistMod);
            sb.Append(" = ");
            sb.Append(FinalRoll);
            if (IsCritical) sb.Append(" CRITICAL!");
        }

        private static void AppendMod(IGameEventStringBuilder sb, string name, float value)
        {
            if (value == 0) return;
            sb.Append(name);
            sb.Append(value);
            sb.Append(")");
        }
    }
}
