/*
 * Pairs an AdvancedTextBox with a label through ControlWithLabel, keeps a typed reference to that
 * text box, and forwards its options and data-state checks straight to it.
 */
using System.Windows.Forms;

namespace nsComponents
{
    /// <summary>
    ///     <para>Komponenta, ktorá spája pokročilý TextBox a jeho Label v neviditeľnom panely.</para>
    /// </summary>
    public class TextBoxWithLabel : ControlWithLabel<AdvancedTextBox>, nsInterfaces.ICustomComponent
    {
        /// <summary>
        /// Taken once in the constructor from the base class's Control; every property below reads
        /// or writes the inner text box through this field.
        /// </summary>
        private AdvancedTextBox _textBox;

        public TextBoxWithLabel()
        {
            _textBox = Control;
        }

        public AdvancedTextBox TextBox
        {
            get
            {
                return _textBox;
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid but settable in code, where it forwards to the
        /// inner text box.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowOnlyNumbers
        {
            get
            {
                return _textBox.AllowOnlyNumbers;
            }
            set
            {
                _textBox.AllowOnlyNumbers = value;
            }
        }

        /// <summary>
        /// This override and the one for HasDataValue answer from the inner text box, so validation
        /// of the wrapper reflects what was typed there.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public override bool? DataDefined
        {
            get
            {
                return _textBox.DataDefined;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public override bool HasDataValue
        {
            get
            {
                return _textBox.HasDataValue;
            }
        }

        /// <summary>
        /// Masking applies to the inner text box only; the label is unaffected.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Príznak, či má byť hodnota textboxu maskovaná predvoleným systémovým znakom hesla")]
        public bool UseSystemPasswordChar
        {
            get
            {
                return _textBox.UseSystemPasswordChar;
            }
            set
            {
                _textBox.UseSystemPasswordChar = value;
            }
        }

        [System.ComponentModel.DefaultValue(HorizontalAlignment.Left)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Horizontálne zarovnanie textu")]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return _textBox.TextAlign;
            }
            set
            {
                _textBox.TextAlign = value;
            }
        }
    }
}
