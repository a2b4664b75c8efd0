/*
 * Moves a fighter to a new battle tile on the client after a dash. The server fills the shared
 * static instance through Get with the fighter's facing, the target tile coordinates, the action
 * times and the action. Execute updates the client's facing, node occupancy and action time, then
 * fires a FighterDashEventArgs. Nothing happens when there is no battle or the fighter is unknown.
 */
using NUtility.Shared.Network;
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
    public class BattleFighterDashedCommand : ServerCommand
    {
        public override byte TypeIdentityByte
        {
            get
            {
                return 121;
            }
        }

        public int FighterId;
        public Direction Facing;
        public byte TargetX;
        public byte TargetY;
        public int DisplayActionTime;
        public int ActionTime;
        public FighterAction Action;

        protected override int GetCacheBufferSize()
        {
            return 16;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            // Facing and Action are each sent as a single byte, and Deserialize casts them back
            // from one byte.
            data.Write((byte)Facing);
            data.Write(TargetX);
            data.Write(TargetY);
            data.Write(DisplayActionTime);
            data.Write(ActionTime);
            data.Write((byte)Action);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Facing = (Direction)data.GetByte();
            TargetX = data.GetByte();
            TargetY = data.GetByte();
            DisplayActionTime = data.GetInt();
            ActionTime = data.GetInt();
            Action = (FighterAction)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            PitBattle battle = client.MyBattle;
            if (battle == null)
            {
                return;
            }

            FighterInstance myFighter = battle.Fighters.Get(FighterId);
            if (myFighter == null)
            {
                return;
            }
            // Facing is updated before the move, so it still changes even when the fighter was not
            // on any node.
            myFighter.Facing = Facing;

            BattleNode oldNode = myFighter.MyLoc;
            BattleNode newNode = battle.Map.GetNode(TargetX, TargetY);

            // The old node is cleared before the new one is occupied, so the fighter never holds
            // two tiles.
            if (oldNode != null)
            {
                oldNode.SetFighter(null);
            }
            newNode.SetFighter(myFighter);
            myFighter.SetMyLoc(newNode);
            // ActionTime is applied before the event fires. DisplayActionTime is passed only to
            // the event.
            myFighter.SetActionTime(ActionTime);

            FighterDashEventArgs e = new FighterDashEventArgs(battle, myFighter.MyFighter, DisplayActionTime, Action);
            client.FireEvent(e);
        }

        /// <summary>
        /// Returns the shared static instance, so each call replaces the previous contents. Facing
        /// and ActionTime are read from the fighter at call time.
        /// </summary>
        public static BattleFighterDashedCommand Get(FighterInstance fighter, BattleNode targetNode, int displayActionTime, FighterAction action)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Facing = fighter.Facing;
            // Coordinates are truncated to a byte each, so an X of 260 would be sent as 4.
            _cache.TargetX = (byte)targetNode.X;
            _cache.TargetY = (byte)targetNode.Y;
            _cache.DisplayActionTime = displayActionTime;
            _cache.ActionTime = fighter.ActionTime;
            _cache.Action = action;
            return _cache;
        }

        static readonly BattleFighterDashedCommand _cache = new BattleFighterDashedCommand();
    }
}
