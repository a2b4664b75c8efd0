/*
 * Client request holding one mail id as an int; Get copies the id from the MailItem into a fresh
 * instance on every call.
 */
using NUtility;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class MailTakeAttachmentRequest : ClientRequest
	{
		public int MailId;

		#region Logic

		public override byte TypeIdentityByte { get { return 20; } }

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(MailId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			MailId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		public static MailTakeAttachmentRequest Get(MailItem mail)
		{
			MailTakeAttachmentRequest result = new MailTakeAttachmentRequest();
			result.MailId = mail.Id;
			return result;
		}

		#endregion
	}
}
