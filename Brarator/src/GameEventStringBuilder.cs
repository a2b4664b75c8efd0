/*
 * Turns a game event into one rich-text log line with clickable links, and returns the objects
 * behind those links. Parse has the event write its message into a shared StringBuilder through
 * the Append overloads, then ChatLinkHelper.Discover runs over that raw text with this object as
 * the handler for the On… callbacks. Each callback resolves a link, rewrites its raw text in
 * _parsedText into a coloured link tag, and records the object with the link's start position.
 * Parse then sorts those records by position, wraps the line in the event's filter colour and may
 * flag a mention of the local player. All working state lives in fields and is reset in the
 * finally block, so Parse calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using UnityEngine;


/// <summary>
/// Lets a plain URL travel through the same link list as game objects. Both ArmoryUrl and ChatLink
/// return the URL itself, and the network send hooks throw NotSupportedException, so an instance
/// cannot be sent over the network.
/// </summary>
public class UrlChatLink : PitObject
{
    public readonly string Url;

    public UrlChatLink(string url)
    {
        Url = url;
    }

    public override string ArmoryUrl
    {
        get
        {
            return Url;
        }
    }

    public override string ChatLink
    {
        get
        {
            return Url;
        }
    }

    protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
    {
        throw new NotSupportedException();
    }
    protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
    {
        throw new NotSupportedException();
    }
    protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
    {
        throw new NotSupportedException();
    }
}

public class GameEventStringBuilder : IGameEventStringBuilder, IChatLinkHandler
{
    /// <summary>
    /// Pairs a resolved link object with the start index of its raw text; instances are pooled in
    /// _sortObjPool and reused across Parse calls.
    /// </summary>
    private class LinkSortObj : IComparable<LinkSortObj>
    {
        public object Value;
        public int Index;

        public int CompareTo(LinkSortObj other)
        {
            // Orders by Index ascending: an object at index 3 compared with one at 10 returns -1
            // and sorts first.
            return (other.Index == Index) ? 0 : ((other.Index < Index) ? 1 : -1);
        }
    }

    private const string LINK = "<link>";
    private const string BR_LINK = "</link>";
    private const string BR_COLOR = "</color>";

    private string _originalText;
    private string _parsedText;
    private IPitClient _client;
    private PitPlayer _myPlayer;
    private readonly StringBuilder _sb = new StringBuilder(1024);
    private readonly List<LinkSortObj> _sortObjs = new List<LinkSortObj>();
    private readonly Stack<LinkSortObj> _sortObjPool = new Stack<LinkSortObj>();

    public string Parse(IPitClient client, GameEventArgs e, out object[] linkObjs)
    {
        try
        {
            _client = client;
            _myPlayer = _client?.MyPlayer;

            // The event writes its message through this builder's Append methods, which fill _sb.
            e.GetLogMessage(client, this);

            // _originalText stays untouched because every callback receives positions in the
            // original text, while _parsedText is rewritten with each replacement.
            _originalText = _sb.ToString();
            _parsedText = _originalText;
            ChatLinkHelper.Discover(_originalText, this, true);

            // Sorting by start position puts linkObjs in the order the links appear in the text,
            // whatever order the callbacks came in.
            _sortObjs.Sort();
            linkObjs = _sortObjs.Select(o => o.Value).ToArray();

            var colorTag = GetColorTag(UiManager.GetColor(e.Filter));
            var fullStr = colorTag + _parsedText + BR_COLOR;

            // A mention of the local player is matched case-insensitively as "@" plus the name,
            // when it is followed by a space, ends the text or is the whole text. For a player
            // named Bob, "hi @bob there" matches but "hi @bobby" does not. A match prefixes a red
            // "!@ " and bolds the line.
            if (_myPlayer != null)
            {
                var origLower = _originalText.ToLower();
                var nameLower = ("@" + _myPlayer.Name).ToLower();
                if (origLower.Contains(nameLower + " ") || origLower.EndsWith(nameLower) || origLower.Equals(nameLower))
                {
                    return GetColorTag(Color.red) + "!@ </color><b>" + fullStr + "</b>";
                }
            }

            return fullStr;
        }
        catch (Exception ex)
        {
            // Any failure is logged and yields "ERROR" with no link objects.
            Debug.LogError(ex);
            linkObjs = new object[0];
            return "ERROR";
        }
        finally
        {
            _client = null;
            _originalText = null;
            _parsedText = null;

            // Every record goes back to the pool with its Value dropped, and _sb is emptied, so
            // the next Parse starts with an empty buffer and no stale objects.
            foreach (var linkSortObj in _sortObjs)
            {
                linkSortObj.Value = null;
                _sortObjPool.Push(linkSortObj);
            }
            _sortObjs.Clear();

            _sb.Length = 0;
        }
    }

    /// <summary>
    /// A null or empty string adds nothing.
    /// </summary>
    public void Append(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            _sb.Append(value);
        }
    }
    /// <summary>
    /// Whole numbers get group separators, so 12345 becomes "12,345" in a culture that groups with
    /// commas.
    /// </summary>
    public void Append(int value)
    {
        _sb.Append(value.ToString("#,0"));
    }
    /// <summary>
    /// Floats keep one decimal with group separators, so 1234.56 becomes "1,234.6".
    /// </summary>
    public void Append(float value)
    {
        _sb.Append(value.ToString("#,0.0"));
    }
    /// <summary>
    /// Game objects are written as their ChatLink text, the raw form that the On… callbacks later
    /// replace.
    /// </summary>
    public void Append(PitPlayer value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitFighter value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitItem value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitGuild value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitQuest value)
    {
        _sb.Append(value.ChatLink);
    }
    public void Append(PitDungeon value)
    {
        _sb.Append(value.ChatLink);
    }

    public override string ToString()
    {
        return _sb.ToString();
    }

    /// <summary>
    /// A known player is recorded with its start index, and every occurrence of the raw link text
    /// is replaced with the player's coloured tag. An unknown id becomes "[?PLAYER?]" and records
    /// nothing, so the returned objects cover only resolved links. The other id-based callbacks
    /// follow the same pattern against their own client collections.
    /// </summary>
    public void OnPlayer(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Players.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "[?PLAYER?]");
        }
    }
    public void OnFighter(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Fighters.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "[?FIGHTER?]");
        }
    }
    public void OnItem(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Items.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "[?ITEM?]");
        }
    }
    public void OnGuild(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Guilds.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "<?GUILD?>");
        }
    }
    public void OnQuest(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Quests.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "!?QUEST?!");
        }
    }
    public void OnSquad(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Squads.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            // A squad is named relative to the local player through GetDisplayName, so this tag
            // also depends on _myPlayer.
            var link = GetLinkTag(_myPlayer, pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "[?SQUAD?]");
        }
    }
    public void OnDungeon(int id, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        if (_client.Dungeons.TryGetValue(id, out var pitObj))
        {
            _sortObjs.Add(GetSortObj(pitObj, linkTextIndex));

            var link = GetLinkTag(pitObj);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "[?DUNGEON?]");
        }
    }
    public void OnRelic(string name, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        // Relics and resources are looked up by name through their own static Get rather than
        // through the client, and the record holds the object that Get returns.
        var pitRelic = DungeonRelic.Get(name);
        if (pitRelic != null)
        {
            _sortObjs.Add(GetSortObj(pitRelic, linkTextIndex));

            var link = GetLinkTag(pitRelic);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "{?RELIC?}");
        }
    }
    public void OnResource(string name, int linkTextIndex, int linkTextLength)
    {
        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        var pitRes = DungeonResource.Get(name);
        if (pitRes != null)
        {
            _sortObjs.Add(GetSortObj(pitRes, linkTextIndex));

            var link = GetLinkTag(pitRes);
            _parsedText = _parsedText.Replace(linkStr, link);
        }
        else
        {
            _parsedText = _parsedText.Replace(linkStr, "{?RESOURCE?}");
        }
    }
    public void OnUrl(string url, int linkTextIndex, int linkTextLength)
    {
        url = url.Trim();
        while (url.Contains("https://https://"))
        {
            url = url.Replace("https://https://", "https://");
        }
        while (url.Contains("http://http://"))
        {
            url = url.Replace("http://http://", "http://");
        }
        while (url.Contains("https://http://"))
        {
            url = url.Replace("https://http://", "https://");
        }
        while (url.Contains("http://https://"))
        {
            url = url.Replace("http://https://", "http://");
        }

        var linkStr = _originalText.Substring(linkTextIndex, linkTextLength);
        // The record keeps the full corrected URL; only the display text below is shortened.
        _sortObjs.Add(GetSortObj(new UrlChatLink(url), linkTextIndex));

        var lowerUrl = url.ToLower().Replace("http://", String.Empty).Replace("https://", String.Empty).Replace("www.", String.Empty);
        if (lowerUrl.Length > 64)
        {
            lowerUrl = lowerUrl.Substring(0, 64) + " ...";
        }
        var link = LINK + GetColorTag(SbManager<UiManager>.Instance.UrlColor) + "[LINK <u>" + lowerUrl + "</u>]</color>" + "</link>";
        _parsedText = _parsedText.Replace(linkStr, link);
    }

    /// <summary>
    /// Takes a record from the pool when one is available, and otherwise allocates a new one.
    /// </summary>
    private LinkSortObj GetSortObj(object obj, int index)
    {
        var linkSortObj = (_sortObjPool.Count == 0) ? new LinkSortObj() : _sortObjPool.Pop();
        linkSortObj.Value = obj;
        linkSortObj.Index = index;
        return linkSortObj;
    }

    /// <summary>
    /// Staff members show in green between "||" marks; every other player shows in square brackets
    /// in the colour UiManager returns for that player.
    /// </summary>
    private static string GetLinkTag(PitPlayer value)
    {
        if (value.StaffMember)
        {
            return LINK + GetColorTag(Color.green) + "||" + value.Name + "||</color>" + "</link>";
        }
        else
        {
            return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color>" + "</link>";
        }
    }
    /// <summary>
    /// Each kind has its own delimiters so the log tells them apart. Fighters (in their battle
    /// colour), dungeons, squads and items use square brackets, guilds use angle brackets, quests
    /// use dashes, and relics and resources use braces coloured by rarity.
    /// </summary>
    private static string GetLinkTag(PitFighter value)
    {
        return LINK + GetColorTag(UiManager.GetBattleColor(value)) + "[" + value.Name + "]</color>" + "</link>";
    }
    private static string GetLinkTag(PitDungeon value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color>" + "</link>";
    }
    private static string GetLinkTag(PitGuild value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "<" + value.Name + ">" + "</color>" + "</link>";
    }
    private static string GetLinkTag(PitQuest value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "-" + value.Name + "-" + "</color>" + "</link>";
    }
    private static string GetLinkTag(PitPlayer myPlayer, PitSquad value)
    {
        var name = value.GetDisplayName(myPlayer);
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + name + "]</color>" + "</link>";
    }
    private static string GetLinkTag(PitItem value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value)) + "[" + value.Name + "]</color>" + "</link>";
    }
    private static string GetLinkTag(DungeonRelic value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value.Rarity)) + "{" + value.Name + "}</color>" + "</link>";
    }
    private static string GetLinkTag(DungeonResource value)
    {
        return LINK + GetColorTag(UiManager.GetColor(value.Rarity)) + "{" + value.Name + "}</color>" + "</link>";
    }

    /// <summary>
    /// Builds a TextMeshPro hex colour tag from red, green and blue and drops alpha. Color.red,
    /// converted to Color32 as (255, 0, 0, 255), gives "&lt;#FF0000&gt;".
    /// </summary>
    private static string GetColorTag(Color32 value)
    {
        return "<#" + value.r.ToString("X2") + value.g.ToString("X2") + value.b.ToString("X2") + ">";
    }
}
