/*
 * Builds bracketed chat link tags for game objects and finds them again in message text, reporting
 * each to a handler. GetLink writes a header such as [ITEM#, then an id (or a name for relics and
 * resources), then a closing bracket. Discover uppercases the message and can report allowed URLs
 * first. It then scans for each link kind in a fixed order, using Extract helpers that return the
 * value and an index just past the tag. Link callbacks share a limit of eight per message; URLs do
 * not count toward it.
 */
using System;
using System.Linq;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using NUtility;
using NUtility.Shared;
using ThePit.Logic.Players;
using ThePit.Logic.Guilds;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Events
{
	public static class ChatLinkHelper
	{
		/// <summary>
		/// Headers are uppercase because Discover matches them against an uppercased copy of the
		/// text, which makes tag matching case-insensitive.
		/// </summary>
		const string LINK_PLAYER = "[PLAYER#";
		const string LINK_FIGHTER = "[FIGHTER#";
		const string LINK_ITEM = "[ITEM#";
		const string LINK_GUILD = "[GUILD#";
		const string LINK_DUNGEON = "[DUNGEON#";
		const string LINK_SQUAD = "[SQUAD#";
		const string LINK_QUEST = "[QUEST#";
		const string LINK_RELIC = "[RELIC#";
		const string LINK_RESOURCE = "[RES#";
		/// <summary>
		/// URL_HEADERS are the prefixes searched for; a found URL must also start with one of
		/// ALLOWED_URL_HEADERS, ignoring case, to be reported.
		/// </summary>
		private static readonly string[] URL_HEADERS = SbUrls.HEADERS;
		private static readonly string[] ALLOWED_URL_HEADERS = SbUrls.ALLOWED_URLS;

		#region Static

		public static void Discover(string originalText, IChatLinkHandler handler, bool testUrls)
		{
			int discoverCount = 0;
			const int DISCOVER_LIMIT = 8;
			// Offsets are found in this uppercase copy but applied to originalText. URL substrings
			// therefore keep their casing, while relic and resource names reach the handler
			// uppercased.
			string text = originalText.ToUpper();
			int index, tagLength;

			if (testUrls)
			{
				// Each header is scanned from the start, and each later search resumes at the end
				// index ExtractNextUrl returns.
				foreach (string httpTest in URL_HEADERS)
				{
					index = 0;
					string urlText = ExtractNextUrl(httpTest, text, index, out index, out tagLength);
					while (!string.IsNullOrEmpty(urlText))
					{
						// index - tagLength recovers the URL's start, since the extractor has
						// already moved index past it.
						handler.OnUrl(originalText.Substring(index - tagLength, tagLength), index - tagLength, tagLength);
						urlText = ExtractNextUrl(httpTest, text, index, out index, out tagLength);
					}
				}
			}

			index = 0;
			int id = ExtractNextId(LINK_PLAYER, text, index, out index, out tagLength);
			while(id != int.MinValue)
			{
				// The post-increment tests the old count, so links 1 to 8 are reported and a
				// ninth, of any kind, ends Discover at once.
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				// Example: in "HI [PLAYER#42]" the tag starts at 3 and is 8 + 2 + 1 = 11
				// characters long, so OnPlayer gets 42, 3 and 11.
				handler.OnPlayer(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_PLAYER, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_FIGHTER, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnFighter(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_FIGHTER, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_ITEM, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnItem(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_ITEM, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_GUILD, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnGuild(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_GUILD, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_DUNGEON, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnDungeon(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_DUNGEON, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_QUEST, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnQuest(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_QUEST, text, index, out index, out tagLength);
			}

			index = 0;
			id = ExtractNextId(LINK_SQUAD, text, index, out index, out tagLength);
			while (id != int.MinValue)
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnSquad(id, index - tagLength, tagLength);
				id = ExtractNextId(LINK_SQUAD, text, index, out index, out tagLength);
			}

			index = 0;
			// Relic and resource scans stop at a null or empty value, so a tag with nothing
			// between header and bracket ends that kind's scan.
			string extra = ExtractNextString(LINK_RELIC, text, index, out index, out tagLength);
			while (!string.IsNullOrEmpty(extra))
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnRelic(extra, index - tagLength, tagLength);
				extra = ExtractNextString(LINK_RELIC, text, index, out index, out tagLength);
			}

			index = 0;
			extra = ExtractNextString(LINK_RESOURCE, text, index, out index, out tagLength);
			while (!string.IsNullOrEmpty(extra))
			{
				if (discoverCount++ >= DISCOVER_LIMIT)
					return;
				handler.OnResource(extra, index - tagLength, tagLength);
				extra = ExtractNextString(LINK_RESOURCE, text, index, out index, out tagLength);
			}
		}

		/// <summary>
		/// Returns the text from a header match up to the next space or the end of the text.
		/// Returns null when there is no match or the URL lacks an allowed prefix. On success index
		/// ends just past the URL: a match at 4 with the next space at 16 gives a 12-character URL
		/// and index 16.
		/// </summary>
		static string ExtractNextUrl(string httpTest, string text, int oldIndex, out int index, out int tagLength)
		{
			index = text.IndexOf(httpTest, oldIndex, StringComparison.Ordinal);
			if (index < 0 || index >= text.Length)
			{
				tagLength = 0;
				return null;
			}
			int space = text.IndexOf(" ", index, StringComparison.Ordinal);
			string urlText = space >= 0 ? text.Substring(index, space - index) : text.Substring(index);
			bool allowed = ALLOWED_URL_HEADERS.Any((str) => urlText.StartsWith(str, StringComparison.OrdinalIgnoreCase));
			if (!allowed)
			{
				index = -1;
				tagLength = 0;
				return null;
			}
			tagLength = urlText.Length;
			index = index + tagLength;
			return urlText;
		}

		/// <summary>
		/// Finds header from oldIndex, takes the text up to the next ] and parses it as an int;
		/// index ends just past the ]. int.MinValue means no id: no header, header at the very end,
		/// no bracket, or a value that isn't an integer.
		/// </summary>
		static int ExtractNextId(string header, string text, int oldIndex, out int index, out int tagLength)
		{
			index = text.IndexOf(header, oldIndex, StringComparison.Ordinal);
			if (index < 0)
			{
				tagLength = 0;
				return int.MinValue;
			}
			int valueStart = index + header.Length;
			if (valueStart >= text.Length)
			{
				tagLength = 0;
				return int.MinValue;
			}
			// Searching from the header start still lands after the value, since no header
			// contains ].
			int closeBracketIndex = text.IndexOf("]", index, StringComparison.Ordinal);
			if (closeBracketIndex < 0)
			{
				tagLength = 0;
				return int.MinValue;
			}
			string valueText = text.Substring(valueStart, closeBracketIndex - valueStart);
			tagLength = header.Length + valueText.Length + 1;
			index = index + tagLength;
			int id;
			if (int.TryParse(valueText, out id))
				return id;
			return int.MinValue;
		}
		/// <summary>
		/// Same scan as ExtractNextId, but returns the bracketed text as is (already uppercase)
		/// instead of parsing it.
		/// </summary>
		static string ExtractNextString(string header, string text, int oldIndex, out int index, out int tagLength)
		{
			index = text.IndexOf(header, oldIndex, StringComparison.Ordinal);
			if (index < 0)
			{
				tagLength = 0;
				return null;
			}
			int valueStart = index + header.Length;
			if (valueStart >= text.Length)
			{
				tagLength = 0;
				return null;
			}
			int closeBracketIndex = text.IndexOf("]", index, StringComparison.Ordinal);
			if (closeBracketIndex < 0)
			{
				tagLength = 0;
				return null;
			}
			string valueText = text.Substring(valueStart, closeBracketIndex - valueStart);
			tagLength = header.Length + valueText.Length + 1;
			index = index + tagLength;
			return valueText;
		}

		/// <summary>
		/// Dispatches by runtime type to the typed overloads below; any other object, including
		/// null, gives null.
		/// </summary>
		public static string GetLink(object obj)
		{
			if (obj is PitItem)
				return GetLink((PitItem)obj);
			if (obj is PitFighter)
				return GetLink((PitFighter)obj);
			if (obj is PitPlayer)
				return GetLink((PitPlayer)obj);
			if (obj is PitGuild)
				return GetLink((PitGuild)obj);
			if (obj is PitDungeon)
				return GetLink((PitDungeon)obj);
			if (obj is PitQuest)
				return GetLink((PitQuest)obj);
			if (obj is PitSquad)
				return GetLink((PitSquad)obj);
			if (obj is DungeonRelic)
				return GetLink((DungeonRelic)obj);
			if (obj is DungeonResource)
				return GetLink((DungeonResource)obj);
			return null;
		}
		public static string GetLink(PitFighter value)
		{
			return LINK_FIGHTER + value.Id + "]";
		}
		public static string GetLink(PitPlayer value)
		{
			return LINK_PLAYER + value.Id + "]";
		}
		public static string GetLink(PitItem value)
		{
			return LINK_ITEM + value.Id + "]";
		}
		public static string GetLink(PitGuild value)
		{
			return LINK_GUILD + value.Id + "]";
		}
		public static string GetLink(PitDungeon value)
		{
			return LINK_DUNGEON + value.Id + "]";
		}
		public static string GetLink(PitQuest value)
		{
			return LINK_QUEST + value.Id + "]";
		}
		public static string GetLink(PitSquad value)
		{
			return LINK_SQUAD + value.Id + "]";
		}
		/// <summary>
		/// Relic and resource links carry Name instead of an id, which is why Discover reads them
		/// back as strings.
		/// </summary>
		public static string GetLink(DungeonRelic value)
		{
			return LINK_RELIC + value.Name + "]";
		}
		public static string GetLink(DungeonResource value)
		{
			return LINK_RESOURCE + value.Name + "]";
		}

		#endregion
	}
}
