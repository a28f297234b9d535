/*
 * Extends a DevExpress DateEdit with date-only or date-and-time formatting, a read-only switch,
 * and the ICustomComponent data flags. The constructor finds each inner TextBox, hooks a
 * MessageInterceptor to it and forwards the captured messages to ComponentServices. It then picks
 * the date-only display mode, which writes the mask and formats. When the calendar popup closes,
 * the control can warn that the chosen date lies before today. A value counts as entered whenever
 * EditValue is not null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsConstants;
using nsEnums;
using nsInterfaces;
using DevExpress.XtraEditors.Controls;

namespace nsComponents
{
    public class AdvancedDateEdit : DateEdit, ICustomComponent
    {
        /// <summary>
        /// When several inner TextBox controls are found, the field keeps the interceptor created
        /// for the last one.
        /// </summary>
        private MessageInterceptor _msgInterceptor;

        public AdvancedDateEdit()
        {
            foreach (Control controlLoop in this.Controls)
            {
                if (controlLoop is TextBox )
                {
                    // Each interceptor is created and subscribed inside
                    // MDIx.MainGuiThreadSafeExecution.
                    MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        _msgInterceptor = new MessageInterceptor(controlLoop);
                        _msgInterceptor.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
                    });
                    
                }
            }
            
            // Setting DisplayMode here, not only through the DefaultValue attribute, is what
            // actually writes the "d" mask and formats into Properties at construction.
            DataErrorMessage = Name;
            DisplayMode = DateTimePickerDisplayMode.Date; //defaultny mod zobrazovania je len Datum
        }

        /// <summary>
        /// The warning appears only when the picked value is a DateTime whose date differs from the
        /// current DateTime and is earlier than today; e.g. current value tomorrow, picked value
        /// yesterday, message shown; picking the same date as the current one shows nothing. The
        /// base handler runs afterwards in every case.
        /// </summary>
        protected override void OnPopupClosing(CloseUpEventArgs e)
        {
            if (ShowAlertForDateInPast)
            {
                //zvoleny datum sa lisi od aktualne nastaveneho
                if (e.Value is System.DateTime && (((DateTime)e.Value).Date) != DateTime.Date)
                {
                    //vybrany datum je pred aktualnym
                    if (((DateTime)e.Value).Date < DateTime.Now.Date)
                    {
                        MDIx.ShowMessageBox("POZOR! Nastavili ste dátum do minulosti.", "Kontrola zvoleného dátumu", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            base.OnPopupClosing(e);
        }

        #region EventHandlers

        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }

        #endregion

        #region IAccessRights Members

        #region ReadOnly

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je možné v GUI-elemente meniť dáta")]
        public virtual bool ReadOnly
        {
            get
            {
                // Read and write both go through ComponentServices on the editor's Properties
                // object.
                return ComponentServices.IsReadOnly(Properties);
            }
            set
            {
                ComponentServices.SetReadOnly(Properties, value);
            }
        }

        #endregion

        #endregion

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

        #region DataErrorMessage

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        #endregion

        #region DataDefined
        
        /// <summary>
        /// Never null here: true when EditValue holds anything, false when it is null, so
        /// HasDataValue below can read .Value directly.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                return EditValue == null ? false : true;
            }
        }

        #endregion

        #endregion

        #region HasDataValue

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            get
            {
                return DataDefined.Value;
            }
        }

        #endregion

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či zobraziť upozornenie ak sa vyberie dátum v minulosti")]
        public bool ShowAlertForDateInPast { get; set; }

        private DateTimePickerDisplayMode _displayMode;
        [Browsable(true)]
        [DefaultValue(DateTimePickerDisplayMode.Date)] //defaultny mod zobrazovania je len Datum
        [Description("Mód zobrazovania dátum")]
        public DateTimePickerDisplayMode DisplayMode
        {
            get { return _displayMode; }
            // The field is stored before the switch, so an unknown value stays stored even though
            // the switch throws.
            set
            {
                _displayMode = value;
                switch (_displayMode)
                {
                    case DateTimePickerDisplayMode.Date:
                        // "d" is the standard short date pattern, applied to the edit mask and to
                        // both the edit and display formats so typing and showing agree.
                        Properties.Mask.EditMask = "d";
                        Properties.EditFormat.FormatString = "d";
                        Properties.DisplayFormat.FormatString = "d";
                        break;
                    case DateTimePickerDisplayMode.DateAndTime:
                        // "g" is the standard general pattern of short date plus short time.
                        Properties.Mask.EditMask = "g";
                        Properties.EditFormat.FormatString = "g";
                        Properties.DisplayFormat.FormatString = "g";
                        break;

                    default:
                        throw new Exception("Neidentifikovaný typ zobrazovania dátumu v DateTimePicker.");
                }
            }
        }
    }
}
