/*
 * Connects to an IMAP server when constructed, reads a folder's messages into Email objects with
 * GetAllEmails, and moves chosen ones to another folder with MoveTo before Disconnect ends the
 * session. GetAllEmails records each Email's unique id in _ids, and MoveTo finds ids only through
 * that map, so every Email passed to MoveTo must come from an earlier GetAllEmails on the same
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;

namespace nsEmailServices
{
   /// <summary>
   /// An IMAP mailbox whose e-mails EmailTracker imports.
   /// </summary>
   public class EmailRepository
   {
      private readonly ImapClient _client = new ImapClient();
      /// <summary>
      /// Keys compare by reference, since Email does not override Equals; nothing removes entries.
      /// </summary>
      private readonly Dictionary<Email, UniqueId> _ids = new Dictionary<Email, UniqueId>();

      public EmailRepository(string server, int port, bool ssl, string username, string password)
      {
         _client.Connect(server, port, ssl);
         _client.Authenticate(username, password);
      }

      public List<Email> GetAllEmails(string folderName, bool unreadOnly)
      {
         IMailFolder folder = _client.GetFolder(folderName);
         folder.Open(FolderAccess.ReadOnly);
         List<Email> emails = new List<Email>();
         foreach (UniqueId id in folder.Search(unreadOnly ? SearchQuery.NotSeen : SearchQuery.All))
         {
            MimeMessage message = folder.GetMessage(id);
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            // A message with no From gets null sender fields; plain text wins over HTML.
            Email email = new Email(from?.Name, from?.Address, string.Join(", ", message.To.Mailboxes.Select(m => m.Address)), message.Subject, message.TextBody ?? message.HtmlBody,
                                    message.Importance == MessageImportance.High, message.Date.LocalDateTime, message.Attachments.OfType<MimePart>().Select(ToAttachment).ToList());
            _ids[email] = id;
            emails.Add(email);
         }
         return emails;
      }

      public void MoveTo(IEnumerable<Email> emails, string fromFolderName, string toFolderName)
      {
         IMailFolder folder = _client.GetFolder(fromFolderName);
         folder.Open(FolderAccess.ReadWrite);
         // Throws KeyNotFoundException for an Email not read by GetAllEmails; IMAP unique ids are
         // per folder.
         List<UniqueId> ids = emails.Select(email => _ids[email]).ToList();
         if (ids.Count > 0) folder.MoveTo(ids, _client.GetFolder(toFolderName));
      }

      public void Disconnect()
      {
         _client.Disconnect(true);
      }

      private static EmailAttachment ToAttachment(MimePart part)
      {
         using (MemoryStream stream = new MemoryStream())
         {
            part.Content.DecodeTo(stream);
            return new EmailAttachment(stream.ToArray(), part.FileName, part.ContentType.MimeType);
         }
      }
   }
}
