/*
 * Holds an e-mail's data and attached files, and sends an e-mail through SMTP. EmailRepository
 * builds an Email from a read message, and other callers build one with screenshots rendered to
 * PNG attachments. SendEmailSync copies sender, recipient, subject, body, priority and attachments
 * into a System.Net.Mail message and reports success as a bool, while SendEmailAsync runs the same
 * work on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using nsEnums;

namespace nsEmailServices
{
   /// <summary>
   /// A file attached to an e-mail.
   /// </summary>
   public class EmailAttachment
   {
      public EmailAttachment(byte[] content, string name, string mediaType)
      {
         Content = content;
         Name = name;
         MediaType = mediaType;
      }

      public byte[] Content { get; private set; }
      public string Name { get; private set; }
      public string MediaType { get; private set; }
   }

   /// <summary>
   /// An e-mail, sent through EmailServices or read from a mailbox by EmailRepository.
   /// </summary>
   public class Email
   {
      /// <summary>
      /// Date is the moment of construction, not a send time.
      /// </summary>
      public Email(string fromName, string fromEmail, string to, string subject, string text, bool highPriority)
         : this(fromName, fromEmail, to, subject, text, highPriority, DateTime.Now, new List<EmailAttachment>())
      { }

      /// <summary>
      /// A null screenshot sequence gives no attachments; otherwise the images are numbered from
      /// one, so two images become screenshot1.png and screenshot2.png.
      /// </summary>
      public Email(string fromName, string fromEmail, string to, string subject, string text, bool highPriority, IEnumerable<Image> screenshots)
         : this(fromName, fromEmail, to, subject, text, highPriority, DateTime.Now, (screenshots ?? new Image[0]).Select((image, i) => ToAttachment(image, "screenshot" + (i + 1) + ".png")).ToList())
      { }

      public Email(string fromName, string fromEmail, string to, string subject, string text, bool highPriority, DateTime date, List<EmailAttachment> attachments)
      {
         FromName = fromName;
         FromEmail = fromEmail;
         To = to;
         Subject = subject;
         Text = text;
         HighPriority = highPriority;
         Date = date;
         // A null list becomes empty so callers can enumerate Attachments without a check.
         Attachments = attachments ?? new List<EmailAttachment>();
      }

      public string FromName { get; private set; }
      public string FromEmail { get; private set; }
      public string To { get; private set; }
      public string Subject { get; private set; }
      public string Text { get; private set; }
      public bool HighPriority { get; private set; }
      public DateTime Date { get; private set; }
      public List<EmailAttachment> Attachments { get; private set; }

      private static EmailAttachment ToAttachment(Image image, string name)
      {
         using (MemoryStream stream = new MemoryStream())
         {
            // The image is re-encoded as PNG whatever its source format, matching the media type.
            image.Save(stream, ImageFormat.Png);
            return new EmailAttachment(stream.ToArray(), name, "image/png");
         }
      }
   }

   /// <summary>
   /// Sends e-mails through the SMTP server named by the settings SmtpHost and SmtpPort (the program's .config).
   /// </summary>
   public static class EmailServices
   {
      public static Task SendEmailAsync(Email email, EmailApi api)
      {
         // Because SendEmailSync catches every exception, the returned task does not fault on a
         // send failure.
         return Task.Run(() => SendEmailSync(email, api));
      }

      public static bool SendEmailSync(Email email, EmailApi api)
      {
         try
         {
            using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"] ?? "127.0.0.1", int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25")))
            using (MailMessage message = new MailMessage(new MailAddress(email.FromEmail, email.FromName), new MailAddress(email.To)))
            {
               message.Subject = email.Subject;
               message.Body = email.Text;
               message.Priority = email.HighPriority ? MailPriority.High : MailPriority.Normal;
               foreach (EmailAttachment attachment in email.Attachments)
                  message.Attachments.Add(new Attachment(new MemoryStream(attachment.Content), attachment.Name, attachment.MediaType));
               client.Send(message);
               return true;
            }
         }
         catch (Exception)
         {
            // Every failure, from a bad address to an SMTP error, ends here, so callers learn only
            // that sending failed.
            return false;
         }
      }
   }
}
