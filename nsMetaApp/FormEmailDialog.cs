/*
 * Modal dialog that asks for a recipient e-mail address. The Email setter prefills the text box.
 * Ok checks the text with Common.IsValidEmail and, only when the check passes, copies it into
 * Email and closes with DialogResult.OK. An invalid address shows an error box and leaves the
 * dialog open. Cancel and Escape close without changing Email. The Escape handler and Dispose run
 * their work through MDI.MainGuiThreadSafeExecution.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using nsComponents;
using nsComponents.Forms;
using nsCommon;
using nsCommon.MDI;
using nsMetaComponents;


namespace nsMetaApp
{
    public partial class FormEmailDialog : FormBase
    {
        /// <summary>
        /// Holds the last address that was assigned or accepted. Typing in the box alone never
        /// changes it.
        /// </summary>
        private string _email;

        public FormEmailDialog()
        {
            InitializeComponent();
            Init(null);

            IsModal = true;
            StartPosition = FormStartPosition.CenterScreen;

            // Enter runs AcceptButton_Click. buttonAccept has no DialogResult of its own, so the
            // dialog closes only when validation passes.
            AcceptButton = buttonAccept;
            buttonAccept.Click += new EventHandler(AcceptButton_Click);
            buttonCancel.Click += new EventHandler(CancelButton_Click);
        }
        
        public string Email
        {
            get { return _email; }

            set
            {
                _email = value;
                emailMetaTextBoxWithLabel.Text = _email;
            }
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            if (!Common.IsValidEmail(emailMetaTextBoxWithLabel.Text))
            {
                HandleInvalidEmail(emailMetaTextBoxWithLabel.Text);
            }
            else
            {
                _email = emailMetaTextBoxWithLabel.Text;
                DialogResult = DialogResult.OK;

                Close();
                base.Dispose();
            }
        }

        private void HandleInvalidEmail(string email)
        {
            if (MDI.ShowMessageBox("Email: " + email + " nie je platná emailová adresa.", "Neplatný email.",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error) == DialogResult.OK)
            {
                // Selecting the whole entry lets the user overwrite the rejected address at once.
                emailMetaTextBoxWithLabel.TextBox.SelectAll();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            Close();
            base.Dispose();
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            try
            {
                // Escape closes the dialog without setting DialogResult. The key is still handed
                // to base.ProcessCmdKey afterwards.
                if (keyData == Keys.Escape)
                {
                    MDI.MainGuiThreadSafeExecution(delegate()
                    {
                        Close();
                        base.Dispose();
                    }
                   );
                }
            }
            catch (Exception err)
            {
                // Any failure is rethrown as a new Exception whose message carries the original
                // message after a fixed prefix.
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + err.Message);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public override void Init(object[] initParameters)
        {
            SetIcon(MDI.DefaultChildWindowIcon);
        }

        public override void ShowData(int recordId, object info)
        {
            // Not implemented
        }

        public override bool Initialized { get; set; }

        /// <summary>
        /// No record stands behind this dialog, so it reports -1 here and FormDataChanged always
        /// returns false.
        /// </summary>
        public override int RecordId
        {
            get { return -1; }
        }

        [Browsable(false)]
        public override bool RecordDeleted { get; set; }

        [Browsable(false)]
        public override bool FormDataChanged
        {
            get { return false; }
        }

        protected override void Dispose(bool disposing)
        {
            MDI.MainGuiThreadSafeExecution(delegate()
            {
                if (disposing && components != null)
                    components.Dispose();

                base.Dispose(disposing);
            }
            );
        }
    }
}
