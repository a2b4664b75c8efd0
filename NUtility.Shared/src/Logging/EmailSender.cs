/*
 * Sends plain or HTML mail from one fixed sender address to one fixed recipient over SMTP, with
 * the server, port, credentials and default subject set once in the constructor. Each Send builds
 * a new UTF-8 message and SMTP client. Any failure is written to a local error file and the
 * console instead of being thrown to the caller.
 */
namespace NUtility.Shared.Logging
{
    using System.Net;
    using System.Net.Mail;
    using System.Text;

    public class EmailSender : IEmailSender
    {
        readonly MailAddress _from;
        readonly MailAddress _to;
        readonly string _defaultSubject;
        readonly string _smtp;
        readonly NetworkCredential _credentials;
        readonly int _port;

        public EmailSender(NetworkCredential credentials, string smtp, string fromEmailAccount, int port, string toEmail, string defaultSubject)
        {
            _port = port;
            _smtp = smtp;
            _credentials = credentials;
            // MailAddress parses the address here, so a malformed or empty sender or recipient
            // throws when the sender is constructed rather than on each Send.
            _from = new MailAddress(fromEmailAccount);
            _to = new MailAddress(toEmail);
            _defaultSubject = defaultSubject;
        }

        /// <summary>
        /// Uses the subject given to the constructor.
        /// </summary>
        public void Send(string body, bool isBodyHtml = false)
        {
            Send(_defaultSubject, body, isBodyHtml);
        }

        public void Send(string subject, string body, bool isBodyHtml = false)
        {
            try
            {
                MailMessage message = new MailMessage(_from, _to)
                    {
                        Body = body,
                        BodyEncoding = Encoding.UTF8,
                        Subject = subject,
                        SubjectEncoding = Encoding.UTF8,
                        IsBodyHtml = isBodyHtml
                    };

                SmtpClient client = new SmtpClient(_smtp, _port)
                    {
                        DeliveryMethod = SmtpDeliveryMethod.Network,
                        UseDefaultCredentials = false,
                        Credentials = _credentials
                    };

                // SSL is enabled on every port other than 25; for example, 587 or 465 turns it on,
                // and 25 sends without it.
                if (_port != 25)
                {
                    client.EnableSsl = true;
                }

                client.Send(message);
            }

                //something broke, try and handle it
            catch (System.Exception e)
            {
                try
                {
                    // The file name is relative, so the file lands in the process's current
                    // directory. An error while writing it is swallowed so the console output
                    // below still happens.
                    System.IO.File.AppendAllText("ERROR_SENDING_EMAILS.txt", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + e.Message + "\n" + e.StackTrace + "\n");
                }
                catch
                {
                    //do nothing...
                }
                
                System.Console.WriteLine(e);
            }
        }
    }
}
