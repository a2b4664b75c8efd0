/*
 * Builds lowercase web links for game objects. An object link joins the armory base, a segment for
 * the object's kind, PitConstants.ServerId and the object's Id, each followed by a slash;
 * GetUrl(PitObject) picks the segment from the runtime type. Icon links format the object's
 * IconFileName with a rarity suffix. Guild portrait links use ServerId and the guild's
 * PortraitFileName.
 */
using NUtility.Shared;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
namespace ThePit.Logic.Events
{
    public static class ArmoryUrlHelper
    {
        public const int FighterDefaultPortraitVersion = 0;
        internal const string ArmoryUrl = "https://www.game-portal.example/dire/armory/";
        internal const string ItemIconsUrl = "https://cdn.game-portal.example/hodassets/web/items/processed/";
        internal const string ActivePortraitUrl = "https://www.game-portal.example/dire/portraits/";
        internal const string FighterDefaultPortraitUrl = "https://cdn.game-portal.example/hodassets/defaultportraits/";
        
        public static string GetPortraitUrl(PitGuild guild)
        {
            // Lowercasing covers the whole link, so the server id and the portrait file name end
            // up lowercase too.
            return ("https://www.game-portal.example/dire/portraits/" + PitConstants.ServerId + "/" + guild.PortraitFileName).ToLower();
        }
        
        public static string GetIconUrl(PitItem item)
        {
            // IconFileName acts as the format string, and a {0} in it receives an underscore plus
            // the rarity's text. For example, axe{0}.png with a rarity that prints as Rare becomes
            // axe_rare.png after lowering. A name without {0} gets no suffix.
            string urlFormat = "https://cdn.game-portal.example/hodassets/web/items/processed/" + item.IconFileName;
            return string.Format(urlFormat, "_" + item.Rarity).ToLower();
        }
        public static string GetIconUrl(PitFighter fighter)
        {
            // Fighters build icon links the same way as items, from their own IconFileName and
            // Rarity.
            string urlFormat = "https://cdn.game-portal.example/hodassets/web/items/processed/" + fighter.IconFileName;
            return string.Format(urlFormat, "_" + fighter.Rarity).ToLower();
        }
        
        public static string GetUrl(PitObject obj)
        {
            // Type checks run in a fixed order and the first match wins. Null, or an object of
            // none of the six types, yields null.
            if (obj is PitItem)
            {
                return ArmoryUrlHelper.GetUrl((PitItem)obj);
            }
            if (obj is PitFighter)
            {
                return ArmoryUrlHelper.GetUrl((PitFighter)obj);
            }
            if (obj is PitPlayer)
            {
                return ArmoryUrlHelper.GetUrl((PitPlayer)obj);
            }
            if (obj is PitGuild)
            {
                return ArmoryUrlHelper.GetUrl((PitGuild)obj);
            }
            if (obj is PitDungeon)
            {
                return ArmoryUrlHelper.GetUrl((PitDungeon)obj);
            }
            if (obj is PitQuest)
            {
                return ArmoryUrlHelper.GetUrl((PitQuest)obj);
            }
            return null;
        }
        
        /// <summary>
        /// For a fighter with Id 42, the link ends in the fighter segment, the server id, then
        /// /42/. The other overloads differ only in the kind segment.
        /// </summary>
        private static string GetUrl(PitFighter value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/fighter/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
        private static string GetUrl(PitPlayer value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/player/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
        private static string GetUrl(PitItem value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/item/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
        private static string GetUrl(PitGuild value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/guild/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
        private static string GetUrl(PitDungeon value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/dungeon/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
        private static string GetUrl(PitQuest value)
        {
            return (string.Concat(new object[]
            {
                "https://www.game-portal.example/dire/armory/quest/",
                PitConstants.ServerId,
                "/",
                value.Id,
                "/"
            })).ToLower();
        }
    }
}
