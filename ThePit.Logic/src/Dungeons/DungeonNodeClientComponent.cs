/*
 * Tracks which squad holds which numbered slot in one dungeon node on the client, along with the
 * node's four path statuses and a display status. Two dictionaries map slot to squad and squad to
 * slot, and every set or clear updates both so they stay mirrors. Each placed squad's
 * Client.LastPositionTracker points back to the component that holds it, so a squad sits in at
 * most one tracker. SetPosition requires the squad to be unlinked, and ClearPosition requires it
 * to be linked here, so a squad must be cleared from its old node before it is placed in a new
 * one.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
    public class DungeonNodeClientComponent
    {
        /// <summary>
        /// Named slots. The player's own squads search from slot 2, so slots 2 to 5 are theirs
        /// before the other players' slots that start at 6.
        /// </summary>
        public enum EPosition
        {
            PlayerOther4 = 5,
        }

        public readonly DungeonNode Node;

        public DungeonNodePathStatus PathStatusNorth;
        public DungeonNodePathStatus PathStatusSouth;
        public DungeonNodePathStatus PathStatusEast;
        public DungeonNodePathStatus PathStatusWest;

        /// <summary>
        /// Kept in step with _positionBySquad: every add or remove below touches both maps, so a
        /// slot and its squad always appear in both or in neither.
        /// </summary>
        private readonly Dictionary<int, PitSquad> _squadByPosition = new Dictionary<int, PitSquad>();
        private readonly Dictionary<PitSquad, int> _positionBySquad = new Dictionary<PitSquad, int>();

        private DungeonNodeStatus _status;

        public DungeonNodeClientComponent(DungeonNode node)
        {
            Node = node;
        }

        public bool HasPosition(PitSquad squad)
        {
            if (squad == null) throw new ArgumentNullException("squad");

            return _positionBySquad.ContainsKey(squad);
        }
        public bool TryGetPosition(PitSquad squad, out int position)
        {
            if (squad == null) throw new ArgumentNullException("squad");

            return _positionBySquad.TryGetValue(squad, out position);
        }
        public PitSquad GetSquadAtPosition(int position)
        {
            PitSquad squad;
            _squadByPosition.TryGetValue(position, out squad);
            return squad;
        }

        /// <summary>
        /// Starts at slot 2 for the player's own squads or slot 6 for others, then walks up past
        /// occupied slots and, when the node has a resource, past resource slots (3, 7, 9). For
        /// example, with isMine, slot 2 taken and a resource present, it skips 2 and 3 and returns
        /// 4. There is no upper bound.
        /// </summary>
        public int GetNextOpenPosition(bool isMine)
        {
            int position = isMine ? 2 : 6;

            while (_squadByPosition.ContainsKey(position) || (Node.Resource != null && IsResourcePosition(position))) position++;
            return position;
        }
        /// <summary>
        /// Returns the first candidate, in the caller's order, that has no squad in it. Unlike
        /// GetNextOpenPosition, it does not skip resource slots. With no free candidate, or an
        /// empty sequence, it yields -1 and false.
        /// </summary>
        public bool TryGetOpenPosition(IEnumerable<int> tests, out int position)
        {
            foreach (var test in tests)
            {
                if (_squadByPosition.ContainsKey(test)) continue;
                
                position = test;
                return true;
            }
            
            position = -1;
            return false;
        }

        public int ClearPosition(PitSquad squad)
        {
            if (squad == null) throw new ArgumentNullException("squad");
            // Only the tracker the squad is linked to may clear it; a squad linked elsewhere
            // throws before anything changes.
            if (squad.Client.LastPositionTracker != this) throw new Exception(squad + " is not linked to this tracker");

            int position;
            if (!_positionBySquad.TryGetValue(squad, out position)) throw new Exception(squad + " did not have a position assigned");

            // Unlinking the squad and removing it from both maps together keeps the two
            // dictionaries and the back-link consistent.
            squad.Client.LastPositionTracker = null;
            _squadByPosition.Remove(position);
            _positionBySquad.Remove(squad);

            return position;
        }
        /// <summary>
        /// Clears by slot instead of by squad; an empty slot throws rather than returning null.
        /// </summary>
        public PitSquad ClearPosition(int position)
        {
            PitSquad squad;
            _squadByPosition.TryGetValue(position, out squad);
            if (squad == null) throw new Exception("Position " + position + " is already null");
            if (squad.Client.LastPositionTracker != this) throw new Exception(squad + " is not linked to this tracker");

            squad.Client.LastPositionTracker = null;
            _squadByPosition.Remove(position);
            _positionBySquad.Remove(squad);

            return squad;
        }
        public void SetPosition(PitSquad squad, int position)
        {
            if (squad == null) throw new ArgumentNullException("squad");

            // A negative position means "remove": it goes through ClearPosition, which throws if
            // the squad is not linked here or has no slot.
            if (position >= 0)
            {
                if (_squadByPosition.ContainsKey(position)) throw new Exception("Position " + position + " already has " + squad);
                // The squad must first be cleared from any other node's tracker; placing it in two
                // nodes at once is refused.
                if (squad.Client.LastPositionTracker != null) throw new Exception(squad + " is linked to another tracker");

                squad.Client.LastPositionTracker = this;
                _squadByPosition[position] = squad;
                _positionBySquad[squad] = position;
            }
            else ClearPosition(squad);
        }
        /// <summary>
        /// Unlinks every squad's back-link first, then empties both maps, so no squad is left
        /// pointing at this cleared tracker.
        /// </summary>
        public void ClearAllPositions()
        {
            foreach (var squad in _squadByPosition.Values)
            {
                if (squad == null) continue;

                squad.Client.LastPositionTracker = null;
            }
            _squadByPosition.Clear();
            _positionBySquad.Clear();
        }

        public DungeonNodeStatus Status
        {
            get { return _status; }
            set
            {
                // Only a real change notifies the node, so assigning the same status again does
                // not trigger a layout refresh.
                if (_status == value) return;
                _status = value;
                Node.OnLayoutChanged(false);
            }
        }
        /// <summary>
        /// Each node computes only its south and east edges and copies them into the neighbour's
        /// north and west, so every shared edge is computed once, from one side. North and west are
        /// set here only when there is no neighbour that way; otherwise they come from that
        /// neighbour's own refresh.
        /// </summary>
        public void RefreshDisplayStatus(PitGuild myGuild)
        {
            PathStatusSouth = Node.GetPathStatus(Node.S, myGuild);
            if (Node.S != null) Node.S.Client.PathStatusNorth = PathStatusSouth;

            PathStatusEast = Node.GetPathStatus(Node.E, myGuild);
            if (Node.E != null) Node.E.Client.PathStatusWest = PathStatusEast;

            if (Node.N == null) PathStatusNorth = DungeonNodePathStatus.Blocked;
            if (Node.W == null) PathStatusWest = DungeonNodePathStatus.Blocked;
        }

        /// <summary>
        /// Slots 3, 7 and 9 are reserved for a node's resource; GetNextOpenPosition skips them only
        /// when the node has one.
        /// </summary>
        public static bool IsResourcePosition(int position)
        {
            switch (position)
            {
                case 3: return true;
                case 7: return true;
                case 9: return true;
            }

            return false;
        }
    }
}
