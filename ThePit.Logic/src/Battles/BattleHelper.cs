/*
 * Supplies the grid-battle rules used to resolve and plan fighter turns: roll modifiers for
 * attacks, heals and haste, choosing what a weapon would hit along a facing direction, whether a
 * step or push is legal, and the candidate actions a fighter may take. Targeting and most special
 * actions rest on GetFirstFighterInDirection, which walks a straight line of BattleNode neighbors.
 * GetBattleActions yields BattleAction records lazily and shares one exclusion set across its
 * stages, so earlier kinds of action claim a destination node before later kinds can.
 * BattlePathfinder searches from the goal back to the start, keeps its scores on the nodes
 * themselves and resets them after every search.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Battles
{
    /// <summary>
    /// Holds no state besides a constant; every method works only on the fighters, nodes and
    /// weapons passed to it.
    /// </summary>
    public static class BattleHelper
    {
        /// <summary>Shadow steps can get around walls or not.</summary>
        private const Boolean WALLS_BLOCK_SHADOWSTEP = false;

        /// <summary>
        /// Builds the roll for a heal. Luck here adds the target's luck to the attacker's rather
        /// than subtracting it as GetAttackMods does, and no defense, evasion or resist is applied.
        /// </summary>
        public static void GetHealAttackMods(
            FighterInstance attacker, FighterInstance target, WeaponItem weapon, Boolean isDualWield,
            Int32 baseRoll, out Single luck, out Single hitChance, out Single finalRoll)
        {
            luck = attacker.Luck + target.Luck;
            hitChance = attacker.GetHitChance(weapon);
            if (isDualWield) hitChance -= attacker.DualWieldPenalty;
            finalRoll = (baseRoll + luck + hitChance);
            // Floors the result at 1, so a heal roll is never zero or negative; e.g. baseRoll 3,
            // luck -2 and hitChance -5 give -4, which becomes 1.
            if (finalRoll <= 1) finalRoll = 1;
        }

        /// <summary>
        /// Performs the same computation as GetHealAttackMods, step for step, behind a separate
        /// entry point for haste.
        /// </summary>
        public static void GetHasteAttackMods(
            FighterInstance attacker, FighterInstance target, WeaponItem weapon, Boolean isDualWield,
            Int32 baseRoll, out Single luck, out Single hitChance, out Single finalRoll)
        {
            luck = attacker.Luck + target.Luck;
            hitChance = attacker.GetHitChance(weapon);
            if (isDualWield) hitChance -= attacker.DualWieldPenalty;
            finalRoll = (baseRoll + luck + hitChance);
            if (finalRoll <= 1) finalRoll = 1;
        }

        /// <summary>
        /// Builds an attack roll and hands back each part through its own out parameter beside the
        /// total.
        /// </summary>
        public static void GetAttackMods(
            FighterInstance attacker, FighterInstance target, WeaponItem weapon,
            Boolean isDualWield, Boolean isVolley, Boolean hasPointBlankPenalty,
            Int32 baseRoll,
            out Single hitChance, out Single luck, out Single flank, out Single defense,
            out Single evasion, out Single resist, out Single finalRoll)
        {
            hitChance = attacker.GetHitChance(weapon);
            // Luck is the difference between the two fighters' luck here, unlike the heal and
            // haste versions, which add them.
            luck = attacker.Luck - target.Luck;
            flank = attacker.GetFlankingBonus(target, weapon.UsesMagicStat);
            defense = target.GetDefenseChance(weapon);
            evasion = target.Evasion;
            resist = target.GetResist(weapon.Enchant);

            // Each situational penalty lowers hitChance itself, so the returned hitChance already
            // includes them.
            if (isDualWield) hitChance -= attacker.DualWieldPenalty;
            if (hasPointBlankPenalty) hitChance -= attacker.PointBlankPenalty;
            if (isVolley) hitChance -= attacker.VolleyPenalty;
            // Not clamped, unlike the heal and haste rolls; e.g. base 10, hitChance 5, luck 1,
            // flank 2, defense 4, evasion 3 and resist 2 give 9, and large defenses can drive the
            // total below zero.
            finalRoll = baseRoll + hitChance + luck + flank - defense - evasion - resist;
        }

        /// <summary>
        /// Aims from the attacker's current node.
        /// </summary>
        public static FighterInstance GetAttackTarget(
            FighterInstance attacker, WeaponItem weapon, Direction facingDir,
            out Boolean volleyPenalty, out Boolean pointBlankPenalty)
        {
            return GetAttackTarget(attacker, attacker.MyLoc, weapon, facingDir, out volleyPenalty, out pointBlankPenalty);
        }

        /// <summary>
        /// Picks what a weapon would affect from myLoc facing facingDir and reports whether a
        /// volley or point-blank penalty applies. myLoc is a parameter, so a position other than
        /// the attacker's own node can be tested.
        /// </summary>
        public static FighterInstance GetAttackTarget(
            FighterInstance attacker, BattleNode myLoc, WeaponItem weapon, Direction facingDir,
            out Boolean volleyPenalty, out Boolean pointBlankPenalty)
        {
            // Without a weapon or a position there is nothing to aim at, and both flags are false.
            if (weapon == null || myLoc == null)
            {
                volleyPenalty = false;
                pointBlankPenalty = false;
                return null;
            }

            var attackerTeamId = attacker.TeamId;

            // Melee weapons never carry volley or point-blank penalties.
            if (!weapon.IsRanged)
            {
                volleyPenalty = false;
                pointBlankPenalty = false;
                
                var forward = myLoc.GetNeighbor(facingDir);
                // && binds tighter than ||, so this reads !CanHeal || (OutOfHealMana &&
                // IsAiControlled): a plain melee weapon, or an AI healer with no heal mana, simply
                // strikes whatever is ahead.
                if (!weapon.CanHeal || attacker.OutOfHealMana && attacker.IsAiControlled)
                {
                    if (forward == null) return null;
                    // A two-tile weapon reaches one node further only when the first node is empty
                    // and not naturally blocked; the occupant of the second node is returned
                    // whichever team it is on.
                    if (forward.Fighter == null && !forward.IsNaturalBlocked && weapon.IsTwoTileRange)
                        forward = forward.GetNeighbor(facingDir);

                    return forward?.Fighter;
                }

                // A healing melee weapon with nobody ahead heals its wielder.
                if (forward?.Fighter == null) return attacker;

                var forwardFighter = forward.Fighter;
                // Prefers self-healing when the friend ahead is unhurt and the attacker is hurt;
                // otherwise the fighter ahead is chosen, even if it is an enemy.
                return forwardFighter.TeamId == attackerTeamId && !forwardFighter.IsHurt && attacker.IsHurt ? attacker : forwardFighter;
            }

            // Volley weapons, archers and AI types at or above Officer can shoot past fighters
            // and walls. They look first for a hurt friend, then a friend that needs haste, then
            // an enemy.
            if (weapon.CanVolley
                || attacker.Type == FighterType.Archer
                || attacker.AiType >= FighterAiType.Officer)
            {
                // 1) heal
                if (weapon.CanHeal &&
                    (attacker.HasHealMana || !attacker.IsAiControlled))
                {
                    // Searches past walls and fighters for the first hurt friend on the line.
                    var healTarget = GetFirstFighterInDirection(
                        attackerTeamId,
                        friendsOnly: true, enemiesOnly: false, injuredOnly: true,
                        myLoc, facingDir, stopAtNaturalBlockedNode: false,
                        out volleyPenalty);

                    if (healTarget != null)
                    {
                        // Heals are never penalised, so the passed-block flag written by the
                        // search is overwritten.
                        volleyPenalty = false;
                        pointBlankPenalty = false;
                        return healTarget;
                    }
                }

                // 2) haste
                if (weapon.CanHaste)
                {
                    // Only the first friend on the line is considered; if that one does not need
                    // haste, no friend further along is checked.
                    var hasteTarget = GetFirstFighterInDirection(
                        attackerTeamId,
                        friendsOnly: true, enemiesOnly: false, injuredOnly: false,
                        myLoc, facingDir, stopAtNaturalBlockedNode: false,
                        out volleyPenalty);

                    if (hasteTarget != null && hasteTarget.NeedsHaste)
                    {
                        volleyPenalty = false;
                        pointBlankPenalty = false;
                        return hasteTarget;
                    }
                }

                // 3) ranged attack
                var target = GetFirstFighterInDirection(
                    attackerTeamId,
                    friendsOnly: false, enemiesOnly: true, injuredOnly: false,
                    myLoc, facingDir, stopAtNaturalBlockedNode: false,
                    out volleyPenalty);

                // volleyPenalty is left as the search set it: true when the line to this enemy
                // crossed a natural block or another fighter.
                if (target != null)
                {
                    // An adjacent non-magic shot takes the point-blank penalty unless the weapon
                    // allows point-blank; magic weapons never take it.
                    pointBlankPenalty = !weapon.CanPointBlank
                                        && !weapon.UsesMagicStat
                                        && myLoc.IsNeighbor(target.MyLoc);
                    return target;
                }
            }

            // Reached when no long-range rule applied or its searches found nothing; this fallback
            // never has a volley penalty.
            volleyPenalty = false;

            // otherwise, target the closest fighter, where each team is equal
            var fighter = GetFirstFighterInDirection(
                attackerTeamId,
                friendsOnly: false, enemiesOnly: false, injuredOnly: false,
                myLoc, facingDir, stopAtNaturalBlockedNode: true,
                out var passedBlockedNode);

            // The search stops at the first natural block, so an empty result means nobody is
            // visible before a wall or the grid edge.
            if (fighter == null)
            {
                pointBlankPenalty = false;

                // With no one in sight, a weapon that can heal targets its wielder when it has
                // mana or is player-controlled; otherwise there is no target.
                return weapon.CanHeal && (attacker.HasHealMana || !attacker.IsAiControlled) ? attacker : null;
            }

            // 1) heal
            if (weapon.CanHeal && (attacker.HasHealMana || !attacker.IsAiControlled))
            {
                // With a healing weapon, point-blank applies only when the adjacent fighter is an
                // enemy.
                pointBlankPenalty = !weapon.CanPointBlank
                                    && fighter.TeamId != attackerTeamId
                                    && !weapon.UsesMagicStat
                                    && myLoc.IsNeighbor(fighter.MyLoc);

                // Uses the same self-heal preference as the melee case.
                return fighter.TeamId == attackerTeamId && !fighter.IsHurt && attacker.IsHurt ? attacker : fighter;
            }

            // 2) attack
            pointBlankPenalty = !weapon.CanPointBlank && !weapon.UsesMagicStat && myLoc.IsNeighbor(fighter.MyLoc);
            // Any team can be returned here, because the search above did not filter by team.
            return fighter;
        }

        /// <summary>
        /// Counts nodes from node along dir up to and including the first node whose IsBlocked is
        /// set, and sets impact to that node. If the grid edge comes first, impact is null and the
        /// count includes the missing step. E.g. two open nodes then a wall give 3 with impact on
        /// the wall, and a blocked neighbor gives 1.
        /// </summary>
        public static Int32 GetDistanceToImpact(BattleNode node, Direction dir, out BattleNode impact)
        {
            var distance = 1;
            impact = node.GetNeighbor(dir);
            while (impact != null && !impact.IsBlocked)
            {
                distance += 1;
                impact = impact.GetNeighbor(dir);
            }

            return distance;
        }

        /// <summary>
        /// Decides whether a fighter of teamId can step from source in dir, pushing an occupant one
        /// node further along dir if needed.
        /// </summary>
        public static Boolean CanMove(BattleNode source, Direction dir, Int32 teamId, out Boolean isPush)
        {
            var node = source.GetNeighbor(dir);
            // Natural blocks stop movement outright; a fighter standing on the node is handled
            // below as a push.
            if (node == null || node.IsNaturalBlocked)
            {
                isPush = false;
                return false;
            }

            if (node.Fighter == null)
            {
                isPush = false;
                return true;
            }

            var pushDestination = node.GetNeighbor(dir);
            // The pushed fighter needs an unblocked node beyond it, and the grid edge counts as no
            // room.
            if (pushDestination == null || pushDestination.IsBlocked)
            {
                isPush = false;
                return false;
            }

            // isPush is true even when the result is false because the occupant is an enemy in
            // plate armor.
            isPush = true;
            // Allies can always be pushed; enemies can be pushed only when they are not wearing
            // plate.
            return node.Fighter.TeamId == teamId || node.Fighter.Armor.Type != ArmorType.Plate;
        }

        /// <summary>
        /// Lists the candidate actions for a fighter. The sequence is lazy, so nothing is computed
        /// until it is enumerated.
        /// </summary>
        public static IEnumerable<BattleAction> GetBattleActions(this FighterInstance fighter)
        {
            // Each call gets its own exclusion set, so separate enumerations do not interfere.
            return GetBattleActions(fighter, new HashSet<BattleNode>());
        }

        /// <summary>
        /// Yields moves and dashes, then (outside AI tutorial turns) blinks, evades, shadow steps
        /// and taunts, in that order. excluded holds every destination already offered, so a node
        /// reachable several ways appears only under the earliest kind.
        /// </summary>
        private static IEnumerable<BattleAction> GetBattleActions(FighterInstance fighter, HashSet<BattleNode> excluded)
        {
            var myLoc = fighter.MyLoc;
            var facingDir = fighter.Facing;
            // move
            var teamId = fighter.TeamId;

            // A move's node is claimed even when the move is a push into an occupied node.
            if (CanMove(myLoc, Direction.N, teamId, out var isPushN))
            {
                excluded.Add(myLoc.N);
                // Pushing adds 2 to the cost for everyone except Paladins; e.g. MoveSpeed 1 gives
                // 1 for a plain step and 3 for a push.
                var cost = fighter.Type != FighterType.Paladin && isPushN
                    ? 2 + fighter.MoveSpeed
                    : fighter.MoveSpeed;
                yield return new BattleAction(FighterAction.MoveN, myLoc.N, fighter, null, cost);
            }
            if (CanMove(myLoc, Direction.S, teamId, out var isPushS))
            {
                excluded.Add(myLoc.S);
                var cost = fighter.Type != FighterType.Paladin && isPushS
                    ? 2 + fighter.MoveSpeed
                    : fighter.MoveSpeed;
                yield return new BattleAction(FighterAction.MoveS, myLoc.S, fighter, null, cost);
            }
            if (CanMove(myLoc, Direction.E, teamId, out var isPushE))
            {
                excluded.Add(myLoc.E);
                var cost = fighter.Type != FighterType.Paladin && isPushE
                    ? 2 + fighter.MoveSpeed
                    : fighter.MoveSpeed;
                yield return new BattleAction(FighterAction.MoveE, myLoc.E, fighter, null, cost);
            }
            if (CanMove(myLoc, Direction.W, teamId, out var isPushW))
            {
                excluded.Add(myLoc.W);
                var cost = fighter.Type != FighterType.Paladin && isPushW
                    ? 2 + fighter.MoveSpeed
                    : fighter.MoveSpeed;
                yield return new BattleAction(FighterAction.MoveW, myLoc.W, fighter, null, cost);
            }
            // dash
            var facingNode = myLoc.GetNeighbor(facingDir);
            // Dashes run straight ahead. The facing neighbor is the ordinary move, so the first
            // dash target is two nodes away.
            if (!IsBlocked(facingNode))
            {
                facingNode = facingNode.GetNeighbor(facingDir);

                var step = 2;
                var maxSteps = fighter.MaxDashSteps;

                // Stops at the first blocked or off-grid node, so a dash never passes over
                // anything.
                while (!IsBlocked(facingNode))
                {
                    // A node already claimed is skipped, but the scan continues beyond it.
                    if (excluded.Add(facingNode))
                    {
                        var action = GetDashAction(step);
                        // The cost is MoveSpeed plus whatever GetMoveDistance gives for this dash
                        // action.
                        var moveCost = fighter.MoveSpeed + action.GetMoveDistance();
                        yield return new BattleAction(action, facingNode, fighter, null, moveCost);
                    }
                    // Pre-increment: with MaxDashSteps 4, nodes at distances 2, 3 and 4 are
                    // offered and then the loop ends.
                    if (++step > maxSteps) break;
                    facingNode = facingNode.GetNeighbor(facingDir);
                }
            }

            // AI fighters in a tutorial battle get only moves and dashes.
            if (fighter.Battle.IsTutorial && fighter.IsAiControlled)
                yield break;

            // teleport n e w
            if (fighter.Type.CanCombatBlink() && fighter.SpecialActionsRemaining > 0)
            {
                // Blinks jump 2 to 5 nodes in each of the four directions and, unlike dashes, skip
                // over blocked nodes instead of stopping at them; they take BattleAction's default
                // cost of 1.
                foreach (var direction in PitConstants.QuadDirections)
                {
                    var node = myLoc.GetNeighbor(direction);
                    // Only a missing first neighbor ends a direction early; a blocked first
                    // neighbor is jumped.
                    if (node == null)
                        continue;
                    node = node.GetNeighbor(direction);
                    var distance = 2;
                    while (node != null)
                    {
                        // ReSharper disable once InvertIf
                        if (!node.IsBlocked && excluded.Add(node))
                            yield return new BattleAction(GetBlinkAction(distance, direction), node, fighter);
                        // Distance 5 is the last one offered.
                        if (++distance > 5) break;
                        node = node.GetNeighbor(direction);
                    }
                }
            }

            // evade
            if (fighter.Type.CanCombatEvade())
            {
                foreach (var dir in PitConstants.QuadDirections)
                {
                    var node = myLoc.GetNeighbor(dir);

                    // The node being vaulted must exist, have no natural block and hold no enemy;
                    // an ally standing there does not stop the evade.
                    if (node == null || node.IsNaturalBlocked || node.Fighter != null && node.Fighter.TeamId != teamId)
                        continue;

                    node = node.GetNeighbor(dir);
                    // The landing node two away must be free and not already claimed by a move,
                    // dash or blink.
                    if (IsBlocked(node) || !excluded.Add(node)) continue;

                    var action = GetEvadeAction(dir);
                    var moveCost = fighter.MoveSpeed + action.GetMoveDistance();

                    yield return new BattleAction(action, node, fighter, null, moveCost);
                }
            }

            // shadow step
            if (fighter.Type.CanShadowStep() && fighter.SpecialActionsRemaining > 0)
            {
                // The target is the first enemy straight ahead, found through walls and other
                // fighters.
                var target = GetShadowStepTarget(fighter);

                if (target != null)
                {
                    var targetNode = target.MyLoc;

                    var nNode = targetNode.N;
                    var sNode = targetNode.S;
                    var eNode = targetNode.E;
                    var wNode = targetNode.W;

                    // Costs 2, or 0 when the fighter has a free move action.
                    var cost = fighter.FreeTurnMoveAction ? 0 : 2;

                    if (!IsBlocked(nNode) && excluded.Add(nNode)) // node can be null from GetNeighbor, IsBlocked handles that
                        yield return new BattleAction(FighterAction.ShadowStepN, nNode, fighter, target, cost);

                    if (!IsBlocked(sNode) && excluded.Add(sNode))
                        yield return new BattleAction(FighterAction.ShadowStepS, sNode, fighter, target, cost);

                    if (!IsBlocked(eNode) && excluded.Add(eNode))
                        yield return new BattleAction(FighterAction.ShadowStepE, eNode, fighter, target, cost);

                    if (!IsBlocked(wNode) && excluded.Add(wNode))
                        yield return new BattleAction(FighterAction.ShadowStepW, wNode, fighter, target, cost);
                }
            }

            // taunt
            if (fighter.Type.CanTaunt() && fighter.SpecialActionsRemaining > 0)
            {
                var target = GetTauntTarget(fighter);

                // No taunt is offered against a Warrior.
                if (target != null && target.Type != FighterType.Warrior)
                {
                    var targetNode = target.MyLoc;

                    var nNode = targetNode.N;
                    var sNode = targetNode.S;
                    var eNode = targetNode.E;
                    var wNode = targetNode.W;
                    var targetDir = target.Facing;

                    // Uses the same cost rule as shadow step.
                    var cost = fighter.FreeTurnMoveAction ? 0 : 2;

                    // Each side of the target is offered except the one it faces. Only null is
                    // checked, so a blocked or occupied side can still be offered.
                    if (nNode != null && targetDir != Direction.N && excluded.Add(nNode))
                        yield return new BattleAction(FighterAction.TauntN, nNode, fighter, target, cost);

                    if (sNode != null && targetDir != Direction.S && excluded.Add(sNode))
                        yield return new BattleAction(FighterAction.TauntS, sNode, fighter, target, cost);

                    if (eNode != null && targetDir != Direction.E && excluded.Add(eNode))
                        yield return new BattleAction(FighterAction.TauntE, eNode, fighter, target, cost);

                    if (wNode != null && targetDir != Direction.W && excluded.Add(wNode))
                        yield return new BattleAction(FighterAction.TauntW, wNode, fighter, target, cost);
                }
            }
        }

        /// <summary>
        /// Treats a missing node as blocked, which lets the line walkers above run off the grid
        /// without a separate null test.
        /// </summary>
        public static Boolean IsBlocked(BattleNode node)
        {
            return node == null || node.IsBlocked;
        }

        /// <summary>
        /// Null-tolerant wrapper: a missing fighter is never an enemy.
        /// </summary>
        public static Boolean IsEnemy(FighterInstance other, FighterInstance myFighter)
        {
            return other != null && other.IsEnemy(myFighter);
        }

        public static Boolean HasEnemy(BattleNode node, FighterInstance myFighter)
        {
            return node != null && node.HasEnemy(myFighter);
        }

        /// <summary>
        /// A missing fighter is never an injured friend, and the fighter must need healing from
        /// others as well as be friendly.
        /// </summary>
        public static Boolean IsInjuredFriend(FighterInstance other, FighterInstance myFighter)
        {
            return other != null && other.NeedsHealingOther && other.IsFriend(myFighter);
        }

        public static Boolean HasInjuredFriend(BattleNode node, FighterInstance myFighter)
        {
            return node != null && node.HasInjuredFriend(myFighter);
        }

        /// <summary>
        /// Runs the same query as GetTauntTarget: the first enemy along the facing, found through
        /// walls and fighters.
        /// </summary>
        public static FighterInstance GetShadowStepTarget(FighterInstance fighter)
        {
            return GetFirstFighterInDirection(
                fighter.TeamId,
                friendsOnly: false, enemiesOnly: true, injuredOnly: false,
                fighter.MyLoc, fighter.Facing, stopAtNaturalBlockedNode: false, passedBlockedNode: out _);
        }

        public static FighterInstance GetTauntTarget(FighterInstance fighter)
        {
            return GetFirstFighterInDirection(
                fighter.TeamId,
                friendsOnly: false, enemiesOnly: true, injuredOnly: false,
                fighter.MyLoc, fighter.Facing, stopAtNaturalBlockedNode: false, passedBlockedNode: out _);
        }

        /// <summary>
        /// Walks outward from the neighbor of source along dir and returns the first fighter that
        /// passes the filters, or null at the grid edge. passedBlockedNode becomes true on crossing
        /// a natural block or a skipped fighter, and also when the returned fighter stands on a
        /// natural block.
        /// </summary>
        public static FighterInstance GetFirstFighterInDirection(
            Int32 myTeamId, Boolean friendsOnly, Boolean enemiesOnly, Boolean injuredOnly,
            BattleNode source, Direction dir,
            Boolean stopAtNaturalBlockedNode, out Boolean passedBlockedNode)
        {
            passedBlockedNode = false;

            var node = source.GetNeighbor(dir);
            while (node != null)
            {
                if (node.IsNaturalBlocked)
                {
                    // With stopAtNaturalBlockedNode set, a natural block ends the search with no
                    // result, even if a fighter stands on that node.
                    if (stopAtNaturalBlockedNode)
                        return null;
                    passedBlockedNode = true;
                }

                if (node.Fighter != null)
                {
                    var curr = node.Fighter;
                    // injuredOnly filters on IsHurt before team. With both team flags false any
                    // fighter matches, and with both true either team matches.
                    if (!injuredOnly || curr.IsHurt)
                    {
                        if (!enemiesOnly && !friendsOnly)
                            return curr;
                        if (enemiesOnly && curr.TeamId != myTeamId)
                            return curr;
                        if (friendsOnly && curr.TeamId == myTeamId)
                            return curr;
                    }

                    // A fighter that failed the filters is passed over and counted like a block;
                    // e.g. a search for enemies that passes an ally returns the enemy with the
                    // flag true.
                    passedBlockedNode = true;
                }

                node = node.GetNeighbor(dir);
            }

            return null;
        }

        /// <summary>
        /// Maps a dash length to its action; lengths outside 1 to 5 throw.
        /// </summary>
        public static FighterAction GetDashAction(Int32 steps)
        {
            switch (steps)
            {
                case 1: return FighterAction.Dash1;
                case 2: return FighterAction.Dash2;
                case 3: return FighterAction.Dash3;
                case 4: return FighterAction.Dash4;
                case 5: return FighterAction.Dash5;
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// This and the other direction mappings below throw EnumValueException for anything but N,
        /// S, E and W.
        /// </summary>
        public static FighterAction GetShadowStepAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return FighterAction.ShadowStepN;
                case Direction.S: return FighterAction.ShadowStepS;
                case Direction.E: return FighterAction.ShadowStepE;
                case Direction.W: return FighterAction.ShadowStepW;
                default: throw new EnumValueException();
            }

        }

        public static FighterAction GetTauntAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return FighterAction.TauntN;
                case Direction.S: return FighterAction.TauntS;
                case Direction.E: return FighterAction.TauntE;
                case Direction.W: return FighterAction.TauntW;
                default: throw new EnumValueException();
            }
        }

        /// <summary>
        /// Blink actions exist for distances 2 to 5. Other distances throw
        /// ArgumentOutOfRangeException, and other directions throw EnumValueException.
        /// </summary>
        public static FighterAction GetBlinkAction(Int32 step, Direction dir)
        {
            switch (step)
            {
                case 2:
                {
                    switch (dir)
                    {
                        case Direction.N: return FighterAction.BlinkN2;
                        case Direction.S: return FighterAction.BlinkS2;
                        case Direction.E: return FighterAction.BlinkE2;
                        case Direction.W: return FighterAction.BlinkW2;
                        default: throw new EnumValueException();
                    }
                }
                case 3:
                {
                    switch (dir)
                    {
                        case Direction.N: return FighterAction.BlinkN3;
                        case Direction.S: return FighterAction.BlinkS3;
                        case Direction.E: return FighterAction.BlinkE3;
                        case Direction.W: return FighterAction.BlinkW3;
                        default: throw new EnumValueException();
                    }
                }
                case 4:
                {
                    switch (dir)
                    {
                        case Direction.N: return FighterAction.BlinkN4;
                        case Direction.S: return FighterAction.BlinkS4;
                        case Direction.E: return FighterAction.BlinkE4;
                        case Direction.W: return FighterAction.BlinkW4;
                        default: throw new EnumValueException();
                    }
                }
                case 5:
                {
                    switch (dir)
                    {
                        case Direction.N: return FighterAction.BlinkN5;
                        case Direction.S: return FighterAction.BlinkS5;
                        case Direction.E: return FighterAction.BlinkE5;
                        case Direction.W: return FighterAction.BlinkW5;
                        default: throw new EnumValueException();
                    }
                }
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static FighterAction GetEvadeAction(Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return FighterAction.EvadeN;
                case Direction.S: return FighterAction.EvadeS;
                case Direction.E: return FighterAction.EvadeE;
                case Direction.W: return FighterAction.EvadeW;
                default: throw new EnumValueException();
            }
        }
    }

    /// <summary>
    /// Immutable description of one candidate action: what is done, the destination node, who acts,
    /// an optional target and its cost.
    /// </summary>
    public class BattleAction
    {
        public readonly FighterAction Action;
        public readonly BattleNode Node;
        public readonly FighterInstance SourceFighter;
        public readonly FighterInstance TargetFighter;
        public readonly Int32 Cost;

        /// <summary>
        /// targetFighter defaults to null and cost defaults to 1, which is what blink actions
        /// receive.
        /// </summary>
        public BattleAction(
            FighterAction action,
            BattleNode node,
            FighterInstance sourceFighter,
            FighterInstance targetFighter = null,
            Int32 cost = 1)
        {
            Action = action;
            Node = node;
            SourceFighter = sourceFighter;
            TargetFighter = targetFighter;
            Cost = cost;
        }
    }

    /// <summary>
    /// A* search over the battle grid that answers only with the first step from start toward end.
    /// </summary>
    public class BattlePathfinder
    {
        /// <summary>
        /// When false, nodes holding fighters are impassable, except start itself; the default is
        /// true.
        /// </summary>
        public Boolean IgnoreFighters = true;
        /// <summary>
        /// The closed and open sets are reused across calls and emptied in GetNextStep's finally
        /// block.
        /// </summary>
        private readonly HashSet<BattleNode> _pathClosed = new HashSet<BattleNode>();
        private readonly HashSet<BattleNode> _pathOpen = new HashSet<BattleNode>();

        /// <summary>
        /// Searches backwards from end, so when start is reached its Parent is the neighbor one
        /// step nearer to end. G, F and Parent live on the nodes, so one search must finish before
        /// another begins on the same grid.
        /// </summary>
        public BattleNode GetNextStep(BattleNode start, BattleNode end)
        {
            if (start == null) throw new ArgumentNullException(nameof(start));
            if (end == null) throw new ArgumentNullException(nameof(end));
            // Equal nodes would leave no step to return.
            if (start == end) throw new Exception("start and end are the same");

            try
            {
                // end starts with the G of 0 left by the previous cleanup.
                _pathOpen.Add(end);

                // no inifinite loops
                var escape = 2048;
                // Caps expansion at 2048 nodes. If the cap or the open set runs out before start
                // is reached, start.Parent is returned as it stands, which can be null.
                while (escape-- > 0)
                {
                    // get smallest F from pathOpen
                    BattleNode current = null;
                    foreach (var node in _pathOpen)
                    {
                        // The == test makes ties go to the node met later in the set's enumeration
                        // order.
                        if (current == null || node.F < current.F || node.F == current.F)
                            current = node;
                    }

                    // path found or we're trapped (but if we're trapped we should not be called)
                    if (current == null || current == start) break;

                    // reorder paths
                    _pathOpen.Remove(current);
                    _pathClosed.Add(current);

                    // check neighbors
                    PathfindTest(current.N, current, start);
                    PathfindTest(current.S, current, start);
                    PathfindTest(current.E, current, start);
                    PathfindTest(current.W, current, start);
                }

                // The return value is read before the finally block runs, so the Parent reset does
                // not affect it. E.g. with start (0,0) and end (2,0) on open ground, end expands
                // to (1,0) with F 2, which expands to start, and (1,0) is returned.
                return start.Parent; // we are going backwards
            }
            finally
            {
                // Resets every touched node so the next search starts from zero scores and no
                // stale parents.
                ClearPathfinding(_pathClosed);
                ClearPathfinding(_pathOpen);

                _pathClosed.Clear();
                _pathOpen.Clear();
            }
        }

        private void PathfindTest(BattleNode neighbor, BattleNode current, BattleNode target)
        {
            // Natural blocks are always impassable.
            if (neighbor == null || neighbor.IsNaturalBlocked) return;
            // in non-PVP tutorials, ignore aiControlled fighters (but still target player)
            if (neighbor != target && !IgnoreFighters && neighbor.Fighter != null) return;

            // An open node is relinked only when this route is strictly shorter.
            if (_pathOpen.Contains(neighbor))
            {
                if (current.G + 1 < neighbor.G)
                {
                    neighbor.G = current.G + 1;
                    // F is G plus the Manhattan distance to start, the search's target; e.g. a
                    // neighbor at (3,1) with target (0,0) and G 2 gets F 6.
                    neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                    neighbor.Parent = current;
                }
            }
            else if (!_pathClosed.Contains(neighbor))
            {
                // A node seen for the first time gets its scores and parent and joins the open
                // set; closed nodes are never revisited.
                neighbor.G = current.G + 1;
                neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                neighbor.Parent = current;
                _pathOpen.Add(neighbor);
            }
        }

        private static void ClearPathfinding(IEnumerable<BattleNode> nodes)
        {
            foreach (var node in nodes)
            {
                node.G = 0;
                node.F = 0;
                node.Parent = null;
            }
        }
    }
}
