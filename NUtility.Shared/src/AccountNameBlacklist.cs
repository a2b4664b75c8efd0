/*
 * Holds a fixed list of reserved words and answers whether a proposed account name is free of
 * them. The check lowercases and trims the candidate, then compares it with every entry after
 * lowercasing that entry too, so the list may mix upper and lower case. Only a whole-name match
 * rejects a name, so names that merely contain a listed word still pass.
 */
using System.Linq;

namespace NUtility.Shared
{
    public static class AccountNameBlacklist
    {
        /// <summary>
        /// The field reference is fixed, but the elements stay writable, so any code that assigns
        /// into this array changes what IsNameAllowed rejects from then on. Some entries appear
        /// twice (for example "map", "event", "sell"), which has no effect because the check only
        /// asks whether any entry matches. Capitalized entries still match lowercase input because
        /// each entry is lowercased at compare time.
        /// </summary>
        public static readonly string[] Values =
        {
            "console", "server", "debug", "world", "universe", "chat", "all", "login",
            "map", "map", "combat", "sector", "everyone", "local", "mapmaster",
            "quest", "guild", "battle", "cult", "cults", "event", "dm", "master",
            "brarator", "whalesong", "team", "private", "mod", "staff", "moderator",
            "admin", "developer", "dev", "administrator", "help", "contact", "market",
            "sale", "buy", "order", "auction", "item", "sell", "uni", "system",
            "precursor", "precursors", "wyrd", "wyrds", "human", "humans", "heteroclite",
            "heteroclites", "het", "hets", "harbinger", "ai", "pirate", "pirates", "common",
            "uncommon", "rare", "heroic", "ultrarare", "flawless", "supreme", "ultimate",
            "orders", "blackdollar", "blackdollars", "silver", "silvers", "fighter", "info",
            "wiki", "fight", "fighter", "game", "gamemaster", "kill", "superuser", "hardcore",
            "bot", "test", "gm", "dire", "support", "tib", "tib2", "tibx", "gearmancer",
            "sb", "hod", "officer", "officers", "leader", "leaders", "minion", "minions",
            "follower", "followers", "commander", "commanders", "com", "com0", "com1",
            "com2", "com3", "com4", "com5", "com6", "com7", "com8", "com9", "lpt1", "lpt2",
            "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9", "pif", "con", "nul", "null", "prn", "ini", "txt", "zip", "exe",
            "invalid", "unknown", "error", "bad", "png", "jpg", "pdf", "bat", "gif", "html", "http", "https", "file", "url",
            "code", "quote", "bold", "cmd", "www", "rf", "rm", "del", "delete", "home", "alt", "ctrl", "xp",
            "who", "href", "select", "img", "show", "drop", "ship",
            "garrison", "jumpgate", "starport", "outpost", "planet", "asteroid", "earquest", "eq", "shipyard",
            "inventory", "bd", "crown", "crowns", "bds", "credit", "credits", "ron", "cargo", "crate", "box", "yes", "no",
            "accept", "decline", "exit", "search", "quit", "sell", "hack", "hacker", "lock", "open", "close", "go", "enter",
            "north", "south", "east", "west", "northwest", "northeast", "southwest", "southeast",
            "left", "right", "n", "s", "e", "w", "nw", "ne", "se", "sw", "look", "inspect", "get", "pick", "disarm", "up", "down",
            "describe", "alter", "table", "add", "subtract", "where", "from", "and", "or", "else", "avg",
            "count", "group", "party", "groups", "players", "column", "row", "name", "names",
            "google", "apple", "steam", "send", "tp", "password", "device",
            "rank", "silence", "ban", "banned", "loc", "scam", "casino",
            "halt", "cheater", "qq", "account", "accounts", "contest", "event", "bet", "invite", "kick", "promote", "demote",
            "space", "leave", "recall", "join", "deploy", "alliance", "corp", "corporation", "lair", "squad", "squads", "player",
            "play", "user", "users", "withdraw", "deposit", "bank", "motd", "unlock", "gift", "power",
            "claim", "gift", "skull", "skulls", "reward", "super",
            "hide", "create", "faction", "repair", "show", "rep", "member", "members", "recruit", "recruits", "newbie", "npc", "ai", "computer", "dice", "purge",
            "rename", "trivia", "answer", "prize", "transfer", "script", "echo",
            "manager", "programmer", "artist", "veteran", "veterans",
            // Mobile platform names currently desired
            "apple", "google", "android", "itunes", "iphone", "ipad", "amazon", "samsung", "steam", "new", "ios", "windows", "microsoft", "wsg",
            "god", "free", "spaceball", "bets",
            // Systems (these are also bots)
            "Aquari", "Lyrak", "Pharo",
            "Grus",
            "Sagotar",
            "Pisces",
            "Draco",
            "Centas",
            "Indusk",
            "Delfin",
            "Suranis",
            "Pegas",
            "Cantis",
            "Crovus",
            "Caskio",
            "Serken",
            "Persis",
            "Bootis",
            "Sol",
            "Jemini",
            "Cruq",
            "Hercail",
            "Cygnus",
            "Velba",
            "Puppos",
            "Jurax",
            "Aram",
            "Eridanus",
            "Hydar",
            "Cacer",
            "Pavod",
            "Posci",
            "Scorpium",
            "Ariles",
            "Pleam",
            "Sied",
            "Fenix",
            "Lupus",
            "Urka",
            "Taubus",
            "Trin",
            "Andreda",
            "Virlo",
            "Obrion",
            "Ash"
        };
        /// <summary>
        /// Returns true when no entry equals the name once both are lowercased, with surrounding
        /// whitespace trimmed from the name only. Example: " Admin " becomes "admin", matches the
        /// "admin" entry and returns false, while "admin2" matches nothing and returns true. A null
        /// name throws at the ToLower call, so callers must pass a string.
        /// </summary>
        public static bool IsNameAllowed(string name)
        {
            // Compare lower...
            name = name.ToLower().Trim();

            // All stops at the first matching entry and returns false. It walks the whole list
            // only when the name is allowed, and it lowercases each entry again on every call.
            return Values.All(o => !o.ToLower().Equals(name));
        }
    }
}
