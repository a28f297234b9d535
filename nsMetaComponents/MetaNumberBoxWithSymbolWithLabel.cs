/*
 * A labelled number box that shows its value followed by a symbol, such as a currency sign. It
 * keeps a nullable double (_value) in step with the text. The Value setter formats the text, and
 * the inner TextBox's TextChanged handler parses typed text back into _value. The _valueIsBeingSet
 * flag stops the handler from re-parsing text the control writes itself. On focus the text turns
 * into the bare number for editing, and on leaving Value is reassigned so the symbol comes back.
 */
namespace nsMetaComponents
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using nsMetaObjects;
    using nsEnums;
    using nsInterfaces;
    using nsMetaEditors;
    using nsCommon;
    using System.Linq;
    using nsCommon.MDI.Threads;
    using nsComponents;
    using System.Globalization;

    [ToolboxBitmap(typeof(MaskedTextBox))]
    public class MetaNumberBoxWithSymbolWithLabel : MetaNumberBoxWithLabel, IMetaComponent
    {
        #region METAPROPERTIES

        #region VARIABLES

        /// <summary>
        /// Symbol appended after the number when displaying, and stripped from the text before
        /// parsing.
        /// </summary>
        protected string _symbol;

        #endregion


        #region ==  Symbol property

       
        /// <summary>
        /// Numeric value behind the text: null when the text is empty, otherwise the last value
        /// parsed or assigned.
        /// </summary>
        private double? _value;
        /// <summary>
        /// Set while this class writes Text itself. TextChanged then skips parsing, and a second
        /// nested write throws.
        /// </summary>
        private bool _valueIsBeingSet;

        #endregion




        #region


        /// <summary>
        /// Default symbol "#" and the general "G" number format. SetEventHandlers hooks the inner
        /// TextBox so typing updates _value.
        /// </summary>
        public MetaNumberBoxWithSymbolWithLabel()
        {
            this.Symbol = "#";
            this.TextBox.FormatString = "G";
            SetEventHandlers();
        }

        /// <summary>
        /// With a null or empty symbol, text is displayed without a suffix and parsed without
        /// stripping anything.
        /// </summary>
        public MetaNumberBoxWithSymbolWithLabel(string symbol)
        {
            this.Symbol = symbol;
            this.TextBox.FormatString = "G";
            SetEventHandlers();
        }


       

        #endregion


        #region

        /// <summary>
        /// Stored in RunTime, AnalysisRunTime and Designer; an assignment in any other state is
        /// dropped.
        /// </summary>
        [Browsable(true)]
        [MetaProperty(false)]
        public string Symbol
        {
            get { return this._symbol; }
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.RunTime:
                    case MetaComponentState.AnalysisRunTime:
                    case MetaComponentState.Designer:
                        this._symbol = value;
                        break;
                }
            }
        }



        #endregion

        #endregion



        /// <summary>
        /// All setup is done by the base implementation; this override only rewraps its failures
        /// with its own message.
        /// </summary>
        public override void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                base.InitPropertyValuesToDefault(idElement, wndParent);
                MetaComponentState originalState = this.State;;
                this.State = MetaComponentState.Designer;

                this.State = originalState;

            }
            catch(Exception e){throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaCurrencyBox).\n\n" + e.Message);}
        }



        

        /// <summary>
        /// Empty text gives null. Otherwise the symbol and spaces are removed and the rest parsed
        /// with the current culture. For example, Symbol "€" and text "1 250,5 €" in a culture with
        /// a comma separator give "1250,5", so 1250.5.
        /// </summary>
        private void MetaNumberBoxWithSymbolWithLabel_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._valueIsBeingSet)
                {

                    if (string.IsNullOrEmpty(this.Text))
                        this._value = null;
                    else
                    {
                        double result;
                        if (double.TryParse((string.IsNullOrEmpty(this.Symbol) ? this.Text : this.Text.Replace(this.Symbol, string.Empty)).Replace(" ", string.Empty), out result))
                            this._value = result;
                        else
                        {
                            string negativeSign = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NegativeSign + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
                            string allowedSymbols = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + negativeSign;
                            // Text made only of separators and minus signs, such as "-" or ",",
                            // counts as 0 while typing. So does text with no minus sign, such as
                            // the name the creator's designer gives a new box; for that case
                            // IndexOfAny returns -1. Any other unparsable text, such as "5-",
                            // throws, and the catch below rewraps it.
                            if (this.Text.All(c => allowedSymbols.Contains(c)) || this.Text.IndexOfAny(negativeSign.ToCharArray()) == -1)
                                this._value = 0;
                            else
                                throw new Exception("Hodnota nie je číslo");
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Thrown from inside the TextChanged event, so it surfaces wherever the text was
                // changed.
                throw new Exception("Chyba pri spracovávaní zmeny zobrazovanej hodnoty v NumberBoxWithSymbol\n\n" + ex.Message);
              
            }
        }


        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }        

        /// <summary>
        /// Throws if called while the flag is set. Text is formatted as "{0:G} {1}", then trimmed,
        /// then any "." is replaced by the culture's decimal separator. For 12.5 with an empty
        /// symbol, "12.5 " trims to "12.5". The flag keeps TextChanged from re-parsing this text.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("Hodnota v príslušnej mene (bez znaku meny - ten sa pri zobrazovaní dopĺňa automaticky")]
        public override double? Value
        {
            get { return this._value; }
            set
            {
                if (this._valueIsBeingSet)
                    throw new Exception("Duplicitné nastavenie hodnoty");
                
                this._value = value;
                this._valueIsBeingSet = true;

                if (this._value.HasValue)
                {
                    string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    this.Text = string.Format("{0:" + this.TextBox.FormatString + "} {1}", value, this.Symbol).Trim().Replace(".", decimalSeparator);                    
                }
                else
                    this.Text = string.Empty;


                this._valueIsBeingSet = false;



            }
        }

        /// <summary>
        /// Writes CWLCaption while the getter reads base.Caption. In Designer with no Alias,
        /// ElementData follows the caption and the text is reset to "0".
        /// </summary>
        [Browsable(true)]
        public override string Caption
        {
            get
            {
                return base.Caption;
            }
            set
            {
                this.CWLCaption = value;
                if (this.State == MetaComponentState.Designer && string.IsNullOrEmpty(Alias))
                {
                    this.ElementData = value;
                    this.Text = "0";
                }
            }
        }


        /// <summary>
        /// Replaces the shown text with the bare invariant number using the local decimal
        /// separator. For example, 12.5 becomes "12,5" in a comma culture, with no symbol, ready
        /// for editing. Empty text is left as is.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            try
            {
                base.OnEnter(e);
                if (!string.IsNullOrEmpty(this.Text))
                {
                    if (this._valueIsBeingSet)
                        throw new Exception("Duplicitné nastavenie hodnoty");
                    this._valueIsBeingSet = true;

                    string invariantDecimalSeparator = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                    string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                    this.Text = nsCommon.ConvertValue.ToInvariantString(this._value).Replace(invariantDecimalSeparator, decimalSeparator);
                    
                    this._valueIsBeingSet = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovaní správy (event) vstupu do currencybox-u\n\n" + ex.Message);
            }
        }
        
        /// <summary>
        /// Reassigning Value to itself reformats the text with the symbol, using the value
        /// TextChanged parsed during editing.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.Value = this.Value;
        }



        /// <summary>
        /// Called by both constructors; the handler listens on the inner TextBox, not on this
        /// control.
        /// </summary>
        private void SetEventHandlers()
        {
            this.TextBox.TextChanged += new EventHandler(MetaNumberBoxWithSymbolWithLabel_TextChanged);
        }



        /// <summary>
        /// Explicit interface member; setting it writes the base AccessRights.
        /// </summary>
        nsEnums.ElementAccessType IMetaComponent.AccessRights { set { base.AccessRights = value; } }
        
    }
}
