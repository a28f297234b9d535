/*
 * A text box limited to numeric input that exposes its text as a nullable double through Value,
 * formatting with FormatString. In the DESIGN state, and only when there is no alias, setting
 * ElementData goes through MetaComponentServices.GetElementDataForDataComponent, which creates or
 * renames a "double precision" DataTable column to match the name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using nsEnums;
using nsInterfaces;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(MaskedTextBox))]
    public class MetaNumberBox : MetaTextBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        public MetaNumberBox()
        {
            this.AllowOnlyNumbers = true;
            // "G" is the general numeric format, so 1.5 is written without padding or fixed
            // decimals.
            this.FormatString = "G";
        }

        /// <summary>
        /// ElementData pre stlpec v DataTable
        /// </summary>
        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public override string ElementData
        {
            get
            {
                return _elementData;
            }
            set
            {
                // In the DESIGN state a field without an alias syncs its DataTable column name through
                // GetElementDataForDataComponent; otherwise the value is taken as it is.
                if (State == MetaComponentState.DESIGN
                    && string.IsNullOrEmpty(Alias))
                    _elementData = MetaComponentServices.GetElementDataForDataComponent
                        (this, value, "double precision");
                else _elementData = value;
            }
        }
        #region IMetaComponent Members

        public override void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                base.InitPropertyValuesToDefault(idElement, wndParent);
                // The properties are set in the DESIGN state (written to the metadata) and then the previous state is restored.
                MetaComponentState state = State;
                State = MetaComponentState.DESIGN;
                // Names Value as the property that carries this box's data.
                this.DataProperty = "Value";
                this.FormatString = "G";
                State = state;
            }
            catch (System.Exception ex)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaNumberBox).\n\n" + ex.Message);
            }
        }

        #endregion IMetaComponent Members
        #region IData Members

        /// <summary>
        /// Vrati hodnotu prevedenu na Double
        /// </summary>
        [Browsable(true)]
        public virtual double? Value
        {
            get
            {
                // Empty text means no value.
                if (string.IsNullOrEmpty(Text)) return null;
                
                double result = 0;
                // Parsing uses the current culture; text that does not parse yields null, not an
                // exception.
                if (double.TryParse(Text, out result))
                    return result;
                return null;
            }
            set
            {
                // Null clears the text; otherwise the number is formatted with FormatString and
                // trimmed.
                if (value.HasValue) Text = string.Format("{0:" + FormatString + "}", value).Trim();
                else Text = string.Empty;
            }
        }

        #endregion IData Members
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
    }
}
