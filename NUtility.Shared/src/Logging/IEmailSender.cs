/*
 * Sends a message body, optionally with a subject, as plain text or HTML.
 */
namespace NUtility.Shared.Logging
{
    public interface IEmailSender
    {
        void Send(string body, bool isBodyHtml = false);
        void Send(string subject, string body, bool isBodyHtml = false);
    }
}
