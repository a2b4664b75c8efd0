/*
 * Game event that carries a BattleReport to its handlers. It is filtered as Debug, and
 * GetLogMessage appends no text.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
namespace ThePit.Logic.Events
{
    public class ShowBattleReportEventArgs : GameEventArgs
    {
        public readonly BattleReport Report;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowBattleReportEventArgs(BattleReport report)
        {
            this.Report = report;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
