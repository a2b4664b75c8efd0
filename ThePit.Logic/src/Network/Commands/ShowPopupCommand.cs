/*
 * Shows a titled popup on the client. Get can either return a shared instance cached by the hash
 * of title plus text, or build a fresh one each time.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class ShowPopupCommand : ServerCommand
    {
        /// <summary>
        /// Keyed by the hash code of title + text and emptied once it holds more than 1024 entries.
        /// </summary>
        private static readonly Dictionary<int, ShowPopupCommand> _cache = new Dictionary<int, ShowPopupCommand>();

        public string Title;
        public string Text;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowPopup; }
        }
        
        protected override int GetCacheBufferSize()
        {
            // Two length-prefix bytes plus both string lengths; a 5-character title and
            // 20-character text give 27.
            return 2 + Title.Length + Text.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Title);
            data.Write(Text);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Title = data.GetString();
            Text = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            client.ShowPopup(Title, Text);
        }

        public static ShowPopupCommand Get(string title, string text, bool cache)
        {
            ShowPopupCommand result;

            if (cache)
            {
                // The key is only the hash of the joined strings, so any pairs whose
                // concatenations hash alike share one entry and get the first instance cached for
                // it.
                var id = (title + text).GetHashCode();

                if (_cache.TryGetValue(id, out result))
                    return result;

                // Cache is full - Start over.
                if (_cache.Count > 1024)
                    _cache.Clear();

                result = new ShowPopupCommand { Title = title, Text = text };
                _cache[id] = result;
            }
            else
            {
                // When caching is off, a new command is created on every call and nothing is
                // stored.
                result = new ShowPopupCommand { Title = title, Text = text };
            }

            return result;
        }
    }
}
