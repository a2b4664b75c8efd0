/*
 * Holds the fighters of one battle and keeps lookup indexes over them: by id, by team, by player
 * and by squad, plus the set of players on each team. Set replaces the whole fighter list and
 * rebuilds every index in one pass, then derives NonAiPlayerCount, IsPvP and IsSkullBattle from
 * the new indexes. The query methods only read these dictionaries. For an unknown key they return
 * null rather than an empty set. When the key is found they hand back the stored set itself, so a
 * caller that edits it changes the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    public class PitBattleFighters
    {
        /// <summary>
        /// Each player maps to the very set object stored in _playersByTeamId for that player's
        /// team, so teammates share one set; if one player has fighters on two teams, the fighter
        /// processed last decides which set is kept.
        /// </summary>
        private readonly Dictionary<PitPlayer, HashSet<PitPlayer>> _playersByTeamMember = new();
        private readonly Dictionary<int, HashSet<PitPlayer>> _playersByTeamId = new();
        private readonly Dictionary<int, HashSet<FighterInstance>> _fightersByTeamId = new();
        private readonly Dictionary<int, HashSet<PitSquad>> _squadsByTeamId = new();
        private readonly Dictionary<PitPlayer, HashSet<FighterInstance>> _fightersByPlayer = new();
        private readonly Dictionary<int, FighterInstance> _fightersById = new();
        private readonly Dictionary<PitSquad, HashSet<FighterInstance>> _fightersBySquad = new();

        /// <summary>
        /// Starts as an empty array so Count and Values work before the first Set.
        /// </summary>
        private FighterInstance[] _values = new FighterInstance[0];

        public int Count => _values.Length;
        public IEnumerable<FighterInstance> Values => _values;
        public IEnumerable<PitSquad> Squads => _fightersBySquad.Keys;
        public bool IsPvP { get; internal set; }
        public bool IsSkullBattle { get; internal set; }
        public int NonAiPlayerCount { get; private set; }

        public void Set(IEnumerable<FighterInstance> fighters)
        {
            // ToArray takes a snapshot, so later changes to the caller's sequence do not alter
            // Values or the indexes.
            _values = fighters.ToArray();

            // Every index is cleared here, so nothing from an earlier Set carries over into
            // Squads or GetSquadsOnTeam.
            _fightersBySquad.Clear();
            _squadsByTeamId.Clear();
            _playersByTeamMember.Clear();
            _playersByTeamId.Clear();
            _fightersByTeamId.Clear();
            _fightersByPlayer.Clear();
            _fightersById.Clear();

            foreach (var fighter in _values)
            {
                // If two fighters share an Id, the later one replaces the earlier in this map,
                // while _values still holds both.
                _fightersById[fighter.Id] = fighter;

                int teamId = fighter.TeamId;
                PitFighter pitFighter = fighter.MyFighter;
                PitPlayer player = pitFighter.Player;

                if (!_fightersByTeamId.TryGetValue(teamId, out HashSet<FighterInstance> number))
                {
                    number = new HashSet<FighterInstance>();
                    _fightersByTeamId[teamId] = number;
                }

                number.Add(fighter);

                HashSet<PitPlayer> hashSet;

                // This team set is filled with the player further down, after the squad handling,
                // at the same point the player is linked to it.
                if (!_playersByTeamId.TryGetValue(teamId, out hashSet))
                {
                    hashSet = new HashSet<PitPlayer>();
                    _playersByTeamId[teamId] = hashSet;
                }

                if (!_fightersByPlayer.TryGetValue(player, out HashSet<FighterInstance> fightersFromPlayer))
                {
                    fightersFromPlayer = new HashSet<FighterInstance>();
                    _fightersByPlayer[player] = fightersFromPlayer;
                }

                var squad = pitFighter.Squad;

                // Fighters without a squad are left out of both squad indexes, so a team with no
                // squads has no entry and GetSquadsOnTeam returns null for it.
                if (squad != null)
                {
                    if (!_fightersBySquad.TryGetValue(squad, out HashSet<FighterInstance> fightersFromSquad))
                    {
                        fightersFromSquad = new HashSet<FighterInstance>();
                        _fightersBySquad[squad] = fightersFromSquad;
                    }

                    fightersFromSquad.Add(fighter);

                    if (!_squadsByTeamId.TryGetValue(teamId, out HashSet<PitSquad> squadsFromTeam))
                    {
                        squadsFromTeam = new HashSet<PitSquad>();
                        _squadsByTeamId[teamId] = squadsFromTeam;
                    }

                    squadsFromTeam.Add(squad);
                }

                _playersByTeamMember[player] = hashSet;
                hashSet.Add(player);
                fightersFromPlayer.Add(fighter);
            }

            // Keys are unique, so this counts distinct human players, not fighters.
            NonAiPlayerCount = _playersByTeamMember.Keys.Count(o => !o.IsAI);

            // PvP means more than one team has at least one non-AI player: two human teams give 2
            // > 1, true; one human team against an AI team gives 1, false.
            IsPvP = _playersByTeamId.Values.Count(team => team.Any(player => !player.IsAI)) > 1;
            // Besides PvP, at least two teams must each hold a skull-ready fighter; those teams
            // need not be the ones with human players.
            IsSkullBattle = IsPvP && _fightersByTeamId.Values.Count(team => team.Any(fighter => fighter.IsSkullReady)) > 1;
        }

        public bool Contains(FighterInstance fighter)
        {
            // Matching is by Id only, so a different instance carrying a known Id still counts as
            // contained.
            return fighter != null && _fightersById.ContainsKey(fighter.Id);
        }

        public bool Contains(PitFighter fighter)
        {
            // The PitFighter's own Id is looked up among the FighterInstance ids used as keys in
            // Set.
            return fighter != null && _fightersById.ContainsKey(fighter.Id);
        }

        public bool HasActiveFighters(PitPlayer player)
        {
            if (player == null)
                return false;

            var fighters = GetFightersByPlayer(player);

            if (fighters != null)
                return fighters.Any(o => o.IsCombatActive);

            return false;
        }

        public bool HasAnyFighters(PitPlayer player)
        {
            // Unlike HasActiveFighters there is no null check here; Dictionary.ContainsKey throws
            // ArgumentNullException for a null key.
            return _fightersByPlayer.ContainsKey(player);
        }

        public HashSet<PitPlayer> GetPlayersOnTeam(PitPlayer player)
        {
            // TryGetValue leaves set null when the player is not in this battle, so callers must
            // handle null.
            _playersByTeamMember.TryGetValue(player, out var set);

            return set;
        }

        public HashSet<PitPlayer> GetPlayersOnTeam(int teamId)
        {
            _playersByTeamId.TryGetValue(teamId, out var set);

            return set;
        }

        public HashSet<FighterInstance> GetFightersOnTeam(int teamId)
        {
            _fightersByTeamId.TryGetValue(teamId, out var set);

            return set;
        }

        public HashSet<PitSquad> GetSquadsOnTeam(int teamId)
        {
            _squadsByTeamId.TryGetValue(teamId, out var set);

            return set;
        }

        public HashSet<FighterInstance> GetFightersByPlayer(PitPlayer player)
        {
            _fightersByPlayer.TryGetValue(player, out var set);

            return set;
        }

        public HashSet<FighterInstance> GetFightersBySquad(PitSquad squad)
        {
            _fightersBySquad.TryGetValue(squad, out var set);

            return set;
        }

        public FighterInstance Get(int id)
        {
            _fightersById.TryGetValue(id, out var fighter);

            return fighter;
        }
    }
}
