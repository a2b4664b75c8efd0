/*
 * Carries a battle report from server to client and, on the client, ties the report's ids to local
 * objects before announcing it. Serialize and Deserialize hand the whole payload to BattleReport,
 * and the buffer size comes from the report's own byte count. Execute resolves the dungeon node,
 * each player, each fighter and each loot item through the client, creating placeholders for
 * missing players and fighters. It then fires a ShowBattleReportEventArgs, so listeners receive a
 * report whose references are already filled in.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class ShowBattleReportCommand : ServerCommand
    {
        /// <summary>
        /// Must be non-null before GetCacheBufferSize or Serialize, since both read from it;
        /// Deserialize replaces it with a newly built report.
        /// </summary>
        public BattleReport Report;



        public override byte TypeIdentityByte => 104;

        protected override int GetCacheBufferSize()
        {
            return Report.SerializedByteCount;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            Report.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Report = new BattleReport(data);
        }

        public override void Execute(IPitClient client)
        {
            PitDungeon dungeon = client.Dungeons.Get(Report.DungeonId);
            // A dungeon the client doesn't have leaves Node null instead of throwing, because of
            // the null-conditional call.
            Report.Node = dungeon?.GetNode(Report.NodeX, Report.NodeY);

            foreach (BattleReportPlayer pReport in Report.PlayerReports.Values)
            {
                PitPlayer player = client.Players.Get(pReport.PlayerId);
                if(player == null)
                {
                    // An unknown player id gets a placeholder named ?LOADING? that is added to the
                    // client, so the report and later lookups of this id share one object.
                    player = new PitPlayer(false){Id = pReport.PlayerId, Name = "?LOADING?"};
                    client.Players.Add(player);
                }

                pReport.Player = player;

                foreach (BattleReportFighter fReport in pReport.Fighters.Values)
                {
                    PitFighter fighter = client.Fighters.Get(fReport.FighterId);
                    if(fighter == null)
                    {
                        fighter = new PitFighter(false){Id = fReport.FighterId, Name = "?LOADING?"};
                        client.Fighters.Add(fighter);
                    }

                    fReport.Fighter = fighter;
                }

                // Loot ids with no local item are skipped rather than given placeholders, so
                // LootObjectContext can end up shorter than LootIds.
                foreach (int itemId in pReport.LootIds)
                {
                    PitItem item = client.Items.Get(itemId);
                    if(item != null)
                    {
                        pReport.LootObjectContext.Add(item);
                    }
                }
            }

            // Fired only after every link above is set, so handlers never see a report with
            // unresolved players or fighters.
            ShowBattleReportEventArgs args = new ShowBattleReportEventArgs(Report);
            client.FireEvent(args);
        }
    }
}
