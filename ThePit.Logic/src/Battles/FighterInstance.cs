/*
 * Holds one fighter's live state inside a single battle. The constructor copies identity from the
 * persistent fighter and takes the stats and equipment it is given. It then works out, once, the
 * weapon capability flags, AI attack range, special-action count and deployment order, so later
 * logic reads fields instead of re-inspecting items. Turn state such as health, action time,
 * guarding, location, facing, controller and heal mana is changed by callers through setters and
 * public fields. AddActionTime also adds to the battle-report totals. Query methods match a weapon
 * to the main-hand or offhand flags and actions, and compute hit, defense, flanking and resist
 * values from the stored stats.
 */
using System;
using NUtility.Shared;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    /// <summary>
    /// Stats, equipment and the flags derived from them are readonly and fixed at construction.
    /// Only the turn state changes during a battle: action time, health, guarding, location and the
    /// public mutable fields.
    /// </summary>
    public class FighterInstance : SbHashedObject
    {
        /// <summary>
        /// Added to the target's guard value in GetFlankingBonus while the target is guarding,
        /// unless the attack is magical.
        /// </summary>
        public const int GUARD_MODE_BONUS = 10;
        public readonly BattleReportFighter MyBattleReport;
        public readonly PitBattle Battle;
        public readonly bool IsHardcore;
        public readonly FighterAiType AiType;
        public readonly int Id;
        public readonly string Name;
        public readonly FighterType Type;
        public readonly RaceType Race;
        public readonly int Level;
        public readonly double LevelAsDouble;
        public readonly PitFighter MyFighter;
        public readonly PitPlayer MyOwner;
        public readonly PitGuild MyGuild;
        public readonly int TeamId;
        public readonly WeaponItem MainHand;
        public readonly WeaponItem Offhand;
        public readonly ArmorItem Armor;
        public readonly TrinketItem Trinket;
        /// <summary>
        /// The fighter may act only once this reaches zero or below (see CanTakeAction).
        /// </summary>
        public int ActionTime { get; private set; }
        public readonly int MaxHealth;
        public readonly float Defense;
        public readonly float Magic;
        public readonly float Luck;
        public readonly float Attack;
        public readonly float Aim;
        public readonly float Deflect;
        public readonly float Evasion;
        public readonly float ResistFire;
        public readonly float ResistFrost;
        public readonly float ResistLightning;
        public readonly float ResistPoison;
        public readonly float ResistDisease;
        public readonly float ResistHoly;
        public readonly int RestBonus;
        public readonly int GuardBonus;
        public readonly WeaponItem AiPrimaryWeapon;
        public readonly WeaponItem AiSecondaryWeapon;
        public readonly WeaponItem CounterAttackWeapon;
        public readonly bool CanCombatDashMain;
        public readonly bool CanCombatDashOffhand;
        public readonly bool CanHasteMainHand;
        public readonly bool CanHasteOffhand;
        public readonly bool CanDualWieldAttack;
        public readonly bool CanShadowStep;
        public readonly bool MainWeaponRangedDamage;
        public readonly bool MainWeaponVolley;
        public readonly bool MainWeaponRangedHeal;
        public readonly bool MainWeaponRangedMagic;
        public readonly bool MainWeaponRangedNonMagic;
        public readonly bool MainWeaponPointBlankPenalty;
        public readonly bool MainWeaponMeleeHeal;
        public readonly bool MainWeaponMeleeDamage;
        public readonly bool OffhandWallShield;
        public readonly bool OffhandRangedDamage;
        public readonly bool OffhandVolley;
        public readonly bool OffhandRangedHeal;
        public readonly bool OffhandMeleeHeal;
        public readonly bool OffhandMeleeDamage;
        public readonly bool MainWeaponRanged;
        public readonly bool CanTwoTileRange;
        public readonly bool OffhandWeaponRanged;
        public readonly bool CanKnockbackMain;
        public readonly bool CanKnockbackOffhand;
        public readonly bool IsMeleeHealer;
        public readonly int Ai_AttackRange;
        public readonly bool CanVolleyDamage;
        public readonly bool IsSkullReady;
        public readonly bool IsInvader;
        public readonly int DeploymentOrder;
        public bool ToggledAi;
        public int ShotClock;
        public bool FreeTurnMoveAction;
        /// <summary>
        /// Starts at the count from GetMaxSpecialActions, narrowed to a byte.
        /// </summary>
        public byte SpecialActionsRemaining;
        /// <summary>
        /// Starts as the owner but can be reassigned; IsAiControlled and IsOwnerAi read this rather
        /// than MyOwner.
        /// </summary>
        public PitPlayer Controller;
        public int StallingTracker;
        public int HealMana;
        public int HealManaSpentThisTurn;
        public Direction Facing;
        /// <summary>
        /// While set, CanTakeAction is false.
        /// </summary>
        public bool ClientActionIsPending;
        /// <summary>
        /// GetInstanceData refills and returns this same object on every call.
        /// </summary>
        readonly FighterInstanceData _state = new FighterInstanceData();

        public FighterInstance(PitFighter myFighter, PitGuild myGuild, PitBattle battle, int teamId, WeaponItem mainHand, WeaponItem offhand, ArmorItem armor, TrinketItem trinket, int maxHealth, float defense, float magic, float luck, float attack, float aim, float deflect, float evasion,
            float resistFire, float resistFrost, float resistLightning, float resistPoison, float resistDisease, float resistHoly, bool isSkullReady)
        {
            Battle = battle;
            MyFighter = myFighter;
            MyOwner = myFighter.Player;
            IsHardcore = MyFighter.IsHardcore;
            AiType = MyFighter.AiType;
            Id = MyFighter.Id;
            Name = MyFighter.Name;
            Type = MyFighter.Type;
            Race = MyFighter.Race;
            Level = MyFighter.Level;
            LevelAsDouble = MyFighter.LevelAsDouble;

            MyGuild = myGuild;
            TeamId = teamId;
            Controller = MyOwner;
            IsSkullReady = isSkullReady;

            // Warriors start at 3 and other classes at 4, plus 1 for a race with the
            // special-action bonus, plus 1, 4 or 8 for Officer, Leader or Deity AI. For example, a
            // non-warrior Leader with the race bonus gets 5 + 4 = 9.
            SpecialActionsRemaining = (byte)GetMaxSpecialActions(Type, Race, AiType);
            // Only a fighter in a squad flagged as an invasion NPC is an invader; a fighter with
            // no squad is not.
            IsInvader = MyFighter.Squad != null && MyFighter.Squad.InvasionNpc;
            MyBattleReport = new BattleReportFighter(Id) { Fighter = myFighter };

            MaxHealth = maxHealth;
            Defense = defense;
            Magic = magic;
            Luck = luck;
            Attack = attack;
            Aim = aim;
            Deflect = deflect;
            Evasion = evasion;
            ResistFire = resistFire;
            ResistFrost = resistFrost;
            ResistLightning = resistLightning;
            ResistPoison = resistPoison;
            ResistDisease = resistDisease;
            ResistHoly = resistHoly;
            MainHand = mainHand;
            Offhand = offhand;
            Armor = armor;
            Trinket = trinket;
            // Starts at full health. MaxHealth must already be assigned and non-zero, because
            // SetHealth divides by it.
            SetHealth(MaxHealth);

            // MainHand is dereferenced without a null check here and below, so a main-hand weapon
            // is required; a missing offhand adds 0. For example, main 2, offhand 1 and a
            // rest-heal race give 2 + 1 + 3 = 6.
            RestBonus = MainHand.RestBonus + (Offhand == null ? 0 : Offhand.RestBonus) + (Race.HasRestHealBonus() ? 3 : 0);
            GuardBonus = MainHand.GuardBonus + (Offhand == null ? 0 : Offhand.GuardBonus) + (Race.HasGuardBonus() ? 3 : 0);
            CounterAttackWeapon = GetCounterAttackWeapon(MainHand, Offhand);
            // The higher-Value weapon becomes the AI's primary, and a tie goes to the main hand.
            GetBestWeapon(MainHand, Offhand, out AiPrimaryWeapon, out AiSecondaryWeapon);

            CanCombatDashMain = MainHand.CanCombatDash;
            CanCombatDashOffhand = Offhand != null && Offhand.CanCombatDash;
            CanHasteMainHand = MainHand.CanHaste;
            CanHasteOffhand = Offhand != null && Offhand.CanHaste;
            CanDualWieldAttack = Offhand != null && MainHand.CanDualWield && Offhand.CanDualWield;
            CanShadowStep = Type == FighterType.Rogue;

            // These four main-hand role flags split on IsRanged and CanHeal, so exactly one of
            // RangedDamage, RangedHeal, MeleeHeal and MeleeDamage is true.
            MainWeaponRangedDamage = MainHand.IsRanged && !MainHand.CanHeal;
            MainWeaponRangedHeal = MainHand.IsRanged && MainHand.CanHeal;
            MainWeaponRangedMagic = MainHand.IsRanged && MainHand.UsesMagicStat;
            MainWeaponRangedNonMagic = MainHand.IsRanged && !MainHand.UsesMagicStat;
            // Only non-magic ranged weapons without CanPointBlank take the point-blank penalty;
            // magic ranged weapons never do.
            MainWeaponPointBlankPenalty = MainWeaponRangedNonMagic && !MainHand.CanPointBlank;
            MainWeaponMeleeHeal = !MainHand.IsRanged && MainHand.CanHeal;
            MainWeaponMeleeDamage = !MainHand.IsRanged && !MainHand.CanHeal;
            MainWeaponRanged = MainHand.IsRanged;
            // A weapon with CanVolley always volleys. Any ranged weapon also volleys for Archers
            // and for AI types at or above Officer in the enum order.
            MainWeaponVolley = MainHand.CanVolley || (MainHand.IsRanged && (Type == FighterType.Archer || AiType >= FighterAiType.Officer));

            // Same split as the main hand, except that all four flags are false when there is no
            // offhand.
            OffhandRangedDamage = Offhand != null && Offhand.IsRanged && !Offhand.CanHeal;
            OffhandRangedHeal = Offhand != null && Offhand.IsRanged && Offhand.CanHeal;
            OffhandMeleeHeal = Offhand != null && !Offhand.IsRanged && Offhand.CanHeal;
            OffhandMeleeDamage = Offhand != null && !Offhand.IsRanged && !Offhand.CanHeal;
            OffhandWallShield = Offhand != null && Offhand.Type == WeaponType.WallShield;
            OffhandWeaponRanged = Offhand != null && Offhand.IsRanged;
            OffhandVolley = Offhand != null
                && (Offhand.CanVolley || (Offhand.IsRanged && (Type == FighterType.Archer || AiType >= FighterAiType.Officer)));

            CanKnockbackMain = MainHand.CanKnockback;
            CanKnockbackOffhand = Offhand != null && Offhand.CanKnockback;
            // Any ranged healing weapon rules out the melee-healer role, even if the other hand
            // heals in melee.
            IsMeleeHealer = !MainWeaponRangedHeal && !OffhandRangedHeal && (OffhandMeleeHeal || MainWeaponMeleeHeal);
            // Reads MainWeaponHeal and OffhandHeal, which are built from the flags set above, so
            // this line must stay after them. A healing weapon's volley does not count as volley
            // damage.
            CanVolleyDamage = (!MainWeaponHeal && MainWeaponVolley) || (!OffhandHeal && OffhandVolley);

            CanTwoTileRange = MainHand.IsTwoTileRange || (Offhand != null && Offhand.IsTwoTileRange);
            // Two-tile reach counts as 2 tiles of weapon reach, otherwise 1.
            int rangeBonus = CanTwoTileRange ? 2 : 1;
            if (MainWeaponRangedDamage || OffhandRangedDamage)
            {
                // Any ranged damage weapon gives the AI an effectively unlimited range.
                Ai_AttackRange = 99;
            }
            else if (CanCombatDashMain || CanCombatDashOffhand)
            {
                // Dash distance plus weapon reach. For example, a Warrior of a dash-bonus race
                // with two-tile reach gets 5 + 2 = 7. MaxDashSteps reads Race and Type, which are
                // assigned earlier in this constructor.
                Ai_AttackRange = MaxDashSteps + rangeBonus;
            }
            else
            {
                Ai_AttackRange = rangeBonus;
            }

            // Sum of the class, armor and both weapon terms. For example, a Healer in Cloth with a
            // one-handed ranged healing main hand and no offhand gets 6 + 6 + 4 + 0 = 16. A
            // Warrior in Mail with a melee damage weapon gets 2 + 2 + 0 + 0 = 4. Armor is
            // dereferenced, so it must not be null.
            DeploymentOrder = GetDeploymentOrder(Type) + GetDeploymentOrder(Armor) + GetDeploymentOrder(MainHand) + GetDeploymentOrder(Offhand);
        }

        /// <summary>
        /// Checks run in order. No controller, an AI controller or ToggledAi force AI control. In a
        /// tutorial, anything else counts as human. Next comes the fighter's own AiControl setting,
        /// which applies only while the owner controls it. On the server, a disconnected controller
        /// or one whose session is in another battle means AI. On a client, a controller listed in
        /// the battle's ToggledAiPlayers means AI.
        /// </summary>
        public bool IsAiControlled
        {
            get
            {
                if (Controller == null || Controller.IsAI || ToggledAi)
                {
                    return true;
                }

                if (Battle.IsTutorial)
                {
                    return false;
                }

                if (Controller == MyOwner && MyFighter.AiControl)
                {
                    return true;
                }

                if (Battle.IsServer)
                {
                    if (!Controller.IsConnected)
                    {
                        return true;
                    }
                    if (Controller.MySession.Battle != Battle)
                    {
                        return true;
                    }
                }
                else if (Battle.ToggledAiPlayers.Contains(Controller))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Unlike IsAiControlled, this ignores toggles, connection state and the fighter's
        /// AiControl setting.
        /// </summary>
        public bool IsOwnerAi
        {
            get
            {
                return Controller == null || Controller.IsAI;
            }
        }

        /// <summary>
        /// All three conditions must hold: action time has run down, the fighter is alive, and no
        /// client action is awaiting resolution.
        /// </summary>
        public bool CanTakeAction
        {
            get
            {
                return ActionTime <= 0 && Health > 0 && !ClientActionIsPending;
            }
        }

        public int AscendCount
        {
            get
            {
                if (MyFighter != null)
                {
                    return MyFighter.AscendCount;
                }
                return 0;
            }
        }

        public bool IsCombatActive
        {
            get
            {
                return Health > 0;
            }
        }

        /// <summary>
        /// HealthPercent is truncated to an integer. For example, 55 of 80 health is 68%: others
        /// should heal it (85 or less), but it does not heal itself (65 or less).
        /// </summary>
        public bool NeedsHealingOther
        {
            get
            {
                return HealthPercent <= 85;
            }
        }

        public bool NeedsHealingSelf
        {
            get
            {
                return HealthPercent <= 65;
            }
        }

        public bool NeedsHaste
        {
            get
            {
                // True while at least 2 units of action time remain before the fighter can act.
                return ActionTime >= 2;
            }
        }

        public bool IsDead
        {
            get
            {
                // Death is zero or below rather than exactly zero, because SetHealth lets health
                // go negative.
                return Health <= 0;
            }
        }

        public bool IsHurt
        {
            get
            {
                return Health < MaxHealth;
            }
        }

        public int MoveSpeed
        {
            get
            {
                // Move speed comes only from the armor, so Armor must be present.
                return Armor.MoveSpeed;
            }
        }

        public bool IsGuarding { get; private set; }
        public int Health { get; private set; }
        public int HealthPercent { get; private set; }
        public bool CanHaste
        {
            get
            {
                return CanHasteMainHand || CanHasteOffhand;
            }
        }

        public bool MainWeaponHeal
        {
            get
            {
                return MainWeaponMeleeHeal || MainWeaponRangedHeal;
            }
        }

        public bool OffhandHeal
        {
            get
            {
                return OffhandMeleeHeal || OffhandRangedHeal;
            }
        }

        public bool CanHeal
        {
            get
            {
                return MainWeaponHeal || OffhandHeal;
            }
        }

        public int MaxDashSteps
        {
            get
            {
                // The base is 3, or 4 for a Warrior, and a race with the dash bonus adds one more.
                if (Race.HasDashBonus())
                {
                    return Type == FighterType.Warrior ? 5 : 4;
                }
                return Type == FighterType.Warrior ? 4 : 3;
            }
        }

        public int DualWieldPenalty
        {
            get
            {
                // AI types at or above Officer pay nothing. Otherwise Warriors and Rogues pay 15
                // (12 with the race bonus) and every other class pays 25 (22).
                if (AiType >= FighterAiType.Officer)
                {
                    return 0;
                }

                if (Race.HasDualWieldBonus())
                {
                    return Type != FighterType.Warrior && Type != FighterType.Rogue ? 22 : 12;
                }
                return Type != FighterType.Warrior && Type != FighterType.Rogue ? 25 : 15;
            }
        }

        public int VolleyPenalty
        {
            get
            {
                if (AiType >= FighterAiType.Officer)
                {
                    return 0;
                }

                // The penalty is 35, or 32 for a race with the volley bonus, and 0 for AI types at
                // or above Officer.
                return !Race.HasVolleyBonus() ? 35 : 32;
            }
        }

        public int PointBlankPenalty
        {
            get
            {
                // Archers pay 15 (12 with the race bonus), other classes pay 25 (22), and AI types
                // at or above Officer pay nothing.
                if (AiType >= FighterAiType.Officer)
                {
                    return 0;
                }

                if (Race.HasPointBlankBonus())
                {
                    return Type != FighterType.Archer ? 22 : 12;
                }
                return Type != FighterType.Archer ? 25 : 15;
            }
        }

        public System.Collections.Generic.IEnumerable<EquipmentItem> Equipment
        {
            // Lazily yields main hand, offhand, armor and trinket in that order, skipping nulls.
            // Each enumeration reads the current fields.
            get
            {
                if (MainHand != null)
                {
                    yield return MainHand;
                }

                if (Offhand != null)
                {
                    yield return Offhand;
                }

                if (Armor != null)
                {
                    yield return Armor;
                }

                if (Trinket != null)
                {
                    yield return Trinket;
                }
            }
        }

        public BattleNode MyLoc { get; private set; }

        public bool HasHealMana
        {
            get
            {
                // Because HealMana is an int, this and OutOfHealMana are exact opposites: one or
                // more mana versus zero or less.
                return HealMana >= 1;
            }
        }

        public bool OutOfHealMana
        {
            get
            {
                return HealMana <= 0;
            }
        }

        static int GetMaxSpecialActions(FighterType fighter, RaceType race, FighterAiType aiType)
        {
            // Adds the AI-rank bonus to the class and race base below; any other AI type gets only
            // the base.
            switch (aiType)
            {
                case FighterAiType.Officer: return GetMaxSpecialActions(fighter, race) + 1;
                case FighterAiType.Leader: return GetMaxSpecialActions(fighter, race) + 4;
                case FighterAiType.Deity: return GetMaxSpecialActions(fighter, race) + 8;
                default: return GetMaxSpecialActions(fighter, race);
            }
        }

        static int GetMaxSpecialActions(FighterType fighter, RaceType race)
        {
            switch (fighter)
            {
                case FighterType.Warrior: return race.HasSpecialActionBonus() ? 4 : 3;
                default: return race.HasSpecialActionBonus() ? 5 : 4;
            }
        }

        static int GetDeploymentOrder(FighterType type)
        {
            // Class term of DeploymentOrder; unlisted classes add 0.
            switch (type)
            {
                case FighterType.Warrior: return 2;
                case FighterType.Rogue: return 3;
                case FighterType.Archer: return 4;
                case FighterType.Mage: return 5;
                case FighterType.Healer: return 6;
                default: return 0;
            }
        }

        static int GetDeploymentOrder(ArmorItem armor)
        {
            // Armor term of DeploymentOrder: Mail 2, Leather 4, Cloth 6, any other type 0.
            switch (armor.Type)
            {
                case ArmorType.Mail: return 2;
                case ArmorType.Leather: return 4;
                case ArmorType.Cloth: return 6;
                default: return 0;
            }
        }

        static int GetDeploymentOrder(WeaponItem weapon)
        {
            if (weapon == null)
            {
                return 0;
            }

            // Healing or hasting weapons score 2 in melee or 4 at range, plus 2 if two-handed.
            // Other ranged weapons score 1, or 3 if two-handed. Melee damage weapons and a missing
            // weapon score 0.
            if (weapon.CanHeal || weapon.CanHaste)
            {
                if (weapon.IsRanged)
                {
                    return !weapon.IsTwoHanded ? 4 : 6;
                }
                return !weapon.IsTwoHanded ? 2 : 4;
            }

            if (weapon.IsRanged)
            {
                return !weapon.IsTwoHanded ? 1 : 3;
            }

            return 0;
        }

        /// <summary>
        /// Returns whichever hand can counter-attack. When both can, the higher MaxDamage wins and
        /// a tie goes to b, the offhand. Returns null when neither can.
        /// </summary>
        static WeaponItem GetCounterAttackWeapon(WeaponItem a, WeaponItem b)
        {
            if (a == null)
            {
                if (b != null && b.CanCounterAttack)
                {
                    return b;
                }
                return null;
            }

            if (!a.CanCounterAttack)
            {
                if (b != null && b.CanCounterAttack)
                {
                    return b;
                }
                return null;
            }

            if (b != null && b.CanCounterAttack)
            {
                if (a.MaxDamage <= b.MaxDamage)
                {
                    return b;
                }
                return a;
            }
            return a;
        }

        static void GetBestWeapon(WeaponItem a, WeaponItem b, out WeaponItem wpn1, out WeaponItem wpn2)
        {
            // If one weapon is null, the other becomes primary and the secondary is null.
            // Otherwise the pair is ordered by Value, and a tie keeps a first.
            if (a == null || b == null)
            {
                wpn1 = a ?? b;
                wpn2 = null;
            }
            else
            {
                wpn1 = a.Value >= b.Value ? a : b;
                wpn2 = a.Value >= b.Value ? b : a;
            }
        }

        public void SetMyLoc(BattleNode node)
        {
            MyLoc = node;
        }

        public int GetAttackSpeed(WeaponItem weapon)
        {
            int speed = weapon.AttackSpeed;
            // Higher AI ranks subtract a fixed amount from the weapon speed, with 2 as the
            // fallback once the speed is too low. For example, speed 7 gives 6 for Officer, 4 for
            // Leader and 3 for Deity, while speed 4 gives 3, 2 and 2. For these ranks, a weapon
            // speed below 2 is raised to 2.
            switch (AiType)
            {
                case FighterAiType.Officer:
                    return speed > 3 ? (speed - 1) : 2;
                case FighterAiType.Leader:
                    return speed > 5 ? (speed - 3) : 2;
                case FighterAiType.Deity:
                    return speed > 6 ? (speed - 4) : 2;
                default:
                    return speed;
            }
        }

        public void SetActionTime(int value)
        {
            ActionTime = value;
        }

        public void AddActionTime(int delta)
        {
            // The AI share is added only if the fighter is AI-controlled at the moment of the
            // call, so a change of control mid-battle splits the totals between the two.
            ActionTime += delta;
            MyBattleReport.TotalActionTime += delta;
            if (IsAiControlled)
            {
                MyBattleReport.TotalAiActionTime += delta;
            }
        }

        public int GetRestHealingPercent(FighterAction action)
        {
            // Rest5 heals 5% and Rest10 heals 15%, each plus RestBonus; for example, RestBonus 3
            // gives 8 and 18. Any other action heals 0.
            switch (action)
            {
                case FighterAction.Rest5:
                    return 5 + RestBonus;
                case FighterAction.Rest10:
                    return 15 + RestBonus;
                default:
                    return 0;
            }
        }

        public void SetIsGuarding(bool value)
        {
            IsGuarding = value;
        }

        public void SetHealth(int value)
        {
            // Only the upper bound is clamped, so Health and HealthPercent can go negative. For
            // example, 45 of 60 gives 75%.
            Health = value > MaxHealth ? MaxHealth : value;
            HealthPercent = (Health * 100) / MaxHealth;
        }

        public float GetHitChance(WeaponItem weapon)
        {
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            // Magic weapons use Magic even when ranged; other ranged weapons use Aim and melee
            // weapons use Attack.
            if (weapon.UsesMagicStat)
            {
                return Magic;
            }

            if (weapon.IsRanged)
            {
                return Aim;
            }

            return Attack;
        }

        public float GetDefenseChance(WeaponItem weapon)
        {
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            // Mirrors GetHitChance: the defender meets a magic attack with Magic, a ranged one
            // with Deflect and a melee one with Defense.
            if (weapon.UsesMagicStat)
            {
                return Magic;
            }

            if (weapon.IsRanged)
            {
                return Deflect;
            }

            return Defense;
        }

        public bool IsFriend(FighterInstance other)
        {
            // Compares team ids only, so a fighter counts as its own friend.
            return TeamId == other.TeamId;
        }

        public bool IsEnemy(FighterInstance other)
        {
            return TeamId != other.TeamId;
        }

        public FighterAction GetUseWeapon(WeaponItem weapon, bool isAltAttack = false)
        {
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            // The weapon is matched against the hands with ==, main hand first. A weapon held in
            // neither hand throws.
            if (weapon == MainHand)
            {
                return isAltAttack ? FighterAction.UseMainHand_Alt : FighterAction.UseMainHand;
            }

            if (weapon == Offhand)
            {
                return isAltAttack ? FighterAction.UseOffhand_Alt : FighterAction.UseOffhand;
            }

            throw new Exception("Weapon not found on this fighter!");
        }

        /// <summary>
        /// Walks in a straight line along Facing from MyLoc and returns the farthest reachable
        /// node; steps counts the nodes moved. With no location, or a first neighbor that is
        /// missing or blocked, it returns null with 0 steps. Further nodes are taken while they are
        /// open and steps is below MaxDashSteps, so a maximum of 3 allows at most 3 steps.
        /// </summary>
        public BattleNode GetCombatDashTarget(bool twoTileRange, out int steps)
        {
            if (MyLoc == null)
            {
                steps = 0;
                return null;
            }

            BattleNode finalNode = MyLoc.GetNeighbor(Facing);
            if (finalNode == null || finalNode.IsBlocked)
            {
                steps = 0;
                return null;
            }

            int maxDashSteps = MaxDashSteps;
            steps = 1;
            while (steps < maxDashSteps)
            {
                BattleNode nextNode = finalNode.GetNeighbor(Facing);
                if (nextNode == null || nextNode.IsBlocked)
                {
                    break;
                }

                // With two-tile reach, the dash stops before a node whose next tile holds a
                // fighter, leaving the dasher two tiles from that fighter. The first step is not
                // checked this way.
                if (twoTileRange)
                {
                    BattleNode testNode = nextNode.GetNeighbor(Facing);
                    if (testNode != null && testNode.Fighter != null)
                    {
                        break;
                    }
                }

                finalNode = nextNode;
                steps++;
            }

            return finalNode;
        }

        public bool CanCombatDash(WeaponItem weapon)
        {
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            // Same hand lookup as GetUseWeapon, but returns the cached per-hand dash flag.
            if (weapon == MainHand)
            {
                return CanCombatDashMain;
            }

            if (weapon == Offhand)
            {
                return CanCombatDashOffhand;
            }

            throw new Exception("Invalid weapon");
        }

        public float GetFlankingBonus(FighterInstance target, bool isAttackMagical)
        {
            // When both face the same way, the attacker gains 8 (16 for a Rogue) and guarding is
            // ignored.
            if (target.Facing == Facing)
            {
                return Type != FighterType.Rogue ? 8f : 16f;
            }

            // Magical attacks skip the guard-mode bonus but still face the target's GuardBonus.
            float guardBonus = !isAttackMagical && target.IsGuarding ? GUARD_MODE_BONUS : 0;
            guardBonus += target.GuardBonus;

            // Facing each other subtracts the full guard value; any other angle gives 4 (8 for a
            // Rogue) minus half of it. For example, a non-Rogue against a guarding target with
            // GuardBonus 3 has a guard value of 13: head-on gives -13, from the side 4 - 6.5 =
            // -2.5.
            if (Facing.Inverse() == target.Facing)
            {
                return -guardBonus;
            }

            float attackBonus = Type == FighterType.Rogue ? 8f : 4f;
            return attackBonus - (guardBonus / 2);
        }

        public float GetResist(EnchantType enchant)
        {
            switch (enchant)
            {
                case EnchantType.Fire: return ResistFire;
                case EnchantType.Frost: return ResistFrost;
                case EnchantType.Lightning: return ResistLightning;
                case EnchantType.Poison: return ResistPoison;
                case EnchantType.Disease: return ResistDisease;
                case EnchantType.Holy: return ResistHoly;
                // Any other enchant type has no resist.
                default: return 0f;
            }
        }

        public bool CanKnockback(WeaponItem weapon)
        {
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            if (weapon == MainHand)
            {
                return CanKnockbackMain;
            }

            if (weapon == Offhand)
            {
                return CanKnockbackOffhand;
            }

            throw new Exception("Invalid weapon");
        }

        /// <summary>
        /// Refills and returns the same object on every call, so a result held from an earlier call
        /// is overwritten by the next one.
        /// </summary>
        internal FighterInstanceData GetInstanceData()
        {
            _state.PopulateFrom(this);
            return _state;
        }

        public override string ToString()
        {
            return MyFighter.ToString();
        }
    }
}
