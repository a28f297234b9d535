/*
 * A composite control that takes a password twice, in two labelled text boxes masked with the
 * system password character, and exposes the value only in encrypted form. EncryptedText writes
 * one string into both boxes. Once DataInitialized is set to true, that box content is remembered,
 * and reading EncryptedText returns it unchanged until the user edits the first box; after that
 * the new text is encrypted according to EncryptionMode. DataDefined and DataErrorMessage compare
 * the two boxes to report whether the entry is complete and matching. ReadOnly, InnerTag and
 * LabelWidth pass each value on to both inner boxes, and Text is blocked so callers must go
 * through EncryptedText.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using nsCommon.MDI.Threads;
using nsConstants;
using nsEnums;
using nsAppObjects;
using nsInterfaces;

namespace nsComponents
{
        public class PasswordBox : UserControl, IControlWithLabel, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling
    {
        #region Class instance variables

        /// <summary>
        /// Last value given to ReadOnly; it also drives TabStop.
        /// </summary>
        private bool _isReadOnly;
        private bool _dataInitialized;
        /// <summary>
        /// Box content captured when DataInitialized becomes true, normally the stored encrypted
        /// value written through EncryptedText; EncryptedText returns it as is while the first box
        /// still holds exactly this string.
        /// </summary>
        private string _originalEncryptedPasswordValue = string.Empty;
        /// <summary>
        /// Message set through DataErrorMessage; when non-empty it takes precedence over the
        /// computed messages.
        /// </summary>
        private string _customDataErrorMessage = String.Empty;
        private System.ComponentModel.IContainer components;
        private TextBoxWithLabel _textBoxWithLabelPassword;
        private TextBoxWithLabel _textBoxWithLabelCheckPassword;

        #endregion


        #region Class constructor

        public PasswordBox()
        {
            InitializeComponent();

            // Fast mode encrypts with the one-argument Access.EncryptPassword overload; any other
            // mode passes an extra key argument.
            EncryptionMode = EncryptionMode.Fast;
        }

        #endregion


        #region ICustomDpiHandling implementation

        /// <summary>
        /// Method for ICustomDpiHandling interface implementation
        /// Scale component for new DPI
        /// </summary>
        public void ScaleToDpi(SizeF scaleFactor)
        {
            // Any failure, including a parent form that is not an IForm, is rethrown as a new
            // Exception whose message puts a context line before the inner message.
            try
            {
                // skip if this has no parent
                if (ParentForm is IForm)
                {
                    // scale on GUI thread
                    MDIx.MainGuiThreadSafeExecution(delegate
                    {
                        // get parent form
                        IForm parentForm = (IForm)ParentForm;

                        // check if parent form should be scaled
                        if (parentForm.CurrentScaleFactor == ComponentConstants.DefaultScaleFactor)
                        {
                            // skip
                            return;
                        }

                        // save original width (this changes while scaling and should not be changed)
                        Int32 originalWidth = 0;

                        // label with textbox for password
                        originalWidth = _textBoxWithLabelPassword.Width;
                        // Location and height follow the form's scale factor, but width is put
                        // back to its value before scaling; both boxes are anchored left and
                        // right, so their width follows this control's width instead.
                        _textBoxWithLabelPassword.Location = parentForm.GetScaledPoint(_textBoxWithLabelPassword.Location);
                        _textBoxWithLabelPassword.Size = parentForm.GetScaledSize(_textBoxWithLabelPassword.Size);
                        _textBoxWithLabelPassword.Width = originalWidth;

                        // label with password confirmation
                        originalWidth = _textBoxWithLabelCheckPassword.Width;
                        _textBoxWithLabelCheckPassword.Location = parentForm.GetScaledPoint(_textBoxWithLabelCheckPassword.Location);
                        _textBoxWithLabelCheckPassword.Size = parentForm.GetScaledSize(_textBoxWithLabelCheckPassword.Size);
                        _textBoxWithLabelCheckPassword.Width = originalWidth;
                    });
                }
                else
                {
                    throw new Exception("Rodičovské okno neimplementuje rozhranie IForm");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri škálovaní komponenty PasswordBox podľa aktuálneho nastavenia DPI\n\n" + e.Message);
            }
        }

        #endregion

        #region Public class Properties

        [Browsable(false)]
        [DefaultValue("")]
        public string EncryptedText
        {
            get
            {
                // Example: after EncryptedText = stored hash and DataInitialized = true, an
                // unedited form returns that same hash, so it is not encrypted again; any new text
                // typed in the first box is encrypted on read.
                if (_textBoxWithLabelPassword.Text == _originalEncryptedPasswordValue)
                {
                    return _originalEncryptedPasswordValue;
                }
                else
                {
                    if (EncryptionMode == EncryptionMode.Fast)
                    {
                        return Access.EncryptPassword(_textBoxWithLabelPassword.Text);
                    }
                    else
                    {
                        return Access.EncryptPassword(_textBoxWithLabelPassword.Text, "<ENCRYPTION_KEY>");
                    }
                }
            }
            set
            {
                // Both boxes get the same value so a loaded record passes the match check in
                // DataDefined; DataInitialized must be set to true afterwards for this value to
                // count as the original.
                _textBoxWithLabelPassword.Text = value;
                _textBoxWithLabelCheckPassword.Text = value;
            }
        }

        public EncryptionMode EncryptionMode { get; set; }

        [Browsable(false)]
        public override string Text
        {
            get
            {
                // Reading returns a notice string rather than the password, and writing throws, so
                // the password text is not available through Text.
                return "Property PasswordBox.Text is not supported. Use PasswordBox.EncryptedText instead.";
            }
            set
            {
                throw new Exception("Property PasswordBox.Text is not supported. Use PasswordBox.EncryptedText instead.");
            }
        }

        [Browsable(true)]
        [DefaultValue(80.0F)]
        [Description("Šírka labelov použitých v danej komponente")]
        public float LabelWidth
        {
            set
            {
                // Both labels share one width; the getter reads it back from the first box only.
                _textBoxWithLabelPassword.LabelWidth = value;
                _textBoxWithLabelCheckPassword.LabelWidth = value;
            }

            get
            {
                return _textBoxWithLabelPassword.LabelWidth;
            }
        }
        #endregion


        #region Private class methods

        protected override void Dispose(bool disposing)
        {
            // Disposal, including the base call, runs on the GUI thread through MDIx.
            MDIx.MainGuiThreadSafeExecution(delegate
                                                {
                                                    if (disposing && (components != null))
                                                    {
                                                        components.Dispose();
                                                    }
                                                    base.Dispose(disposing);
            });
        }

        private void InitializeComponent()
        {

            this._textBoxWithLabelPassword = new nsComponents.TextBoxWithLabel();
            this._textBoxWithLabelCheckPassword = new nsComponents.TextBoxWithLabel();
            this.SuspendLayout();
            // 
            // _textBoxWithLabelPassword
            // 
            this._textBoxWithLabelPassword.Alias = "";
            this._textBoxWithLabelPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxWithLabelPassword.Caption = "Heslo";
            this._textBoxWithLabelPassword.ColumnCount = 2;
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelPassword.ControlTag = null;
            this._textBoxWithLabelPassword.FontControl = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBoxWithLabelPassword.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBoxWithLabelPassword.LabelWidth = 80F;
            this._textBoxWithLabelPassword.Location = new System.Drawing.Point(0, 0);
            this._textBoxWithLabelPassword.Margin = new System.Windows.Forms.Padding(1);
            this._textBoxWithLabelPassword.Name = "_textBoxWithLabelPassword";
            this._textBoxWithLabelPassword.RowCount = 1;
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._textBoxWithLabelPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._textBoxWithLabelPassword.Size = new System.Drawing.Size(202, 22);
            this._textBoxWithLabelPassword.TabIndex = 1;
            this._textBoxWithLabelPassword.UseSystemPasswordChar = true;
            // 
            // _textBoxWithLabelCheckPassword
            // 
            this._textBoxWithLabelCheckPassword.Alias = "";
            this._textBoxWithLabelCheckPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxWithLabelCheckPassword.Caption = "Kontrola hesla";
            this._textBoxWithLabelCheckPassword.ColumnCount = 2;
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._textBoxWithLabelCheckPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._textBoxWithLabelCheckPassword.ControlTag = null;
            this._textBoxWithLabelCheckPassword.FontControl = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBoxWithLabelCheckPassword.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._textBoxWithLabelCheckPassword.LabelWidth = 80F;
            this._textBoxWithLabelCheckPassword.Location = new System.Drawing.Point(0, 24);
            this._textBoxWithLabelCheckPassword.Margin = new System.Windows.Forms.Padding(1);
            this._textBoxWithLabelCheckPassword.Name = "_textBoxWithLabelCheckPassword";
            this._textBoxWithLabelCheckPassword.RowCount = 1;
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._textBoxWithLabelCheckPassword.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._textBoxWithLabelCheckPassword.Size = new System.Drawing.Size(202, 22);
            this._textBoxWithLabelCheckPassword.TabIndex = 2;
            this._textBoxWithLabelCheckPassword.UseSystemPasswordChar = true;
            // 
            // PasswordBox
            // 
            this.Controls.Add(this._textBoxWithLabelPassword);
            this.Controls.Add(this._textBoxWithLabelCheckPassword);
            this.Name = "PasswordBox";
            this.Size = new System.Drawing.Size(202, 46);
            this.ResumeLayout(false);

        }

        #endregion


        #region IData implementation


        /// <summary>
        /// Method for IData interface implementation
        /// Information about initialization of data from DB
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized
        {
            get
            {
                return _dataInitialized;
            }
            set
            {
                // Only setting true captures the current box text; setting false leaves the
                // captured value in place.
                _dataInitialized = value;
                if (_dataInitialized)
                {
                    _originalEncryptedPasswordValue = _textBoxWithLabelPassword.Text;
                }
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Data required, default false
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        /// <summary>
        /// Method for IData interface implementation
        /// Information about provided data in component
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                // True only when both boxes are non-empty and equal by ordinal string comparison;
                // this getter never returns null.
                return !string.IsNullOrEmpty(_textBoxWithLabelPassword.Text) && !string.IsNullOrEmpty(_textBoxWithLabelCheckPassword.Text) && _textBoxWithLabelPassword.Text == _textBoxWithLabelCheckPassword.Text;
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Containts error messasge in validating
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage
        {
            get
            {
                // Precedence: custom message first, then the mismatch message, then a generic
                // text, which is also what two empty boxes yield.
                if (!string.IsNullOrEmpty(_customDataErrorMessage))
                {
                    return _customDataErrorMessage;
                }

                if (_textBoxWithLabelPassword.Text != _textBoxWithLabelCheckPassword.Text)
                {
                    return "Zadané heslo sa nezhoduje s kontrolou hesla";
                }

                return "Heslo";
            }
            set
            {
                _customDataErrorMessage = value;
            }
        }

        /// <summary>
        /// Method for IData interface implementation
        /// Return true if UI items contain some value
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            get
            {
                // DataDefined here never returns null, so reading Value does not throw.
                if (DataDefined.Value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion


        #region IMultipleComponent implementation
        /// <summary>
        /// Method for IMultipleComponent implementation
        /// Represent underlying component control
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public virtual object InnerTag
        {
            set
            {
                // One tag is copied to this control, to both inner boxes' Tag and to their
                // InnerTag.
                Tag = value;
                _textBoxWithLabelPassword.Tag = value;
                _textBoxWithLabelCheckPassword.Tag = value;
                if (_textBoxWithLabelPassword != null)
                {
                    _textBoxWithLabelPassword.InnerTag = value;
                }
                if (_textBoxWithLabelCheckPassword != null)
                {
                    _textBoxWithLabelCheckPassword.InnerTag = value;
                }
            }
        }
        #endregion


        #region IAccessRights implementation

        /// <summary>
        /// Method for IAccessRights implementation
        /// Specify if GUI element is updatable or not
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je možné v GUI-elemente meniť dáta")]
        public virtual bool ReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                // Both boxes switch together, and the control leaves the tab order while
                // read-only.
                ComponentServices.SetReadOnly(_textBoxWithLabelPassword, _isReadOnly);
                ComponentServices.SetReadOnly(_textBoxWithLabelCheckPassword, _isReadOnly);
                TabStop = !_isReadOnly;
            }
        }
        #endregion


        #region IControlWithLabel implementation
        /// <summary>
        /// Method for IControlWithLabel interface implementation
        /// Return its inner control component
        /// </summary>
        [Browsable(true)]
        public Control Control
        {
            get
            {
                // Only the first box is reported as the inner control; the confirmation box is not
                // exposed.
                return _textBoxWithLabelPassword;
            }
        }

        [Browsable(true)]
        public Label Label
        {
            get
            {
                // NO LABEL
                return null;
            }
        }

        /// <summary>
        /// Method for IControlWithLabel interface implementation
        /// Return caption of the inner control component
        /// </summary>
        [Browsable(true)]
        public string Caption
        {
            get
            {
                // Captions belong to the inner boxes, so this returns empty and the setter ignores
                // its value.
                return string.Empty;
            }
            set
            {
            }
        }
        #endregion
    }
}
