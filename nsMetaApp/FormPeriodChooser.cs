/*
 * Modal dialog that asks for a date range. Both pickers start at the same moment, and Ok copies
 * their values into StartOfPeriod and EndOfPeriod before closing. Each button carries a
 * DialogResult, so clicking it also sets the form's result. Cancel and Escape leave both
 * properties unchanged, so callers should read them only after DialogResult.OK.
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
    public partial class FormPeriodChooser : FormBase
    {
        public FormPeriodChooser()
        {
            InitializeComponent();

            IsModal = true;
            // DateTime.Now includes the time of day, so both ends start at the current moment
            // rather than at midnight.
            fromDateTimePicker.Value = DateTime.Now;
            toDateTimePicker.Value = DateTime.Now;
            StartPosition = FormStartPosition.CenterScreen;

            AcceptButton = acceptButton;
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Click += new EventHandler(AcceptButton_Click);

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Click += new EventHandler(CancelButton_Click);            
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            // Value is nullable, and .Value throws InvalidOperationException if a picker holds no
            // date. Both dates are copied as chosen, in whatever order the user set them.
            StartOfPeriod = fromDateTimePicker.Value.Value;
            EndOfPeriod = toDateTimePicker.Value.Value;

            Close();
            base.Dispose();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
            base.Dispose();
        }

        /// <summary>
        /// These keep default(DateTime) until the first accept.
        /// </summary>
        public DateTime StartOfPeriod { get; private set; }
        public DateTime EndOfPeriod { get; private set; }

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
                // Any failure is rethrown as a new Exception with the original message appended
                // after a fixed prefix.
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + err.Message);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public override void Init(object[] initParameters)
        {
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
