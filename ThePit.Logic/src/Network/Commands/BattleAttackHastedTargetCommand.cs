/*
 * Carries one hasted-target attack from server to client. The server fills the shared static
 * instance through Get, reading action times from the fighters at call time. Serialize and
 * Deserialize move the fields in the same fixed order. On the client, Execute looks up both
 * fighters in the current battle, applies the sent action times and fires a
 * FighterHastedTargetEventArgs. It does nothing when the battle or either fighter is missing.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
    public class BattleAttackHastedTargetCommand : ServerCommand
    {
        public override byte TypeIdentityByte
        {
            get
            {
                return 111;
            }
        }

        public int AttackerId;
        public bool MainHandWeapon;
        public int TargetId;
        public byte Haste;
        public sbyte BaseRoll;
        public float LuckMod;
        public float HitChanceMod;
        public int DisplayActionTime;
        public int AttackerActionTime;
        public int TargetActionTime;

        protected override int GetCacheBufferSize()
        {
            return 34;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // The write order here must match the read order in Deserialize field for field, or
            // every later value is misread.
            data.Write(AttackerId);
            data.Write(MainHandWeapon);
            data.Write(TargetId);
            data.Write(Haste);
            data.Write(BaseRoll);
            data.Write(LuckMod);
            data.Write(HitChanceMod);
            data.Write(DisplayActionTime);
            data.Write(AttackerActionTime);
            data.Write(TargetActionTime);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            AttackerId = data.GetInt();
            MainHandWeapon = data.GetBool();
            TargetId = data.GetInt();
            Haste = data.GetByte();
            BaseRoll = data.GetSByte();
            LuckMod = data.GetFloat();
            HitChanceMod = data.GetFloat();
            DisplayActionTime = data.GetInt();
            AttackerActionTime = data.GetInt();
            TargetActionTime = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            PitBattle battle = client.MyBattle;
            // A client not in a battle, or that does not know either fighter, drops the command
            // silently.
            if (battle == null)
            {
                return;
            }

            PitBattleFighters battleFighters = battle.Fighters;
            FighterInstance attacker = battleFighters.Get(AttackerId);
            if (attacker == null)
            {
                return;
            }

            FighterInstance target = battleFighters.Get(TargetId);
            if (target == null)
            {
                return;
            }

            // Action times are applied before the event fires, so handlers see the updated timing.
            attacker.SetActionTime(AttackerActionTime);
            target.SetActionTime(TargetActionTime);

            // Only a flag is sent for the weapon. Any weapon that was not the attacker's main hand
            // resolves to the off hand here.
            WeaponItem weapon = MainHandWeapon ? attacker.MainHand : attacker.Offhand;
            // The event carries the target's current health as known on this client.
            FighterHastedTargetEventArgs args = new FighterHastedTargetEventArgs(battle, attacker.MyFighter, target.MyFighter, weapon, Haste, BaseRoll, LuckMod, HitChanceMod, DisplayActionTime, target.Health);
            client.FireEvent(args);
        }

        /// <summary>
        /// Returns one shared static instance, so each call overwrites the fields of the previous
        /// one. Send it before calling Get again. Cache is set to null before the fields are
        /// refilled.
        /// </summary>
        public static BattleAttackHastedTargetCommand Get(FighterInstance attacker, FighterInstance target, WeaponItem weapon, int haste, int baseRoll, float luckMod, float hitChanceMod, int displayActionTime)
        {
            _cache.Cache = null;
            _cache.AttackerId = attacker.Id;
            _cache.MainHandWeapon = weapon == attacker.MainHand;
            _cache.TargetId = target.Id;
            // These casts truncate without checks. A haste of 300 becomes 44, and a baseRoll of
            // 200 becomes -56.
            _cache.Haste = (byte)haste;
            _cache.BaseRoll = (sbyte)baseRoll;
            _cache.LuckMod = luckMod;
            _cache.HitChanceMod = hitChanceMod;
            _cache.DisplayActionTime = displayActionTime;
            // Action times are taken from the fighters now, so update them before building the
            // command.
            _cache.AttackerActionTime = attacker.ActionTime;
            _cache.TargetActionTime = target.ActionTime;
            return _cache;
        }

        static readonly BattleAttackHastedTargetCommand _cache = new BattleAttackHastedTargetCommand();
    }
}
