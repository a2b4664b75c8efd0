/*
 * Carries one player's crafting amounts, skill values and two cooldown timestamps from server to
 * client. On the sending side, Set copies them out of a PlayerCrafting and its DbObj. Serialize
 * writes them in a fixed order and Deserialize reads them back in that same order. Execute then
 * writes the values into the client's copy of that player's Crafting, creating a placeholder
 * player if the id is unknown. A new field must go in the same position in Set, Serialize,
 * Deserialize and Execute, and GetCacheBufferSize must grow to match.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Crafting;
using ThePit.Logic.Players;
using System;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerCraftingCommand : ServerCommand
    {
        /// <summary>
        /// Id of the player whose crafting this is; Execute looks the player up on the client by
        /// this key.
        /// </summary>
        public int PlayerId;
        public short Wood;
        public short Metal;
        public short Leather;
        public short Water;
        public short Stone;
        public short Parchment;
        public short Cloth;
        public short Crystal;
        public short Fire;
        public short Ice;
        public short Voltic;
        public short Ichor;
        public short Blood;
        public short Spirit;
        /// <summary>
        /// Skull is the one amount kept as int, so it takes 4 bytes on the wire where its
        /// neighbours take 2, and it is read back with GetInt rather than GetShort.
        /// </summary>
        public int Skull;
        public short Tailoring;
        public short Armorcraft;
        public short Weaponcraft;
        public short Spellcraft;
        public short Leathercraft;
        public short Metalcraft;
        public short Woodcraft;
        public short Alchemy;
        public short Masonry;
        public short Enchanting;
        public short Engineering;
        public short Inscription;
        public short Fletching;

        /// <summary>
        /// Only the Ticks of these two values are sent; the DateTimeKind is dropped in transit and
        /// Deserialize marks both as Utc.
        /// </summary>
        public DateTime NextMasterworkCraftTimeUtc;
        public DateTime NextCraftTimeUtc;

        public override byte TypeIdentityByte => 16;

        protected override int GetCacheBufferSize()
        {
            // 78 is the sum of the written fields at 4 bytes per int, 2 per short and 8 per long:
            // PlayerId 4 + 14 resources × 2 = 28 + Skull 4 + 13 skills × 2 = 26 + two tick values
            // 16.
            return 78;
        }

        public void Set(PlayerCrafting value)
        {
            // Nulls the inherited Cache before the fields take new values from value.
            Cache = null;
            // value.Player must be non-null; its Id is the key Execute uses on the client.
            PlayerId = value.Player.Id;
            DbCraftingObj craftObj = value.DbObj;
            // The (short) casts narrow each stored amount; when a value lies outside short's
            // range, unchecked conversion wraps it, e.g. 40000 becomes -25536.
            Wood = (short)craftObj.Wood;
            Metal = (short)craftObj.Metal;
            Leather = (short)craftObj.Leather;
            Water = (short)craftObj.Water;
            Stone = (short)craftObj.Stone;
            Parchment = (short)craftObj.Parchment;
            Cloth = (short)craftObj.Cloth;
            Crystal = (short)craftObj.Crystal;
            Fire = (short)craftObj.Fire;
            Ice = (short)craftObj.Ice;
            Voltic = (short)craftObj.Voltic;
            Ichor = (short)craftObj.Ichor;
            Blood = (short)craftObj.Blood;
            Spirit = (short)craftObj.Spirit;
            // Skull is copied without a cast because the field is int.
            Skull = craftObj.Skull;
            Tailoring = (short)craftObj.Tailoring;
            Armorcraft = (short)craftObj.Armorcraft;
            Weaponcraft = (short)craftObj.Weaponcraft;
            Spellcraft = (short)craftObj.Spellcraft;
            Leathercraft = (short)craftObj.Leathercraft;
            Metalcraft = (short)craftObj.Metalcraft;
            Woodcraft = (short)craftObj.Woodcraft;
            Alchemy = (short)craftObj.Alchemy;
            Masonry = (short)craftObj.Masonry;
            Enchanting = (short)craftObj.Enchanting;
            Engineering = (short)craftObj.Engineering;
            Inscription = (short)craftObj.Inscription;
            Fletching = (short)craftObj.Fletching;

            // The cooldown times come from PlayerCrafting itself, not from its DbObj.
            NextMasterworkCraftTimeUtc = value.NextMasterworkCraftTimeUtc;
            NextCraftTimeUtc = value.NextCraftTimeUtc;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // Write order is the wire format. Deserialize reads the same fields in this exact
            // order and at matching widths, so reordering or retyping one side alone misaligns
            // every later field.
            data.Write(PlayerId);
            data.Write(Wood);
            data.Write(Metal);
            data.Write(Leather);
            data.Write(Water);
            data.Write(Stone);
            data.Write(Parchment);
            data.Write(Cloth);
            data.Write(Crystal);
            data.Write(Fire);
            data.Write(Ice);
            data.Write(Voltic);
            data.Write(Ichor);
            data.Write(Blood);
            data.Write(Spirit);
            data.Write(Skull);
            data.Write(Tailoring);
            data.Write(Armorcraft);
            data.Write(Weaponcraft);
            data.Write(Spellcraft);
            data.Write(Leathercraft);
            data.Write(Metalcraft);
            data.Write(Woodcraft);
            data.Write(Alchemy);
            data.Write(Masonry);
            data.Write(Enchanting);
            data.Write(Engineering);
            data.Write(Inscription);
            data.Write(Fletching);

            // Ticks is a long, so each timestamp takes 8 bytes.
            data.Write(NextMasterworkCraftTimeUtc.Ticks);
            data.Write(NextCraftTimeUtc.Ticks);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // Reads mirror Serialize field for field: GetInt for PlayerId and Skull, GetShort for
            // the rest, and GetLong for the two timestamps.
            PlayerId = data.GetInt();
            Wood = data.GetShort();
            Metal = data.GetShort();
            Leather = data.GetShort();
            Water = data.GetShort();
            Stone = data.GetShort();
            Parchment = data.GetShort();
            Cloth = data.GetShort();
            Crystal = data.GetShort();
            Fire = data.GetShort();
            Ice = data.GetShort();
            Voltic = data.GetShort();
            Ichor = data.GetShort();
            Blood = data.GetShort();
            Spirit = data.GetShort();
            Skull = data.GetInt();
            Tailoring = data.GetShort();
            Armorcraft = data.GetShort();
            Weaponcraft = data.GetShort();
            Spellcraft = data.GetShort();
            Leathercraft = data.GetShort();
            Metalcraft = data.GetShort();
            Woodcraft = data.GetShort();
            Alchemy = data.GetShort();
            Masonry = data.GetShort();
            Enchanting = data.GetShort();
            Engineering = data.GetShort();
            Inscription = data.GetShort();
            Fletching = data.GetShort();

            // The ticks are rebuilt as Utc, whatever Kind the sender's DateTime had.
            NextMasterworkCraftTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
            NextCraftTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
        }

        public override void Execute(IPitClient client)
        {
            // A null lookup result is handled below by creating a placeholder.
            PitPlayer player = client.Players.Get(PlayerId);

            if (player == null)
            {
                // The placeholder is a PitPlayer built with false and named ?LOADING?. It is added
                // to client.Players so the crafting values below have an object to land on and
                // later lookups by PlayerId find it.
                player = new PitPlayer(false) { Id = PlayerId, Name = "?LOADING?" };
                client.Players.Add(player);
            }

            // Values are written into the existing Crafting object one by one rather than
            // replacing it.
            var craft = player.Crafting;
            craft.Wood = Wood;
            craft.Metal = Metal;
            craft.Leather = Leather;
            craft.Water = Water;
            craft.Stone = Stone;
            craft.Parchment = Parchment;
            craft.Cloth = Cloth;
            craft.Crystal = Crystal;
            craft.Fire = Fire;
            craft.Ice = Ice;
            craft.Voltic = Voltic;
            craft.Ichor = Ichor;
            craft.Blood = Blood;
            craft.Spirit = Spirit;
            craft.Skull = Skull;
            craft.Tailoring = Tailoring;
            craft.Armorcraft = Armorcraft;
            craft.Weaponcraft = Weaponcraft;
            craft.Spellcraft = Spellcraft;
            craft.Leathercraft = Leathercraft;
            craft.Metalcraft = Metalcraft;
            craft.Woodcraft = Woodcraft;
            craft.Alchemy = Alchemy;
            craft.Masonry = Masonry;
            craft.Enchanting = Enchanting;
            craft.Engineering = Engineering;
            craft.Inscription = Inscription;
            craft.Fletching = Fletching;

            // Cooldown times are applied after the amounts and skills; nothing here compares them
            // with the current time.
            craft.NextMasterworkCraftTimeUtc = NextMasterworkCraftTimeUtc;
            craft.NextCraftTimeUtc = NextCraftTimeUtc;
        }
    }
}
