/*
 * Plain-text builder for event messages. Every Append writes into one internal StringBuilder, and
 * numbers get group separators. Null game objects print as ?, and Reset clears the text so one
 * instance can build message after message.
 */
using System.Text;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class SimpleEventStringBuilder : IGameEventStringBuilder
    {
        readonly StringBuilder _sb = new StringBuilder(512);

        public void Append(string value)
        {
            _sb.Append(value);
        }

        public void Append(int value)
        {
            // For example, 1234567 becomes 1,234,567, using the current culture's separators.
            _sb.Append(value.ToString("#,0"));
        }

        public void Append(float value)
        {
            // Rounded to one decimal; for example, 1234.56 becomes 1,234.6.
            _sb.Append(value.ToString("#,0.0"));
        }

        public void Append(PitPlayer value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitFighter value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitItem value)
        {
            // Only items are wrapped in brackets; a null item prints as [?].
            _sb.Append("[");
            _sb.Append(value != null ? value.Name : "?");
            _sb.Append("]");
        }

        public void Append(PitGuild value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitDungeon value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Reset()
        {
            // Empties the text but keeps the allocated capacity.
            _sb.Length = 0;
        }

        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}
