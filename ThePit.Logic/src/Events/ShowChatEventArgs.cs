/*
 * Carries one chat line with its channel, sender, optional recipient and UTC send time, and
 * formats it for a given client. The channel doubles as the event's filter. The viewing player's
 * settings decide whether timestamps appear and whether the profanity filter runs; with no
 * settings available, the filter stays on and timestamps stay off.
 */
using System;
using NUtility.Shared;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class ShowChatEventArgs : GameEventArgs
    {
        public readonly ChatFilterType Channel;
        public readonly string OriginalText;
        public readonly PitPlayer Source;
        public readonly PitPlayer Target;
        public readonly DateTime TimestampUtc;

        public override ChatFilterType Filter
        {
            get
            {
                return Channel;
            }
        }

        public ShowChatEventArgs(ChatFilterType channel, string text, PitPlayer source, PitPlayer target, DateTime timestampUtc)
        {
            Channel = channel;
            OriginalText = text;
            Source = source;
            Target = target;
            TimestampUtc = timestampUtc;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // client must be non-null because its MyPlayer is read. A missing player or settings
            // object turns timestamps off.
            PitPlayer myPlayer = client.MyPlayer;
            PlayerSettings playerSettings = myPlayer == null ? null : myPlayer.Settings;

            if (Channel.UseTimestamps() && playerSettings != null && playerSettings.ChatTimestamps)
            {
                sb.Append("[");
                // Converted to the machine's local time in 24-hour form with no leading zero on
                // the hour, for example [9:05:07], and no space before what follows.
                sb.Append(TimestampUtc.ToLocalTime().ToString("H:mm:ss"));
                sb.Append("]");
            }

            switch (Channel)
            {
                // Private lines read [PRIVATE] Source->Target: text, and each name part is left
                // out when null.
                case ChatFilterType.Private:
                    sb.Append("[PRIVATE] ");
                    if (Source != null)
                    {
                        sb.Append(Source);
                    }
                    if (Target != null)
                    {
                        sb.Append("->");
                        sb.Append(Target);
                    }
                    sb.Append(": ");
                    break;

                // Event channels show the bare text with no prefix.
                case ChatFilterType.MinorEvent:
                case ChatFilterType.MajorEvent:
                case ChatFilterType.BattleEvent:
                case ChatFilterType.DungeonEvent:
                    break;

                default:
                    // Other channels read [NAME] Source: text, where NAME is the channel's enum
                    // name in upper case.
                    sb.Append("[");
                    sb.Append(Channel.ToString().ToUpper());
                    sb.Append("]");
                    if (Source != null)
                    {
                        sb.Append(" ");
                        sb.Append(Source);
                    }
                    sb.Append(": ");
                    break;
            }

            // Filtering applies only on channels that allow it, and there it stays on unless the
            // player's settings turn it off.
            bool useProfanityFilter = Channel.UseProfanityFilter() && (playerSettings == null || playerSettings.ProfanityFilter);
            sb.Append(useProfanityFilter ? NUtility.Shared.ProfanityFilter.Clean(OriginalText) : OriginalText);
        }
    }
}
