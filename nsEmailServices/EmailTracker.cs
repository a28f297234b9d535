/*
 * Fetches messages from the Inbox folder and saves each one and its attachments with SQL inserts,
 * then moves the fetched messages to a PROCESSED folder. The parameterless Track reads the
 * connection settings and passes them to the parameterised Track, which runs the whole pass. Each
 * message is saved in three steps: the message row, then each uploaded attachment, then a link row
 * joining each attachment id to the message id.
 */
using System;
using System.Collections.Generic;

namespace nsEmailServices
{
    public static class EmailTracker
    {
        /// <summary>
        /// Replaced on every Track call and used only within that call.
        /// </summary>
        private static EmailRepository _repository;

        public static void Track()
        {

            // Only the first settings row is used, and an empty table fails here before any
            // connection is made.
            System.Data.DataRow Row = nsDB.DB.GetAllData("data_email_nastavenie").Rows[0];
            Track(Row["server"].ToString(),
                  nsCommon.ConvertValue.ToInt(Row["port"]),
                  Row["prihlasovacie_meno"].ToString(),
                  nsAppObjects.Access.DecryptPassword(Row["heslo"].ToString(), "ENCRYPTION_KEY_PLACEHOLDER"),
                  nsCommon.ConvertValue.ToBool(Row["ssl"]));
        }

        public static void Track(string server, int port, string username, string password, bool ssl)
        {
            _repository = new EmailRepository(server, port, ssl, username, password);

            var list = _repository.GetAllEmails("Inbox", false);

            SaveEmails(list);

            // Runs only after every message is saved without throwing, so a failure part-way
            // leaves the whole fetched list in Inbox and skips Disconnect.
            _repository.MoveTo(list, "Inbox", "PROCESSED");

            _repository.Disconnect();
        }

        private static void SaveEmails(IEnumerable<Email> emails)
        {
            foreach (Email email in emails)
            {
                SaveEmail(email);
            }
        }

        private static void SaveEmail(Email email)
        {
            // C# evaluates arguments left to right, so the message row is inserted before its
            // attachments are uploaded.
            SaveEmail(SaveEmailInfo(email), SaveAttachments(email));
        }

        private static int SaveEmailInfo(Email email)
        {
            // The id comes from the sequence and is read back through RETURNING, and the date is
            // formatted to match the to_timestamp pattern.
            return (int)nsDB.DB.GetFirstValueFromSql(String.Format(@"
                    INSERT INTO {0}.data_email 
                    (id, predmet, odosielatel_meno, odosielatel_email, text_v_tele_emailu, prijemcovia, datum, validfrom, lastchange)
                    VALUES
                    ((SELECT nextval('{0}.data_email_id_seq')), {1}, {2}, 
                    {3}, {4}, {5}, to_timestamp('{6}', 'DD.MM.YYYY HH24:MI:SS'), now(), now())
                    RETURNING ID;", nsDB.DB.LoginWithQuotes,
                    DollarQuote(email.Subject, "subject"),
                    DollarQuote(email.FromName, "name"),
                    DollarQuote(email.FromEmail, "email"),
                    DollarQuote(email.Text, "body"),
                    DollarQuote(email.To, "receivers"),
                    email.Date.ToString("dd.MM.yyyy HH:mm:ss")));
        }

        private static string DollarQuote(object value, string tag)
        {
            string text = Convert.ToString(value) ?? string.Empty;
            string delimiter = "$" + tag + "$";
            int suffix = 0;

            // Loops while the delimiter appears inside the text or straddles its end. Example: for
            // text a$body$b with tag body, $body$ is found at 1 rather than 8, so $body1$ is tried
            // next and found only at 8, giving $body1$a$body$b$body1$.
            while ((text + delimiter).IndexOf(delimiter, StringComparison.Ordinal) != text.Length)
            {
                suffix++;
                delimiter = "$" + tag + suffix + "$";
            }

            return delimiter + text + delimiter;
        }

        private static void SaveEmail(int emailId, IEnumerable<int> attachmentsIds)
        {
            foreach (int attachmentId in attachmentsIds)
            {
                SaveEmail(emailId, attachmentId);
            }
        }

        private static void SaveEmail(int emailId, int attachmentId)
        {
            // FK49 receives the attachment id and FK72 the message id, and createdbyfk is fixed at
            // -1.
            nsDB.DB.ExecuteSql(String.Format(@"
                    INSERT INTO {0}.dale 
                    (FK49, FK72, createdbyfk, validfrom)
                    VALUES
                    ({1}, {2}, -1, now());",
                    nsDB.DB.LoginWithQuotes, attachmentId, emailId));
        }

        private static IEnumerable<int> SaveAttachments(Email email)
        {
            return SaveAttachments(email.Attachments);
        }

        private static IEnumerable<int> SaveAttachments(IEnumerable<EmailAttachment> attachments)
        {
            // Built eagerly so that all attachments are stored before any link rows; an empty
            // collection yields no ids and no links.
            List<int> ids = new List<int>();

            foreach (EmailAttachment attachment in attachments)
            {
                ids.Add(SaveAttachemnt(attachment));
            }

            return ids;
        }

        private static int SaveAttachemnt(EmailAttachment attachment)
        {
            // The upload comes first because the attachment row stores the file id it returns.
            int fileId = nsComponents.DbFileServices.UploadFileToDatabase(attachment.Content, attachment.Name);

            return (int)nsDB.DB.GetFirstValueFromSql(String.Format(@"
                    INSERT INTO {0}.data_priloha (id, validfrom, lastchange, priloha, vytvorene_importom)
                    VALUES
                    ((SELECT nextval('{0}.data_priloha_id_seq')), now(), now(), {1}, '{2}')
                    RETURNING ID;",
                    nsDB.DB.LoginWithQuotes, fileId, "True"));
        }

    }
}
