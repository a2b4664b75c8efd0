/*
 * Keeps a player's mail on the server, newest insertions first, and caches paged commands and the
 * count of new mail. Whenever mail is added, removed or changed, OnChanged must be called so those
 * caches are rebuilt. Delete and PurgeExpired choose items, and both go through Remove. Remove
 * returns each attachment to the player's items, or deletes it when the player's items are full.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class ServerPlayerMailbox
    {
        /// <summary>
        /// Pages are numbered 0 to MAX_PAGE, so at most 14 pages of 15 items each, or 210 slots,
        /// can be served.
        /// </summary>
        public const int MAIL_PER_PAGE = 15;
        public const int MAX_ITEMS = 200;
        public const int MAX_PAGE = 13;

        public bool IsFull
        {
            get
            {
                // True only above MAX_ITEMS, so the box reports full at 201 items, not 200.
                return _values.Count > MAX_ITEMS;
            }
        }

        public int ServerCount
        {
            get
            {
                return _values.Count;
            }
        }

        public IEnumerable<MailItem> Values
        {
            get
            {
                return _values;
            }
            set
            {
                _values.Clear();
                _values.AddRange(value);
                OnChanged();
            }
        }

        public byte NewMailCount
        {
            get
            {
                // int.MinValue marks the count as stale. The byte cast wraps, so 300 new items
                // would read as 44.
                if (_newMailCount == int.MinValue)
                {
                    _newMailCount = _values.Count(o => o.IsNew);
                }
                return (byte)_newMailCount;
            }
        }

        public readonly PitPlayer Player;

        /// <summary>
        /// Page commands are built once per page and reused until OnChanged clears them.
        /// </summary>
        private readonly Dictionary<byte, SetMailboxPageCommand> _setPageCommands = new Dictionary<byte, SetMailboxPageCommand>();
        private readonly List<MailItem> _values = new List<MailItem>();

        private int _newMailCount = int.MinValue;

        public ServerPlayerMailbox(PitPlayer player)
        {
            Player = player;
        }

        public MailItem Get(int mailId)
        {
            return _values.FirstOrDefault(o => o.Id == mailId);
        }

        public void Add(MailItem item)
        {
            // New mail goes to index 0, so page 0 shows the most recently added items.
            _values.Insert(0, item);
            OnChanged();
        }

        /// <summary>
        /// If any item with the id is an event notice, the whole delete is refused and false is
        /// returned. An id with no match also returns false.
        /// </summary>
        public bool Delete(IPitServer server, int mailId)
        {
            List<MailItem> toRemove = null;
            foreach (MailItem item in _values)
            {
                if (item.Id == mailId)
                {
                    if (item.EventNotice)
                    {
                        return false;
                    }
                    if (toRemove == null)
                    {
                        toRemove = new List<MailItem>();
                    }
                    toRemove.Add(item);
                }
            }
            return Remove(server, toRemove);
        }

        /// <summary>
        /// Returns null past MAX_PAGE or past the end of the mail. For example, with 37 items, page
        /// 2 starts at offset 30 and holds 7 items, and page 3 is null.
        /// </summary>
        public SetMailboxPageCommand GetPageCommand(byte page)
        {
            if (page > MAX_PAGE)
            {
                return null;
            }

            int offset = page * MAIL_PER_PAGE;
            if (offset >= _values.Count)
            {
                return null;
            }

            SetMailboxPageCommand command;
            // A cached command is returned as-is, so it is stale if the mail changed without a
            // call to OnChanged.
            if (_setPageCommands.TryGetValue(page, out command))
            {
                return command;
            }

            int limit = MAIL_PER_PAGE;
            if (offset + limit > _values.Count)
            {
                limit = _values.Count - offset;
            }

            MailItem[] mail = new MailItem[limit];
            for (int i = 0; i < limit; i++)
            {
                mail[i] = _values[offset + i];
            }
            command = new SetMailboxPageCommand
            {
                Page = page,
                Values = mail
            };
            _setPageCommands[page] = command;
            return command;
        }

        /// <summary>
        /// Returns true when anything was removed. When the box is full, exactly one extra item is
        /// chosen first: the oldest mail without an attachment, or the oldest mail overall if every
        /// item has one. All expired items are then added to the removal list.
        /// </summary>
        public bool PurgeExpired(IPitServer server, DateTime utcNow)
        {
            if (_values.Count == 0)
            {
                return false;
            }

            List<MailItem> toRemove = null;
            if (IsFull)
            {
                MailItem oldestWithoutAttachment = null;
                MailItem oldest = null;
                foreach (MailItem item in _values)
                {
                    if (!item.HasAttachment)
                    {
                        if (oldestWithoutAttachment == null || item.IsOlderThan(oldestWithoutAttachment))
                        {
                            oldestWithoutAttachment = item;
                        }
                    }
                    if (oldest == null || item.IsOlderThan(oldest))
                    {
                        oldest = item;
                    }
                }
                toRemove = new List<MailItem>
                {
                    oldestWithoutAttachment ?? oldest
                };
            }

            foreach (MailItem item in _values)
            {
                if (item.IsExpired(utcNow))
                {
                    if (toRemove == null)
                    {
                        toRemove = new List<MailItem>();
                    }
                    toRemove.Add(item);
                }
            }

            return Remove(server, toRemove);
        }

        /// <summary>
        /// Returns false for a null or empty list. Each removed item loses its new flag, its
        /// silvers, its item id and its attachment.
        /// </summary>
        private bool Remove(IPitServer server, List<MailItem> toRemove)
        {
            if (toRemove == null || toRemove.Count == 0)
            {
                return false;
            }

            foreach (MailItem item in toRemove)
            {
                _values.Remove(item);

                // The attachment is captured before being detached from the mail, so it can still
                // be returned or deleted below.
                var attItem = item.AttachedItem;
                item.IsNew = false;
                item.Silvers = 0;
                item.ItemId = int.MinValue;
                item.SetAttachedItem(null);

                if (attItem != null)
                {
                    // If the player's items are full, the attachment is removed from its location
                    // and deleted. Otherwise it moves to the player and the location change is
                    // published.
                    if (Player.Items.IsFull)
                    {
                        attItem.Location.Remove();
                        server.DeleteItem(attItem, "EXPIRED MAIL");
                    }
                    else
                    {
                        attItem.Location.Set(Player);
                        server.PublishChange(attItem.Location);
                    }
                }
            }
            // One OnChanged covers the whole batch.
            OnChanged();
            return true;
        }

        /// <summary> Use this method when a MailItem is added, removed, or changed </summary>
        public void OnChanged()
        {
            // Resetting to int.MinValue and clearing the page cache forces NewMailCount and
            // GetPageCommand to rebuild from the current list.
            _newMailCount = int.MinValue;
            _setPageCommands.Clear();
        }
    }
}
