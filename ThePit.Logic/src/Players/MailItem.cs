/*
 * Holds one mail entry with a hand-written binary form. Serialize and Deserialize must read and
 * write the same fields in the same order. The sender, the attached item and the body text are not
 * part of that form; they are set afterwards through their setters. BodyHash, BodyLength and
 * EventNotice are not written either.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Players {
  public class MailItem : ISbSerializable {
    /// <summary>
    /// int.MinValue marks "none" for Id, SenderId and ItemId; HasAttachment tests ItemId against
    /// it.
    /// </summary>
    public int Id = int.MinValue;
    public bool IsNew = true;
    public string Subject = string.Empty;
    public int Silvers;
    public int SenderId = int.MinValue;
    public int ItemId = int.MinValue;
    public DateTime SendTimeUtc;
    public DateTime ExpireTimeUtc;
    public int BodyHash;
    public int BodyLength;

    public bool EventNotice;

    /// <summary>
    /// Must be changed together with Serialize: the fixed part covers the numeric and flag fields,
    /// and the subject adds its length.
    /// </summary>
    public int SerializedByteCount => 34 + Subject.Length;
    /// <summary>
    /// A mail counts as having an attachment with an item, or with a positive silver amount; zero
    /// or negative silvers alone do not count.
    /// </summary>
    public bool HasAttachment => ItemId != int.MinValue || Silvers > 0;

    public PitPlayer Sender => _sender;
    [NonSerialized] private PitPlayer _sender;

    public PitItem AttachedItem => _attachedItem;
    [NonSerialized] private PitItem _attachedItem;

    public string BodyTemp => _bodyTemp;
    [NonSerialized] private string _bodyTemp;

    public MailItem() { }

    public MailItem(IBinaryBuffer data) {
      Deserialize(data);
    }

    public bool IsOlderThan(MailItem other) {
      return SendTimeUtc < other.SendTimeUtc;
    }

    /// <summary>
    /// Expiry includes the exact moment: at utcNow == ExpireTimeUtc the mail is already expired.
    /// </summary>
    public bool IsExpired(DateTime utcNow) {
      return utcNow >= ExpireTimeUtc;
    }

    /// <summary>
    /// Clamped at 0 from expiry onward, so the result is never negative.
    /// </summary>
    public double GetExpireTimeSeconds(DateTime utcNow) {
      return utcNow >= ExpireTimeUtc ? 0 : (ExpireTimeUtc - utcNow).TotalSeconds;
    }

    public void SetSender(PitPlayer sender) {
      _sender = sender;
    }

    public void SetAttachedItem(PitItem item) {
      _attachedItem = item;
    }

    public void SetBody(string body) {
      _bodyTemp = body;
    }

    /// <summary>
    /// Cuts Subject down to 26 characters on the object itself, not only in the written data, so
    /// the object no longer holds the longer subject.
    /// </summary>
    public void Serialize(IBinaryBuffer data) {
      if (Subject.Length > PitConstants.MAIL_MAX_SUBJECT_LENGTH) {
        Subject = Subject.Substring(0, PitConstants.MAIL_MAX_SUBJECT_LENGTH);
      }
      
      data.Write(Id);
      data.Write(IsNew);
      data.Write(Subject);
      data.Write(SenderId);
      data.Write(ItemId);
      data.Write(Silvers);
      data.Write(SendTimeUtc.Ticks);
      data.Write(ExpireTimeUtc.Ticks);
    }

    public void Deserialize(IBinaryBuffer data) {
      Id = data.GetInt();
      IsNew = data.GetBool();
      Subject = data.GetString();
      SenderId = data.GetInt();
      ItemId = data.GetInt();
      Silvers = data.GetInt();
      // Rebuilds both times from ticks and marks them UTC, matching the Ticks written by
      // Serialize.
      SendTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
      ExpireTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
    }
  }
}
