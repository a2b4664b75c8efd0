/*
 * Holds the result of one battle as it travels over the network. A BattleReport keeps one
 * BattleReportPlayer per player id, and each of those keeps one BattleReportFighter per fighter id
 * plus loot ids and quest progress. At every level Serialize and Deserialize handle the fields in
 * the same fixed order, so a new field must go into the same position in both. Object references
 * such as Node, Player, Fighter, LootObjectContext and QuestObjectContext are never written; only
 * ids and numbers are sent. Every collection count is sent as a single byte.
 */
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Client.BattleReports
{
    public class BattleReport : ISbSerializable
    {
        /// <summary>
        /// Not serialized; a report built from a buffer leaves this null.
        /// </summary>
        public DungeonNode Node;
        public string BattleName;
        public int DungeonId;
        public byte NodeX;
        public byte NodeY;
        public bool MultiplayerBonus;
        public bool PvP;

        /// <summary>
        /// Keyed by player id; IncrementQuest uses the indexer, so the player's entry has to be
        /// added before any quest is counted for them.
        /// </summary>
        public Dictionary<int, BattleReportPlayer> PlayerReports = new Dictionary<int, BattleReportPlayer>();
        public HashSet<PitQuest> QuestObjectContext = new HashSet<PitQuest>();

        /// <summary>
        /// Adds up the field sizes in Serialize order: BattleName is counted as sizeof(int) plus
        /// its Length, and the player count as one byte to match the byte cast in Serialize.
        /// </summary>
        public int SerializedByteCount => sizeof(int) +
            BattleName.Length +
            sizeof(int) + // DungeonId
            sizeof(byte) + // NodeX
            sizeof(byte) + // NodeY
            1 + // PlayerReports.Count
            PlayerReports.Values.Sum(o => o.SerializedByteCount) +
            sizeof(bool) + // Multiplayer
            sizeof(bool); // PvP

        public BattleReport()
        {
        }

        public BattleReport(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        public void IncrementQuest(PitPlayer player, PitQuest quest, FighterAiType aiType)
        {
            QuestObjectContext.Add(quest);

            // The indexer throws KeyNotFoundException if no report exists for this player id.
            var report = PlayerReports[player.Id];

            report.IncrementQuest(quest, aiType);
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write(BattleName);
            data.Write(DungeonId);
            data.Write(NodeX);
            data.Write(NodeY);

            // The count is cast to a byte, so this format carries at most 255 player reports.
            data.Write((byte)PlayerReports.Count);

            foreach (var player in PlayerReports.Values)
                player.Serialize(data);

            data.Write(MultiplayerBonus);
            data.Write(PvP);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            BattleName = data.GetString();
            DungeonId = data.GetInt();
            NodeX = data.GetByte();
            NodeY = data.GetByte();
            // Cleared first so that reading into an existing report replaces its players rather
            // than merging with them.
            PlayerReports.Clear();

            int playerCount = data.GetByte();

            for (int i = 0; i < playerCount; i++)
            {
                var playerReport = new BattleReportPlayer(data);

                // A repeated player id in the data replaces the earlier entry.
                PlayerReports[playerReport.PlayerId] = playerReport;
            }

            MultiplayerBonus = data.GetBool();
            PvP = data.GetBool();
        }
    }

    public class BattleReportFighter : ISbSerializable
    {
        public PitFighter Fighter;

        public int FighterId;
        public int XpGained;
        public byte TotalKills;
        public byte XpValidKills;
        public byte NpcKills;
        public bool WasKilled;
        public bool WasGearDamaged;
        public int DamageDone;
        public int DamageTaken;
        public int HealingDone;
        public int HealingTaken;
        public int TotalActionTime; // total amount of time spent during the battle
        public int TotalAiActionTime; // total amount of time AI has taken turns
        public bool GaveUp;
        public int SumOfRolls;
        public int TotalRolls;

        /// <summary>
        /// Fraction of action time taken by AI, below 1 whenever some time is human: total 200 with
        /// AI 50 gives 0.25, and AI 0 gives 0. It returns 1 when no time was recorded or when AI
        /// time is not less than the total.
        /// </summary>
        public double AiTimePercent
        {
            get
            {
                if (TotalActionTime > 0 && TotalAiActionTime < TotalActionTime)
                {
                    if (TotalAiActionTime > 0)
                        return (double)TotalAiActionTime / TotalActionTime;

                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// Integer division truncates: a sum of 17 over 5 rolls gives 3, and no rolls gives 0
        /// instead of dividing by zero.
        /// </summary>
        public int AverageRoll => TotalRolls > 0 ?
            SumOfRolls / TotalRolls : 
            0;

        /// <summary>
        /// Per-fighter size used by BattleReportPlayer.SerializedByteCount; a constant works
        /// because every serialized field here is an int, byte or bool.
        /// </summary>
        public static int SERIALIZED_BYTE_COUNT = 50;

        public BattleReportFighter(int fighterId)
        {
            FighterId = fighterId;
        }

        public BattleReportFighter(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        /// <summary>
        /// Updates both halves of the pair that AverageRoll divides.
        /// </summary>
        public void AddRoll(int roll)
        {
            SumOfRolls += roll;
            TotalRolls++;
        }

        /// <summary>
        /// The write order must stay identical to the read order in Deserialize.
        /// </summary>
        public void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(XpGained);
            data.Write(TotalKills);
            data.Write(XpValidKills);
            data.Write(NpcKills);
            data.Write(WasKilled);
            data.Write(WasGearDamaged);
            data.Write(DamageDone);
            data.Write(DamageTaken);
            data.Write(HealingDone);
            data.Write(HealingTaken);
            data.Write(TotalActionTime);
            data.Write(TotalAiActionTime);
            data.Write(GaveUp);
            data.Write(SumOfRolls);
            data.Write(TotalRolls);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            XpGained = data.GetInt();
            TotalKills = data.GetByte();
            XpValidKills = data.GetByte();
            NpcKills = data.GetByte();
            WasKilled = data.GetBool();
            WasGearDamaged = data.GetBool();
            DamageDone = data.GetInt();
            DamageTaken = data.GetInt();
            HealingDone = data.GetInt();
            HealingTaken = data.GetInt();
            TotalActionTime = data.GetInt();
            TotalAiActionTime = data.GetInt();
            GaveUp = data.GetBool();
            SumOfRolls = data.GetInt();
            TotalRolls = data.GetInt();
        }
    }

    public class BattleReportPlayer : ISbSerializable
    {
        public PitPlayer Player;
        public int PlayerId;

        /// <summary>
        /// Only LootIds is serialized; these item objects stay on the side that built the report.
        /// </summary>
        public List<PitItem> LootObjectContext = new List<PitItem>();
        public List<int> LootIds = new List<int>();
        public bool Winner;
        public int GuildSilversEarned;
        public Dictionary<int, BattleReportFighter> Fighters = new Dictionary<int, BattleReportFighter>();

        public List<QuestProgress> QuestAdvancement = new List<QuestProgress>();

        /// <summary>
        /// Size estimate from per-entry sizes: each fighter counts the fixed BattleReportFighter
        /// size and each loot id four bytes.
        /// </summary>
        public int SerializedByteCount => 
            18 +
            Fighters.Count * BattleReportFighter.SERIALIZED_BYTE_COUNT +
            LootIds.Count * sizeof(int) +
            QuestAdvancement.Count * 17;

        /// <summary>
        /// Pools all fighters before dividing: fighters with 100/20 and 300/0 total and AI time
        /// give 20/400 = 0.05. It returns 1 when there is no time, or when AI time is not less than
        /// the total.
        /// </summary>
        public double AiTimePercent
        {
            get
            {
                int totalTime = TotalFighterActionTime;
                int totalAi = TotalFighterAiActionTime;

                if (totalTime > 0 && totalAi < totalTime)
                    return (double)totalAi / totalTime;

                return 1;
            }
        }

        public int TotalFighterActionTime => Fighters.Values.Sum(o => o.TotalActionTime);
        public int TotalFighterAiActionTime => Fighters.Values.Sum(o => o.TotalAiActionTime);

        public BattleReportPlayer()
        {
        }

        public BattleReportPlayer(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        /// <summary>
        /// Finds this quest's progress by id and creates it if absent, so each quest appears at
        /// most once; the result of QuestProgress.Increment is passed back to the caller.
        /// </summary>
        public int IncrementQuest(PitQuest quest, FighterAiType aiType)
        {
            var find = QuestAdvancement.FirstOrDefault(o => o.QuestId == quest.Id);

            if (find == null)
            {
                find = new QuestProgress()
                {
                    QuestId = quest.Id
                };
                QuestAdvancement.Add(find);
            }

            return find.Increment(quest, aiType);
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Winner);
            data.Write(GuildSilversEarned);

            // Loot, fighter and quest counts are each cast to a byte, giving at most 255 entries
            // per list.
            data.Write((byte)LootIds.Count);

            foreach (var lootId in LootIds)
                data.Write(lootId);

            data.Write((byte)Fighters.Count);

            foreach (var fighter in Fighters.Values)
                fighter.Serialize(data);

            data.Write((byte)QuestAdvancement.Count);

            foreach (var quest in QuestAdvancement)
                quest.Serialize(data);
        }

        public void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Winner = data.GetBool();
            GuildSilversEarned = data.GetInt();

            LootIds.Clear();

            int dropCount = data.GetByte();

            for (int i = 0; i < dropCount; i++)
                LootIds.Add(data.GetInt());

            Fighters.Clear();

            // Fighters come back keyed by their FighterId; a repeated id replaces the earlier one.
            int fighterCount = data.GetByte();

            for (int i = 0; i < fighterCount; i++)
            {
                var fighter = new BattleReportFighter(data);

                Fighters[fighter.FighterId] = fighter;
            }

            var questCount = data.GetByte();

            for (int i = 0; i < questCount; i++)
                QuestAdvancement.Add(new QuestProgress(data));
        }
    }
}
