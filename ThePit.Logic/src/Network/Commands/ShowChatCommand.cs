/*
 * Carries one chat message: channel, text, source and target player ids, and a UTC timestamp. The
 * private constructor means instances come from Get, which stamps the current time and collects
 * optional context objects, or from GetNew, which returns a blank instance. Every setter resets
 * Cache. The source and target setters also record the player's id and add the player to the
 * context objects. On the client, Execute resolves both ids, adds ?LOADING? placeholders for
 * unknown ones, and raises a ShowChatEventArgs.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class ShowChatCommand : ServerCommand
    {
        /// <summary>
        /// Stored as UTC and sent as ticks.
        /// </summary>
        private DateTime _timestampUtc;
        private string _text;
        private ChatFilterType _channel;
        /// <summary>
        /// Players passed to the source and target setters, and any non-null Get arguments, are
        /// added here and are never removed.
        /// </summary>
        private readonly HashSet<ISbNetSendable> _contextObjects = new HashSet<ISbNetSendable>();
        /// <summary>
        /// int.MinValue means no source player; _targetPlayerId uses the same sentinel for no
        /// target.
        /// </summary>
        private int _sourcePlayerId = int.MinValue;
        private int _targetPlayerId = int.MinValue;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowChat; }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                Cache = null;
                _text = value;
            }
        }

        public ChatFilterType Channel
        {
            get { return _channel; }
            set
            {
                Cache = null;
                _channel = value;
            }
        }

        public override HashSet<ISbNetSendable> ContextObjects
        {
            get { return _contextObjects; }
        }

        public DateTime TimestampUtc
        {
            get { return _timestampUtc; }
        }

        /// <summary>
        /// Set only by SetSourcePlayer. Deserialize does not fill it, so on the receiving side only
        /// SourcePlayerId is available.
        /// </summary>
        public PitPlayer SourcePlayer { get; private set; }

        public int SourcePlayerId
        {
            get { return _sourcePlayerId; }
        }

        public int TargetPlayerId
        {
            get { return _targetPlayerId; }
        }

        private ShowChatCommand()
        {
            // Do nothing.
        }

        protected override int GetCacheBufferSize()
        {
            // One byte for the channel, one for the string, the text length, two 4-byte ids and an
            // 8-byte tick count; a 2-character text gives 20.
            return 1 + 1 + _text.Length + 4 + 4 + 8;
        }

        public void SetTimestamp(DateTime timeUtc)
        {
            Cache = null;
            _timestampUtc = timeUtc;
        }

        public void SetSourcePlayer(PitPlayer value)
        {
            Cache = null;
            SourcePlayer = value;
            // Passing null resets the id to the sentinel but leaves any player added earlier in
            // the context set.
            if (value != null)
            {
                _sourcePlayerId = value.Id;
                _contextObjects.Add(value);
            }
            else
                _sourcePlayerId = int.MinValue;
        }

        /// <summary>
        /// Unlike the source, the target keeps only its id and no player property.
        /// </summary>
        public void SetTargetPlayer(PitPlayer value)
        {
            Cache = null;
            if (value != null)
            {
                _targetPlayerId = value.Id;
                _contextObjects.Add(value);
            }
            else
                _targetPlayerId = int.MinValue;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write((byte)_channel);
            data.Write(_text);
            data.Write(_sourcePlayerId);
            data.Write(_targetPlayerId);
            // Only Ticks is sent, and Deserialize rebuilds the value with DateTimeKind.Utc.
            data.Write(_timestampUtc.Ticks);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            _channel = (ChatFilterType)data.GetByte();
            _text = data.GetString();
            _sourcePlayerId = data.GetInt();
            _targetPlayerId = data.GetInt();
            _timestampUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
        }

        public override void Execute(IPitClient client)
        {
            var source = client.Players.Get(_sourcePlayerId);
            var destination = client.Players.Get(_targetPlayerId);

            // Only a real id that the client does not know yet gets a ?LOADING? player; the
            // sentinel leaves source as returned by the lookup.
            if (source == null && _sourcePlayerId != int.MinValue)
            {
                source = new PitPlayer(false)
                {
                    Id = _sourcePlayerId,
                    Name = "?LOADING?"
                };
                client.Players.Add(source);
            }
            if (destination == null && _targetPlayerId != int.MinValue)
            {
                destination = new PitPlayer(false)
                {
                    Id = _targetPlayerId,
                    Name = "?LOADING?"
                };
                client.Players.Add(destination);
            }

            // The event receives whatever source and destination ended up as after the lookups and
            // placeholder creation.
            var e = new ShowChatEventArgs(_channel, _text, source, destination, _timestampUtc);
            client.FireEvent(e);
        }

        public static ShowChatCommand Get(ChatFilterType channel, string text, ISbNetSendable contextA = null, ISbNetSendable contextB = null, ISbNetSendable contextC = null, ISbNetSendable contextD = null, ISbNetSendable contextE = null)
        {
            // The source and target ids remain at int.MinValue unless the setters are called
            // afterwards.
            var result = new ShowChatCommand
            {
                _channel = channel,
                _text = text,
                _timestampUtc = DateTime.UtcNow
            };

            // Null context arguments are skipped, and the HashSet stores a repeated object only
            // once.
            if (contextA != null)
                result._contextObjects.Add(contextA);

            if (contextB != null)
                result._contextObjects.Add(contextB);

            if (contextC != null)
                result._contextObjects.Add(contextC);

            if (contextD != null)
                result._contextObjects.Add(contextD);

            if (contextE != null)
                result._contextObjects.Add(contextE);

            return result;
        }

        public static ShowChatCommand GetNew()
        {
            // Every field stays at its default: both ids are the sentinel, the timestamp is
            // default(DateTime), and the text is null.
            return new ShowChatCommand();
        }
    }
}
