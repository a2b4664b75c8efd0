/*
 * Network-sendable battle status of one squad. It holds a battle id where int.MinValue means not
 * in battle, and it calls OnChanged only when the id really changes. Its PreSendTo hook passes the
 * owning squad to the session with the same tested set.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
namespace ThePit.Logic.Dungeons
{
    public class SquadBattleStatus : SbNetSendable
    {
        public readonly PitSquad Squad;
        private SetSquadBattleStatusCommand _command;
        public bool InBattle
        {
            get
            {
                // int.MinValue is both the initial value and the not-in-battle marker.
                return this._battleId != -2147483648;
            }
        }
        public int BattleId
        {
            get
            {
                return this._battleId;
            }
            set
            {
                if (this._battleId == value)
                {
                    return;
                }
                this._battleId = value;
                this.OnChanged();
            }
        }
        private int _battleId = -2147483648;
        public SquadBattleStatus(PitSquad squad)
        {
            this.Squad = squad;
        }
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            this.Squad.SendTo(session, tested);
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }
        protected override ISbNetCommand GetNetCommand()
        {
            // One command is created lazily and refilled from this status on each call, so every
            // call returns the same object holding the current values.
            if (this._command == null)
            {
                this._command = new SetSquadBattleStatusCommand();
            }
            this._command.Set(this);
            return this._command;
        }
    }
}
