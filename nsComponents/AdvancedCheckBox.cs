/*
 * Adds two behaviours to a WinForms check box: a temporary background highlight while it has
 * focus, and a switchable layout that places the check mark beside the text or below it. The
 * constructor records the base control's alignment, margin and padding so that the Layout setter
 * can later restore them. It also exposes the data flags of ICustomComponent, and reports a value
 * whenever the check state is not Indeterminate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using nsConstants;
using nsEnums;
using nsInterfaces;

namespace nsComponents
{
    public class AdvancedCheckBox : CheckBox, ICustomComponent
    {
        /// <summary>
        /// Holds the BackColor saved by the most recent GotFocus that ran with HighlightOnFocus
        /// set; LostFocus writes it back.
        /// </summary>
        private Color _backColorBeforeFocus;
        private ControlWithLabelLayout _layout;
        /// <summary>
        /// These four defaults are read in the constructor, after the base CheckBox is built, so
        /// that switching Layout back to Horizontal restores the control's own initial values
        /// rather than anything a Vertical layout set.
        /// </summary>
        private ContentAlignment _defaultCheckAlign;
        private ContentAlignment _defaultTextAlign;
        private Padding _defaultMargin;
        private Padding _defaultPadding;

        /// <summary>
        /// The focus handlers are attached before the defaults are captured; the order does not
        /// matter, because neither handler touches alignment, margin or padding.
        /// </summary>
        public AdvancedCheckBox()
        {
            HighlightOnFocus = true;
            GotFocus += AdvancedCheckBox_GotFocus;
            LostFocus += AdvancedCheckBox_LostFocus;

            _defaultCheckAlign = CheckAlign;
            _defaultTextAlign = TextAlign;
            _defaultMargin = Margin;
            _defaultPadding = Padding;
        }

        /// <summary>
        /// Saves the current color before replacing it, so LostFocus can undo the highlight; with
        /// HighlightOnFocus off, neither the color nor the saved value changes.
        /// </summary>
        protected virtual void AdvancedCheckBox_GotFocus(object sender, EventArgs e)
        {
            if (HighlightOnFocus)
            {
                _backColorBeforeFocus = BackColor;
                BackColor = ComponentConstants.DefaultBackColorOnFocus;
            }
        }

        /// <summary>
        /// If HighlightOnFocus is switched on between GotFocus and LostFocus, this restores
        /// whatever _backColorBeforeFocus last held, possibly its default value.
        /// </summary>
        protected virtual void AdvancedCheckBox_LostFocus(object sender, EventArgs e)
        {
            if (HighlightOnFocus)
            {
                BackColor = _backColorBeforeFocus;
            }
        }

        #region Properties

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak určujúci, či má byť v prípade získania focusu zvýraznený label (predvolenou farbou)")]
        public bool HighlightOnFocus { get; set; }

        /// <summary>
        /// Assigning the value the field already holds does nothing, so none of the alignment, size
        /// or spacing below is reapplied in that case.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ControlWithLabelLayout.Horizontal)]
        [Description("Spôsob rozloženia buniek")]
        public ControlWithLabelLayout Layout
        {
            get { return _layout; }
            set
            {
                try
                {
                    if (_layout != value)
                    {
                        _layout = value;
                        switch (_layout)
                        {
                            case ControlWithLabelLayout.Horizontal:
                                AutoSize = true;
                                CheckAlign = _defaultCheckAlign;
                                TextAlign = _defaultTextAlign;
                                Margin = _defaultMargin;
                                Padding = _defaultPadding;
                                break;
                            // Vertical puts the check mark centred under centred text; AutoSize is
                            // turned off first so the fixed Height of 42 is kept instead of being
                            // recalculated.
                            case ControlWithLabelLayout.Vertical:
                                AutoSize = false;
                                CheckAlign = ContentAlignment.BottomCenter;
                                TextAlign = ContentAlignment.TopCenter;
                                Margin = new Padding(8);
                                Padding = new Padding(2);
                                Height = 42;
                                break;
                            // Any enum value other than the two handled ones throws here, and the
                            // catch below wraps it again; _layout has already been set to the
                            // unknown value by then.
                            default: throw new Exception("Neznáma hodnota vlastnosti Layout");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure in the setter is rethrown with a prefix message, two line-feed
                    // characters, then the inner message, and the original exception is kept as
                    // InnerException.
                    throw new Exception("Chyba pri nastavovaní vzhľadu AdvancedCheckBoxu" + (new string(Convert.ToChar(10), 2)) + ex.Message, ex);
                }
            }
        }

        #region IData Members

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        #region DataRequired

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        #endregion

        #region DataDefined

        /// <summary>
        /// Always null, so no defined/undefined answer is given through this property; use
        /// HasDataValue instead.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region DataErrorMessage

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// False only for CheckState.Indeterminate; both Checked and Unchecked count as an entered
        /// value.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            get
            {
                return CheckState != CheckState.Indeterminate;
            }
        }

        #endregion
    }
}
