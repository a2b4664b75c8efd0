/*
 * Sends a squad's current action and timers to the client and, when the action changes, posts a
 * combat-log line. Set captures the action and the remaining protection time, and, for actions
 * where UseStatusTime holds, the total and remaining action time. Serialize and Deserialize carry
 * the two action-time floats only for those actions. Execute passes the values to the squad
 * state's ClientSet, then compares the old action with the new one. For squads the local player
 * owns or shares a node with, it fires a ShowCombatTextEventArgs whose text comes from
 * GetLocalActionMessage.
 */
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
    public class SetSquadStateCommand : ServerCommand
    {
        public int SquadId;

        public ThePit.Logic.Dungeons.SquadAction Action;

        public float ProtectionTimeRemainingSeconds;

        //only use when Action.UseStatusTime()
        public float ActionTimeTotalSeconds;

        //only use when Action.UseStatusTime()
        public float ActionTimeRemainingSeconds;


        public override byte TypeIdentityByte
        {
            get { return 41; }
        }


        protected override int GetCacheBufferSize()
        {
            // 4 bytes for SquadId, 1 for the action and room for three floats: 17, the most
            // Serialize can write.
            return 4 + 1 + 4 * 3;
        }

        public void Set(Dungeons.SquadState value)
        {
            this.Cache = null;

            this.SquadId = value.Squad.Id;

            this.Action = value.Action;

            this.ProtectionTimeRemainingSeconds = value.ProtectionTime.RemainingSeconds;

            // For other actions the two action-time fields keep their earlier values; Serialize
            // does not send them.
            if (this.Action.UseStatusTime())
            {
                this.ActionTimeTotalSeconds = value.ActionTime.TotalSeconds;
                this.ActionTimeRemainingSeconds = value.ActionTime.RemainingSeconds;
            }

            // Records Environment.TickCount, the milliseconds since system start, at the moment of
            // Set.
            this.LastSetTickCount = System.Environment.TickCount;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.SquadId);
            data.Write((byte)this.Action);
            data.Write(this.ProtectionTimeRemainingSeconds);
            // The reader decides whether the two floats follow from the action byte it has just
            // read, so this test must match the one in Deserialize.
            if (this.Action.UseStatusTime())
            {
                data.Write(this.ActionTimeTotalSeconds);
                data.Write(this.ActionTimeRemainingSeconds);
            }
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
            this.Action = (ThePit.Logic.Dungeons.SquadAction)data.GetByte();
            this.ProtectionTimeRemainingSeconds = data.GetFloat();
            if (this.Action.UseStatusTime())
            {
                this.ActionTimeTotalSeconds = data.GetFloat();
                this.ActionTimeRemainingSeconds = data.GetFloat();
            }
            else
            {
                // Zeroing keeps action times from an earlier message on this object out of
                // ClientSet.
                this.ActionTimeTotalSeconds = 0;
                this.ActionTimeRemainingSeconds = 0;
            }
        }

        public int LastSetTickCount = int.MinValue;

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var squad = client.Squads.Get(this.SquadId);
            if (squad == null)
            {
                squad = new Dungeons.PitSquad(false)
                {
                    Id = this.SquadId,
                };
                client.Squads.Add(squad);
            }

            var state = squad.State;
            // Captured before ClientSet replaces it, so the log step below can compare old and
            // new.
            var oldAction = state.Action;

            state.ClientSet(
                this.Action,
                this.ActionTimeTotalSeconds,
                this.ActionTimeRemainingSeconds,
                this.ProtectionTimeRemainingSeconds
            );


            #region Battle Log

            // No log line when either action is NULL or the action is unchanged; for example,
            // Searching followed by Searching returns here.
            if (this.Action == Dungeons.SquadAction.NULL) return;
            if (oldAction == Dungeons.SquadAction.NULL) return;
            if (oldAction == this.Action) return;

            var node = squad.Node;
            if (node == null) return;

            var me = client.MyPlayer;
            // Text is produced only for the local player's own squads, or for a squad whose node's
            // Squads contains the local player.
            if (squad.Player != me && !node.Squads.Contains(me)) return;

            var text = GetLocalActionMessage(squad, this.Action, oldAction);
            if (string.IsNullOrEmpty(text)) return;

            var args = new ThePit.Logic.Events.ShowCombatTextEventArgs(text);
            client.FireEvent(args);

            #endregion
        }

        /// <summary>
        /// Builds the prefix "&lt;node grid text&gt;: &lt;squad text&gt; ", then picks a phrase.
        /// Starting to guard comes first, then joining a fight, then the per-action switch. Leaving
        /// a guard appends " (Guard Ends)", and when nothing matches, only that suffix is returned,
        /// or null if there is none. For example, an old guarding action followed by Searching
        /// gives prefix + "searches around... (Guard Ends)".
        /// </summary>
        private static string GetLocalActionMessage(Dungeons.PitSquad actor, Dungeons.SquadAction action, Dungeons.SquadAction oldAction)
        {
            var prefix = actor.Node.GridDisplayText + ": " + actor.BattleLogDisplayText + " ";

            var oldGuard = oldAction.IsGuarding(false);
            var newGuard = action.IsGuarding(false);

            if(newGuard && !oldGuard)
            {
                return prefix + "begins to guard...";
            }

            var guardEndSuffix = oldGuard && !newGuard ? " (Guard Ends)" : "";


            // Moving into a fighting action from a non-fighting one takes precedence over the
            // switch below.
            if (action.IsFighting() && !oldAction.IsFighting())
            {
                return prefix + "joins a battle!" + guardEndSuffix;
            }

            switch (action)
            {
                case Dungeons.SquadAction.Searching: return prefix + "searches around..." + guardEndSuffix;
                case Dungeons.SquadAction.Harvesting: return prefix + "harvests a resource..." + guardEndSuffix;
                case Dungeons.SquadAction.Attacking: return prefix + "begins an attack!" + guardEndSuffix;
                case Dungeons.SquadAction.ExitWorldMap: return prefix + "prepares to exit the dungeon..." + guardEndSuffix;
                case Dungeons.SquadAction.Confused: return prefix + "is confused!" + guardEndSuffix;
                case Dungeons.SquadAction.Terrified: return prefix + "is terrified!" + guardEndSuffix;
                case Dungeons.SquadAction.Puzzled: return prefix + "is puzzled!" + guardEndSuffix;
                case Dungeons.SquadAction.MovingRelicNorth: return prefix + "is moving the relic north..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingRelicSouth: return prefix + "is moving the relic south..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingRelicEast: return prefix + "is moving the relic east..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingRelicWest: return prefix + "is moving the relic west..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingResourceNorth: return prefix + "is moving the resource north..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingResourceSouth: return prefix + "is moving the resource south..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingResourceEast: return prefix + "is moving the resource east..." + guardEndSuffix;
                case Dungeons.SquadAction.MovingResourceWest: return prefix + "is moving the resource west..." + guardEndSuffix;
                case Dungeons.SquadAction.StartingGuard: return prefix + "prepares to guard..." + guardEndSuffix;
            }

            // A change that matches no case still reports the end of a guard on its own.
            if (!string.IsNullOrEmpty(guardEndSuffix))
                return prefix + guardEndSuffix;

            return null;
        }
    }
}
