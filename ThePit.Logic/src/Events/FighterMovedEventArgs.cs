/*
 * Event recording that a fighter performed a move action, together with the action and its time
 * cost. It is filed under the debug chat filter, and its log message is empty, so nothing is
 * appended for it.
 */
using System;
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class FighterMovedEventArgs : FighterBattleActionEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        public readonly FighterAction Action;

        public FighterMovedEventArgs(PitBattle battle, PitFighter fighter, FighterAction action, int actionTime
            ) : base(battle, fighter, actionTime)
        {
            Action = action;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        }
    }
}
