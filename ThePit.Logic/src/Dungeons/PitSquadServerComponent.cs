/*
 * Keeps server-side state for one squad and maintains two-way links. The spawn node's
 * MySpawnSquads list follows MySpawnNode, and each pending attack target points back to its
 * attacker. The paired setters call into each other and stop when a value is already in place, so
 * a link can be made from either side. Reset unlinks all of them.
 */
using NUtility.Shared.Network;
namespace ThePit.Logic.Dungeons
{
    public class PitSquadServerComponent
    {
        public readonly PitSquad Squad;
        public NUtility.Shared.Network.ISbNetCommand LastShowMoveCommand;
        public bool DestroyingResource;
        private DungeonNode _mySpawnNode;
        
        public DungeonNode MySpawnNode
        {
            get
            {
                return this._mySpawnNode;
            }
            set
            {
                // Assigning the current node does nothing, so repeating an assignment never adds
                // the squad to the node's list a second time.
                if (this._mySpawnNode == value)
                {
                    return;
                }
                DungeonNode mySpawnNode = this._mySpawnNode;
                this._mySpawnNode = value;
                if (mySpawnNode != null)
                {
                    mySpawnNode.Server.MySpawnSquads.Remove(this.Squad);
                }
                if (this._mySpawnNode != null)
                {
                    this._mySpawnNode.Server.MySpawnSquads.Add(this.Squad);
                }
            }
        }
        public PitSquad PendingAttacker { get; private set; }
        public PitSquad PendingAttackTarget { get; private set; }
        public PitSquadServerComponent(PitSquad squad)
        {
            this.Squad = squad;
        }
        public void SetPendingAttackTarget(PitSquad target)
        {
            // DestroyingResource is cleared on every call, even when the target stays the same.
            this.DestroyingResource = false;
            if (this.PendingAttackTarget == target)
            {
                return;
            }
            // The new target is stored before the old one is notified. When A retargets from B to
            // C, B.SetPendingAttacker(null) checks whether A still targets B, sees C, and leaves A
            // alone. C then claims A as its attacker, which calls back here with C and returns at
            // the equality check.
            PitSquad pendingAttackTarget = this.PendingAttackTarget;
            this.PendingAttackTarget = target;
            if (pendingAttackTarget != null && pendingAttackTarget.Server.PendingAttacker == this.Squad)
            {
                pendingAttackTarget.Server.SetPendingAttacker(null);
            }
            if (target != null)
            {
                target.Server.SetPendingAttacker(this.Squad);
            }
        }
        
        public void Reset()
        {
            this.SetPendingAttacker(null);
            this.SetPendingAttackTarget(null);
            this.MySpawnNode = null;
        }
        /// <summary>
        /// A squad keeps at most one pending attacker. If C already had attacker D, accepting A
        /// clears D's target, so D stops targeting C.
        /// </summary>
        private void SetPendingAttacker(PitSquad attacker)
        {
            if (this.PendingAttacker == attacker)
            {
                return;
            }
            PitSquad pendingAttacker = this.PendingAttacker;
            this.PendingAttacker = attacker;
            if (pendingAttacker != null && pendingAttacker.Server.PendingAttackTarget == this.Squad)
            {
                pendingAttacker.Server.SetPendingAttackTarget(null);
            }
            if (attacker != null)
            {
                attacker.Server.SetPendingAttackTarget(this.Squad);
            }
        }
    }
}
