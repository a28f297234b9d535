/*
 * A currency-formatted number box that keeps its numeric value in a private nullable double
 * instead of parsing Text as its base does. Setting Value formats the number with FormatString and
 * CurrencySign. Entering the box swaps in a plain number for editing, TextChanged parses what the
 * user types back into the value, and leaving the box restores the formatted display. The
 * _valueIsBeingSet flag marks text changes made by the control itself, so the TextChanged handler
 * skips them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using nsCommon;
using nsEnums;
using nsInterfaces;
using System.Globalization;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(MaskedTextBox))]
    public class MetaCurrencyBox : MetaNumberBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        protected string _currencySign;
        /// <summary>
        /// The authoritative value; Text is only its display form.
        /// </summary>
        private double? _value = null;
        /// <summary>
        /// Set while the control writes Text itself, so that MetaCurrencyBox_TextChanged does not
        /// parse the control's own output.
        /// </summary>
        private bool _valueIsBeingSet;

        public MetaCurrencyBox()
        {
            // CurrencySign stores the value only in the DESIGN, RUNTIME or DESIGNRESIZED state, so
            // this default sticks only if the state at construction is one of those.
            this.CurrencySign = "€";
            this.TextChanged += MetaCurrencyBox_TextChanged;
            
            // The literal spaces group digits in threes, and Value's setter trims off any leading
            // padding.
            this.FormatString = "### ### ### ### ##0.#0";
        }

        public override void InitPropertyValuesToDefault
            (int idElement, Control wndParent)
        {
            try
            {
                base.InitPropertyValuesToDefault(idElement, wndParent);
                
                // Cycles through DESIGN and then restores the previous state, leaving the state
                // as it was.
                MetaComponentState state = State;
                State = MetaComponentState.DESIGN;
                State = state;
            }
            catch (System.Exception ex)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu" +
                                    " (MetaCurrencyBox).\n\n" +
                                    ex.Message);
            }
        }

        void MetaCurrencyBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                //private modifikacia hodnoty
                if (!_valueIsBeingSet)
                {
                    // Only user edits reach this point; the control's own writes are skipped by
                    // the flag.
                    if (string.IsNullOrEmpty(Text)) _value = null;
                    else
                    {
                        double tempValue;
                        // The currency sign and the grouping spaces are removed before parsing
                        // with the current culture. For example, "1 234,5 €" under a comma-decimal
                        // culture becomes 1234.5.
                        if (double.TryParse(Text.Replace(CurrencySign, string.Empty).Replace(" ", string.Empty), out tempValue))
                        {
                            _value = tempValue;
                            return;
                        }
                        // Both the invariant and the current-culture minus signs are accepted.
                        string negativeStrings = CultureInfo.InvariantCulture.NumberFormat.NegativeSign + CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
                        string allowedSymbols = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + negativeStrings;
                        // Partial input such as "-" or a lone decimal separator counts as zero. So
                        // does text containing a minus sign when no decimal separator is present,
                        // because IndexOf then returns -1.
                        if (Text.All(c => allowedSymbols.Contains(c))
                            || Text.IndexOfAny(negativeStrings.ToCharArray()) > Text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                        {
                            _value = 0;
                            return;
                        }
                        // Any other unparsable text throws, and the catch below wraps the error.
                        throw new Exception("Hodnota nie je číslo");
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní zmeny zobrazovanej hodnoty v CurrencyBoxe\n\n"
                    + ex.Message);
            }
        }

        #region IMetaComponent Members

        /// <summary>
        /// Hidden from the property grid; the displayed text is derived from Value.
        /// </summary>
        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        #endregion IMetaComponent Members
        #region IAccessRights Members

        ElementAccessType IMetaComponent.AccessRights
        {
            set
            {
                // Explicit IMetaComponent setter that forwards to the inherited AccessRights.
                base.AccessRights = value;
            }
        }

        #endregion IAccessRights Members

        #region IData Members

        [Browsable(true)]
        [DefaultValue(null)]
        [Description("Hodnota v príslušnej mene (bez znaku meny - ten sa pri zobrazovaní dopĺňa automaticky")]
        public override double? Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Re-entering while a write is already under way is treated as an error.
                if (_valueIsBeingSet)
                    throw new Exception("Duplicitné nastavenie hodnoty");

                _value = value;
                // Raised before Text is assigned, so the TextChanged raised by that assignment
                // leaves _value alone.
                _valueIsBeingSet = true;
                
                if (_value.HasValue)
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // Formats with FormatString, appends the sign after a space, and replaces
                    // every "." with the current decimal separator.
                    Text = string.Format("{0:" + FormatString + "} {1}", value, CurrencySign).Trim().Replace(".", sep);
                }
                else
                {
                    Text = string.Empty;
                }

                _valueIsBeingSet = false;
            }
        }

        /// <summary>
        /// Valuta. Pri nastavovani sa Value nijak neprevadza, iba sa updatne
        /// Text o nove pridany znak meny.
        /// </summary>
        [Browsable(true), MetaProperty(false), DefaultValue("€")]
        public string CurrencySign
        {
            get
            {
                return _currencySign;
            }
            set
            {
                // Assignments in any other state are ignored without an error.
                switch (State)
                {
                    case MetaComponentState.DESIGN:
                    case MetaComponentState.RUNTIME:
                    case MetaComponentState.DESIGNRESIZED: 
                        _currencySign = value; 
                        return;
                    default:
                        return;
                }
            }
        }

        #endregion IData Members

        protected override void OnEnter(EventArgs e)
        {
            try
            {
                base.OnEnter(e);
                if (!string.IsNullOrEmpty(Text))
                {
                    // The same re-entry guard as in Value's setter.
                    if (_valueIsBeingSet) throw new Exception("Duplicitné nastavenie hodnoty");
                    _valueIsBeingSet = true;
                    //zamena NumberDecimalSeperator
                    string invar = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                    string currcult = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // While the box has focus it shows the bare number with the current decimal
                    // separator, without grouping or currency sign, which keeps it easy to edit.
                    Text = ConvertValue.ToInvariantString(_value).Replace(invar, currcult);
                    _valueIsBeingSet = false;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("Chyba pri spracovaní správy (event) vstupu do currencybox-u\n\n" + ex.Message);
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Re-assigning the parsed value reapplies grouping, decimals and the currency sign
            // once focus leaves.
            this.Value = this.Value;
        }
    }
}
