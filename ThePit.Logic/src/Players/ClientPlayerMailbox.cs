/*
 * Caches mail on the client in three dictionaries: pages of mail by page number, mail by id, and
 * body text by id. SetPage fills both the page and the id lookups. SetBody stores text by id and
 * copies it onto any cached mail with that id. Clear empties the page and id caches but leaves the
 * stored bodies.
 */
using System.Collections.Generic;
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Players {
  public class ClientPlayerMailbox {
    public readonly PitPlayer Player;
    public int NewMailCount { get; set; }
    
    private readonly Dictionary<byte, MailItem[]> _mailByPage = new Dictionary<byte, MailItem[]>();
    private readonly Dictionary<int, string> _mailBodies = new Dictionary<int, string>();
    private readonly Dictionary<int, MailItem> _mailById = new Dictionary<int, MailItem>();

    public ClientPlayerMailbox(PitPlayer player) {
      Player = player;
    }

    public MailItem Get(int id) {
      _mailById.TryGetValue(id, out var m);
      return m;
    }

    /// <summary>
    /// Body text in _mailBodies survives this call, so GetBody can still return text for mail that
    /// is no longer cached.
    /// </summary>
    internal void Clear() {
      _mailByPage.Clear();
      _mailById.Clear();
    }
    
    internal string GetBody(int mailId) {
      _mailBodies.TryGetValue(mailId, out var body);
      return body;
    }

    /// <summary>
    /// The body is stored even when no cached mail has this id. Every page is scanned, so the same
    /// mail appearing on two pages gets the body twice; the last match is returned, or null if
    /// there is none.
    /// </summary>
    internal MailItem SetBody(int mailId, string body) {
      _mailBodies[mailId] = body;
      MailItem mail = null;
      
      foreach (var mailPage in _mailByPage.Values) {
        foreach (var m in mailPage) {
          if (m.Id == mailId) {
            mail = m;
            m.SetBody(body);
          }
        }
      }

      return mail;
    }

    /// <summary>
    /// Returns null both for a page never set and for a page set to null.
    /// </summary>
    internal MailItem[] GetPage(byte page) {
      _mailByPage.TryGetValue(page, out var mails);
      return mails;
    }

    /// <summary>
    /// Entries from an earlier page are not removed from _mailById when a page is replaced; they
    /// stay until Clear.
    /// </summary>
    internal void SetPage(byte page, MailItem[] mails) {
      _mailByPage[page] = mails;
      
      if (mails != null) {
        foreach (var mail in mails) {
          _mailById[mail.Id] = mail;
        }
      }
    }
  }
}
