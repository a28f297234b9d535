/*
 * A button that can ask a Yes/No/Cancel question before handling a click, raise one event per
 * answer, run a report through its parent form, and highlight itself while focused. The click
 * handler checks the question first and stops on No or Cancel. Otherwise it raises ButtonClick,
 * then AnswerClickYes, then exports the report, and finally passes the click to the base class.
 * Focus handlers subscribed in the constructor swap and restore the back colour.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using nsComponents;
using nsCommon;
using nsCommon.MDI.Threads;
using nsConstants;
using nsEnums;
using nsInterfaces;
using nsMetaObjects;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(Button))]
    public class MetaButton : MetaTabButton, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        public event EventHandler ButtonClick;

        /// <summary>
        /// udalosti vyvolane pri odpovedi na otazku zobrazenu pri kliknuti
        /// </summary>
        public event EventHandler AnswerClickYes, AnswerClickNo, AnswerClickCancel;

        /// <summary>
        /// The colour saved on gaining focus, so that LostFocus can restore it.
        /// </summary>
        private Color _backColorBeforeFocus;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public MetaButton()
        {
            // These values match the DefaultValue attributes of the two properties.
            HighlightOnFocus = true;
            ReportId = -1;

            // The focus subscriptions are handed to MDIx.MainGuiThreadSafeExecution as a delegate.
            MDIx.MainGuiThreadSafeExecution(() =>
                {
                    GotFocus += MetaButton_GotFocus;
                    LostFocus += MetaButton_LostFocus;
                });
        }

        #region --- Behavior ---
        #region --- Interfcae IMetaComponent ---

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public override string ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }
        #endregion

        #region --- Meta-Properties ---

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak určujúci, či má byť v prípade získania focusu tlačidlo zvýraznené (predvolenou farbou)")]
        public bool HighlightOnFocus { get; set; }

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Otázka položená používateľovi pri kliknutí na tlačidlo, s možnosťami Áno, Nie, Storno. Odpoveď Áno vyvolá pokračovanie štandardného spracovania kliknutia a spustenie udalosti ButtonClick. Akákoľvek odpoveď vyvolá príslušné udalosti AnswerClickYes, AnswerClickNo, AnswerClickCancel.")]
        public string QuestionOnClick { get; set; }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či sa má preskočiť otázka pri kliknutí.")]
        public bool SkipQuestionOnClick { get; set; }

        [Browsable(true)]
        [DefaultValue(-1)]
        [Description("ID reportu, ktorý sa má spustiť pri stlačení tlačidla. Ak je hodnota VoidRecordId nespustí sa žiadny report.")]
        public int ReportId { get; set; }
        #endregion

        #endregion

        #region --- ANALYZE-FUNCTIONS ---
        #region --- Click ---

        protected override void Button_Click(object sender, EventArgs e)
        {
            try
            {
                // The question is shown only when it is non-empty and SkipQuestionOnClick is
                // false. Each answer raises its own answer event; any answer other than Yes then
                // ends the click.
                DialogResult answer = DialogResult.None;
                // Example: with a question set and the answer No, AnswerClickNo fires and the
                // method returns, so ButtonClick, the report and the base click never run. With an
                // empty question the answer stays None and all of them run.
                if (!Common.IsNullOrEmpty(QuestionOnClick))
                    if (!SkipQuestionOnClick)
                        answer = MDIx.ShowMessageBox(QuestionOnClick, Text, MessageBoxButtons.YesNoCancel,
                                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (answer == DialogResult.No && AnswerClickNo != null) AnswerClickNo(this, e);
                if (answer == DialogResult.Cancel && AnswerClickCancel != null) AnswerClickCancel(this, e);
                if (answer != DialogResult.None && answer != DialogResult.Yes)
                    return;

                if (ButtonClick != null) ButtonClick(this, e);
                // The Yes answer event fires only when the question was shown and answered Yes.
                if (answer == DialogResult.Yes && AnswerClickYes != null) AnswerClickYes(this, e);

                // Runs after the click events. The report is exported by the IMetaForm that
                // Parent<IMetaForm>() returns.
                if (ReportId != -1)
                    this.Parent<IMetaForm>().ExportReport(ReportId);

                // Base handling comes last, and only on paths the question did not stop.
                base.Button_Click(sender, e);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown carrying only the inner message text.
                throw new Exception("Chyba pri spracovávaní kliknutia na tlačidlo\n\n" + ex.Message);
            }
        }

        #endregion

        #region --- Metoody, ktore obsluhuju udalosti, ktore su v base controloch ---

        protected virtual void MetaButton_GotFocus(object sender, EventArgs e)
        {
            if (HighlightOnFocus)
            {
                // The current colour is saved before ComponentConstants.DefaultBackColorOnFocus is
                // applied.
                _backColorBeforeFocus = this.BackColor;
                this.BackColor = ComponentConstants.DefaultBackColorOnFocus;
            }
        }

        protected virtual void MetaButton_LostFocus(object sender, EventArgs e)
        {
            // The flag is read again here, so it must keep the same value between gaining and
            // losing focus for the saved colour to come back.
            if (HighlightOnFocus)
            {
                this.BackColor = _backColorBeforeFocus;
            }
        }
        #endregion
        #endregion
    }
}
