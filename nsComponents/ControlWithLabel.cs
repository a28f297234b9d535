/*
 * Builds a two-cell grid panel that pairs a caption Label with an inner edit control. Derived
 * classes supply the control in _control, and any member that reads Control needs it assigned
 * first. With the Vertical layout the two sit side by side in two columns of one row; with
 * Horizontal they are stacked in one column of two rows. A Layout change transposes the stored
 * cell positions and then calls OnLayoutInternal. That method rebuilds or resizes the column or
 * row styles from _fLabelCellSize, and SetupCellCount then fixes the grid counts. Enabled,
 * read-only, font, color, tag and focus-highlight settings are forwarded to the label and the
 * control. Hiding the label shrinks its cell to 1 and keeps the real size in
 * _labelCellSizeForVisibleLabel until it is shown again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsConstants;
using nsEnums;
using nsInterfaces;

namespace nsComponents
{
    public abstract class ControlWithLabel : TableLayoutPanel, IControlWithLabel
    {
        /// <summary>
        /// When false, the LabelCellSize getter and setter work on _labelCellSizeForVisibleLabel
        /// instead of the grid styles.
        /// </summary>
        private bool _isLabelVisible = true;
	    /// <summary>
	    /// Records the last value given to LabelMargin. It is not written to Label.Margin until
	    /// that setter runs. ResizeControl also subtracts it when the control's text measures zero
	    /// width.
	    /// </summary>
	    private int	 _labelMargin = 3;

        /// <summary>
        /// Inner edit control, supplied by the derived class and exposed through Control.
        /// </summary>
        protected Control _control;

        /// <summary>
        /// Vertical puts label and control in two columns of one row; Horizontal puts them in two
        /// rows of one column. Many members switch on this value and throw for any other value.
        /// </summary>
        private ControlWithLabelLayout _layout = ControlWithLabelLayout.Vertical;
        /// <summary>
        /// Captured in the constructor before the label is docked, so it is the label's own height.
        /// ResetLabelCellSize uses it as the label row height for the Horizontal layout.
        /// </summary>
        private int _labelHeight;
        /// <summary>
        /// Wanted size of the label cell: column width in Vertical, row height in Horizontal.
        /// OnLayoutInternal and CWLCaption reapply it, so a style edited directly is overwritten on
        /// the next layout pass.
        /// </summary>
        private float _fLabelCellSize;
        /// <summary>
        /// Stays false until the constructor ends, so OnLayout does not call OnLayoutInternal while
        /// styles and cell positions are still being set up and Control is not yet assigned.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Set by every visible LabelCellSize assignment. The Layout setter keeps a user-chosen
        /// size across a layout change only when this is true.
        /// </summary>
        private bool _labelCellSizeChanged;
        private bool _isReadOnly;
        /// <summary>
        /// While the label is hidden, holds the size to restore when it is shown again.
        /// </summary>
        private float _labelCellSizeForVisibleLabel;
        private bool _dataRequired;
        private string _customDataErrorMessage = string.Empty;
        /// <summary>
        /// Panel BackColor saved on focus in the LabelBackgroundAndControlBackgroundOrUnderline
        /// mode, so it can be put back on focus loss.
        /// </summary>
        private Color _backColorBeforeFocus;
        /// <summary>
        /// DataRequired compares Control.BackColor against this value to decide whether it may
        /// recolor the control. This class only reads it.
        /// </summary>
        protected Color _defaultControlBackColor;

        private LayoutTemplate _layoutTemplate;
        /// <summary>
        /// True after LabelSwaped has exchanged the two cells. LabelMargin uses it to pick which
        /// side of the label gets the margin.
        /// </summary>
        private bool _isSwaped;
        /// <summary>
        /// Grid cell of the label. It starts at column 0, row 0 and is transposed on layout changes
        /// and exchanged by LabelSwaped.
        /// </summary>
        protected TableLayoutPanelCellPosition _labelCellPosition;
        private TableLayoutPanelCellPosition _controlCellPosition;
        /// <summary>
        /// Current auto-size mode. The AutoSizeSetup setter compares against it to attach or detach
        /// the resize handlers exactly once per transition.
        /// </summary>
        private AutoSizeSetup _autoSizeSetup;

        /// <summary>
        /// The Label is created first because the Caption setter and the later style work read it.
        /// </summary>
        protected ControlWithLabel()
        {
            Label = new Label();
            Label.TextAlign = ContentAlignment.MiddleLeft;
            Label.Margin = new Padding(1);
            // Read before Dock = Fill so the value is the label's natural height, not a docked
            // one.
            _labelHeight = Label.Height;
            Label.Dock = DockStyle.Fill;
            _fLabelCellSize = 75;
            Margin = new Padding(1);
            // No column styles exist yet here, so the Caption setter only sets the label text and
            // touches no cell size.
            Caption = "Caption";
            // Arguments are label column 0, row 0 and control column 1, row 0, matching the
            // default Vertical layout.
            UpdateCellPositions(0, 0, 1, 0);
            Alias = string.Empty;
            HighlightOnFocusMode = HighlightOnFocusMode.LabelBackground;
            HighlightOnDataRequired = true;

            // A single 100 percent row lets the one Vertical row fill the panel height. In
            // Horizontal, OnLayoutInternal's one-style branch replaces it with the label row and
            // inserts the control row.
            RowStyles.Insert(0, (new RowStyle(SizeType.Percent, 100)));
            Controls.Add(Label, 0, 0);

            EditableWhenRecordClosed = false;

            // Wires the label's message interceptor, which hands intercepted messages to
            // ComponentServices, and the panel's GotFocus handler. Both go through
            // MDIx.MainGuiThreadSafeExecution as a MethodInvoker.
            MDIx.MainGuiThreadSafeExecution(
                    new MethodInvoker(delegate()
                    {
                        _msgInterceptorLabel = new MessageInterceptor(Label);
                        _msgInterceptorLabel.MessageReceived += (GuiElementMessageInterceptor_MessageReceived);

                        GotFocus += ControlWithLabel_GotFocus;
                    })
            );

            // Set last so that layout passes raised by the Controls.Add and property assignments
            // above skip OnLayoutInternal. That method reads Control.Height and Control.Width,
            // which are not available until the derived class assigns _control.
            _initialized = true;
        }

        #region Nastavenie GUI elementu

        private MessageInterceptor _msgInterceptorLabel;

        [Browsable(true)]
        public Label Label { get; private set; }

        [Browsable(true)]
        public virtual Control Control
        {
            get
            {
                return _control;
            }
        }

        [Browsable(true)]
        public virtual string Caption                 
        {
            get { return CWLCaption; }
            set { CWLCaption = value; } 
        }

        /// <summary>
        /// The setter changes the label text and, once styles exist, resets the label column
        /// (Vertical) or row (Horizontal) to _fLabelCellSize. An unknown layout throws before the
        /// text changes.
        /// </summary>
        protected string CWLCaption
        { 
            get { return Label.Text; } 
            set 
            {
                switch (_layout)
                {
                    case ControlWithLabelLayout.Vertical:
                        if (ColumnStyles.Count > 0)
                        {
                            Label.Text = value;
                            ColumnStyles[_labelCellPosition.Column].Width = _fLabelCellSize;
                        }
                        break;
                    case ControlWithLabelLayout.Horizontal:
                        if (RowStyles.Count > 0)
                        {
                            Label.Text = value;
                            RowStyles[_labelCellPosition.Row].Height = _fLabelCellSize;
                        }
                        break;
                    default:
                        throw new Exception("Neznámy typ rozloženia");
                }

                // Covers the case with no styles yet, as during construction, where neither branch
                // above sets the text.
                Label.Text = value;
            } 
        }

        private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Passes this panel as the owner, so the shared handler knows which composite the
            // label belongs to.
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }
        #endregion

        #region Layouting

        /// <summary>
        /// Builds styles on the first pass and replaces them later. In Vertical the label column
        /// gets _fLabelCellSize and the control column gets the rest of the width. For example,
        /// Width 200 with margin 1 on each side and label 75 gives a control column of 200 - 2 - 75
        /// = 123.
        /// </summary>
        protected virtual void OnLayoutInternal(bool setupCellCount = true)
        {
            try
            {
                switch (_layout)
                {
                    case ControlWithLabelLayout.Vertical:
                        if (ColumnStyles.Count == 0)
                        {
                            ColumnStyles.Insert(_labelCellPosition.Column, new ColumnStyle(SizeType.Absolute, _fLabelCellSize));
                            ColumnStyles.Insert(_controlCellPosition.Column, new ColumnStyle(SizeType.Absolute, (Width - Margin.Horizontal - _fLabelCellSize)));
                            // Only on the first Vertical pass, the panel height is fitted to the
                            // inner control plus the vertical margin, so this needs _control to be
                            // assigned.
                            Height = Margin.Vertical + Control.Height;
                        }
                        else
                        {
                            ColumnStyles[_labelCellPosition.Column] = new ColumnStyle(SizeType.Absolute, _fLabelCellSize);
                            // If the label leaves no positive width, the old control column style
                            // stays as it was.
                            if (Width - Margin.Horizontal - _fLabelCellSize > 0)
                            {
                                ColumnStyles[_controlCellPosition.Column] = new ColumnStyle(SizeType.Absolute, Width - Margin.Horizontal - _fLabelCellSize);
                            }
                        }
                        break;
                    case ControlWithLabelLayout.Horizontal:
                        // Horizontal has three cases: no row styles, exactly one (the 100 percent
                        // row from the constructor), or two or more, where both rows are just
                        // resized.
                        if (RowStyles.Count == 0)
                        {
                            RowStyles.Insert(_labelCellPosition.Row, new RowStyle(SizeType.Absolute, _fLabelCellSize));
                            if (Height - Margin.Vertical - _fLabelCellSize > 0)
                            {
                                // For example, Height 42, vertical margin 2 and label 18 give a
                                // control row of 22. With no space left, no control row is
                                // inserted and only one style exists.
                                RowStyles.Insert(_controlCellPosition.Row, new RowStyle(SizeType.Absolute, Height - Margin.Vertical - _fLabelCellSize));
                            }
                            // Fits the panel width to the inner control plus the horizontal margin
                            // in the first two Horizontal cases.
                            Width = Margin.Horizontal + Control.Width;
                        }
                        else if (RowStyles.Count == 1)
                        {
                            RowStyles[_labelCellPosition.Row] = new RowStyle(SizeType.Absolute, _fLabelCellSize);
                            if (Height - Margin.Vertical - _fLabelCellSize > 0)
                            {
                                RowStyles.Insert(_controlCellPosition.Row, new RowStyle(SizeType.Absolute, Height - Margin.Vertical - _fLabelCellSize));
                            }
                            Width = Margin.Horizontal + Control.Width;
                        }
                        else
                        {
                            RowStyles[_labelCellPosition.Row] = new RowStyle(SizeType.Absolute, _fLabelCellSize);
                            if (Height - Margin.Vertical - _fLabelCellSize > 0)
                            {
                                RowStyles[_controlCellPosition.Row] = new RowStyle(SizeType.Absolute, Height - Margin.Vertical - _fLabelCellSize);
                            }
                        }
                        break;
                    default:
                        throw new Exception("Neznámy typ rozloženia");
                }

                // OnLayout passes false here because it calls SetupCellCount itself after the base
                // layout.
                if (setupCellCount)
                {
                    SetupCellCount();
                }
            }
            catch(Exception ex)
            {
                // Wraps any failure, keeping the inner exception. The element id is added to the
                // message only when Tag is an IMetaElement.
                if (Tag == null || !(Tag is IMetaElement))
                {
                    throw new Exception("Chyba pri zobrazovaní tabuľky rozloženia" + "\n\n" + ex.Message, ex);
                }
                
                throw new Exception("Chyba pri zobrazovaní tabuľky rozloženia " + "(elementid = " + ((IMetaElement)Tag).ElementId + ")" + "\n\n" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Goes through the hiding ColumnCount and RowCount setters. Since these counts always
        /// match the current _layout, their layout-switch conditions stay false and no label size
        /// reset happens here.
        /// </summary>
        protected virtual void SetupCellCount()
        {
            try
            {
                switch (_layout)
                {
                    case ControlWithLabelLayout.Vertical:
                        ColumnCount = 2;
                        RowCount = 1;
                        break;
                    case ControlWithLabelLayout.Horizontal:
                        ColumnCount = 1;
                        RowCount = 2;
                        break;
                    default:
                        throw new Exception("Neznámy typ rozloženia");
                }
            }
            catch (Exception ex)
            {
                // Only the original message text is carried into the new exception.
                throw new Exception("Chyba pri nastavovaní počtov buniek v tabuľke rozloženia" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Order per pass: apply this class's styles, run the base table layout, then enforce the
        /// two-cell counts.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (_initialized)
            {
                OnLayoutInternal(false);
            }

            base.OnLayout(levent);
            SetupCellCount();
        }
        #endregion

        #region GUI udalosti
        /// <summary>
        /// Focus given to the panel is passed on to the inner control.
        /// </summary>
        protected virtual void ControlWithLabel_GotFocus(object sender, EventArgs e)
        {
            Control.Select();
        }

        /// <summary>
        /// Saves the current label color in LabelBackColorBeforeFocus before painting the focus
        /// color. LabelAndControlBackground is handled the same as LabelBackground. Modes not
        /// listed, such as Default, change nothing.
        /// </summary>
        protected virtual void Control_GotFocus(object sender, EventArgs e)
        {
            switch (HighlightOnFocusMode)
            {
                case HighlightOnFocusMode.LabelBackground:
                case HighlightOnFocusMode.LabelAndControlBackground:
                    LabelBackColorBeforeFocus = Label.BackColor;
                    Label.BackColor = ComponentConstants.DefaultBackColorOnFocus;
                    break;
                case HighlightOnFocusMode.LabelBackgroundAndControlBackgroundOrUnderline:
                    _backColorBeforeFocus = BackColor;
                    LabelBackColorBeforeFocus = Label.BackColor;
                    BackColor = ComponentConstants.DefaultBackColorOnFocus;
                    Label.BackColor = ComponentConstants.DefaultBackColorOnFocus;
                    break;
            }
        }

        /// <summary>
        /// Restores what Control_GotFocus saved for the same mode. If the mode changed between the
        /// two calls, the restore follows the current mode.
        /// </summary>
        protected virtual void Control_LostFocus(object sender, EventArgs e)
        {
            switch (HighlightOnFocusMode)
            {
                case HighlightOnFocusMode.LabelBackground:
                case HighlightOnFocusMode.LabelAndControlBackground:
                    Label.BackColor = LabelBackColorBeforeFocus;
                    break;
                case HighlightOnFocusMode.LabelBackgroundAndControlBackgroundOrUnderline:
                    BackColor = _backColorBeforeFocus;
                    Label.BackColor = LabelBackColorBeforeFocus;
                    break;
            }
        }

        /// <summary>
        /// Attached to the inner control's TextChanged only while AutoSizeSetup is OverControl.
        /// </summary>
        protected virtual void Control_TextChangedResize(object sender, EventArgs e)
        {
            ResizeControl();
        }

        /// <summary>
        /// Attached to the label's TextChanged only while AutoSizeSetup is OverLabel.
        /// </summary>
        protected virtual void Label_TextChangedResize(object sneder, EventArgs e)
        {
            ResizeLabel();
        }

        /// <summary>
        /// Attached to the label's FontChanged only while AutoSizeSetup is OverLabel.
        /// </summary>
        protected virtual void Label_FontChangedResize(object sender, EventArgs e)
        {
            ResizeLabel();
        }
        #endregion
        #region Základné interface-y

        /// <summary>
        /// Hides Control.Focus. After base.Focus it explicitly moves focus to the inner control and
        /// returns the base result. The event handler gets null event args.
        /// </summary>
        public virtual new bool Focus()
        {
            var focus = base.Focus();
            ControlWithLabel_GotFocus(this, null);

            return focus;
        }

        #endregion
        #region ICustomDpiHandling implementation

        /// <summary>
        /// Only an inner control that implements ICustomDpiHandling is scaled; the label is left as
        /// it is.
        /// </summary>
        public void ScaleToDpi(SizeF scaleFactor)
        {
            if (Control is ICustomDpiHandling)
            {
                ((ICustomDpiHandling) Control).ScaleToDpi(scaleFactor);
            }
        }

        #endregion

        #region ICustomComponent implementation

        [Browsable(false)]
        public override string Text
        {
            get
            {
                return Control.Text;
            }

            set
            {
                Control.Text = value;
            }
        }

        [Browsable(false)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }

            set
            {
                base.AutoSize = value;
            }
        }

        [Browsable(false)]
        public float LabelWidth
        {
            set
            {
                LabelCellSize = value;               
            }

            get
            {
                return LabelCellSize;   
            }
        }

        /// <summary>
        /// The visible getter reads the live style rather than _fLabelCellSize, so the style at the
        /// label index must already exist.
        /// </summary>
        public float LabelCellSize
        {
            get
            {
                if (!_isLabelVisible)
                {
                    return _labelCellSizeForVisibleLabel;
                }

                switch (_layout)
                {
                    case ControlWithLabelLayout.Vertical:
                        return ColumnStyles[_labelCellPosition.Column].Width;
                    case ControlWithLabelLayout.Horizontal:
                        return RowStyles[_labelCellPosition.Row].Height;
                    default:
                        throw new Exception("Neznámy typ rozloženia");
                }
            }

            set
            {
                // When the label is hidden, a value is only stored for later. For example, hidden
                // and set to 100: the grid keeps its 1-pixel cell, and showing the label later
                // applies 100.
                if (_isLabelVisible)
                {
                    _fLabelCellSize = value;
                    _labelCellSizeChanged = true;

                    switch (_layout)
                    {
                        case ControlWithLabelLayout.Vertical:
                            if (ColumnStyles.Count == 0)
                            {
                                // With no styles yet, the label style is inserted at the label's
                                // column or row index.
                                ColumnStyles.Insert(_labelCellPosition.Column, new ColumnStyle(SizeType.Absolute, (value)));
                            }
                            else
                            {
                                ColumnStyles[_labelCellPosition.Column].Width = value;
                            }
                            break;
                        case ControlWithLabelLayout.Horizontal:
                            if (RowStyles.Count == 0)
                            {
                                RowStyles.Insert(_labelCellPosition.Row, new RowStyle(SizeType.Absolute, (value)));
                            }
                            else
                            {
                                RowStyles[_labelCellPosition.Row].Height = value;
                            }
                            break;
                        default:
                            throw new Exception("Neznámy typ rozloženia");
                    }
                }
                else
                {
                    _labelCellSizeForVisibleLabel = value;
                }
            }
        } 

        /// <summary>
        /// The setter tags both the inner control and the panel. The getter reads only the inner
        /// control's tag.
        /// </summary>
        public object ControlTag
        {
            get
            {
                return Control.Tag;
            }

            set
            {
                Control.Tag = value;
                Tag = value;
            }
        }
        #endregion

        #region TableLayoutPanel implementácia
        [Browsable(true)]
        public new int Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
                if (_layout == ControlWithLabelLayout.Vertical)
                {
                    ColumnStyles[_controlCellPosition.Column].Width += (value - base.Width);
                }
            }
        }

        [Browsable(true)]
        public new int Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                base.Height = value;
                if (_layout != ControlWithLabelLayout.Horizontal) return;

                RowStyles[_controlCellPosition.Row].Height += (value - base.Height);
            }
        }

        [DefaultValue(0)]
        [Browsable(false)]
        [SaveProperty(false)]
        public new int RowCount
        {
            get
            {
                return base.RowCount;
            }

            set
            {
                base.RowCount = value;
                if (RowCount == 1 && ColumnCount > 1 && _layout != ControlWithLabelLayout.Vertical)
                {
                    _layout = ControlWithLabelLayout.Vertical;
                    ResetLabelCellSize();
                }
                else if(RowCount > 1 && ColumnCount == 1 && _layout != ControlWithLabelLayout.Horizontal)
                {
                    _layout = ControlWithLabelLayout.Horizontal;
                    ResetLabelCellSize();
                }
            }
        }

        [DefaultValue(0)]
        [Browsable(false)]
        [SaveProperty(false)]
        public new int ColumnCount
        {
            get
            {
                return base.ColumnCount;
            }

            set
            {
                base.ColumnCount = value;
                if (RowCount == 1 && ColumnCount > 1 && _layout != ControlWithLabelLayout.Vertical)
                {
                    _layout = ControlWithLabelLayout.Vertical;
                    ResetLabelCellSize();
                }
                else if(RowCount > 1 && ColumnCount == 1 && _layout != ControlWithLabelLayout.Horizontal)
                {
                    _layout = ControlWithLabelLayout.Horizontal;
                    ResetLabelCellSize();
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(ControlWithLabelLayout.Vertical)]
        [Description("Spôsob rozloženia buniek")]
        public new ControlWithLabelLayout Layout
        {
            get { return _layout; }

            set 
            {
                var oldLayout = _layout;
                _layout = value;

                if (_layout != oldLayout)
                {
                    if (!_labelCellSizeChanged)
                    {
                        ResetLabelCellSize();
                    }

                    // Passes rows as columns and columns as rows, transposing the cells. Label 0,0
                    // with control at column 1, row 0 becomes label 0,0 with control at column 0,
                    // row 1.
                    UpdateCellPositions(_labelCellPosition.Row, _labelCellPosition.Column, _controlCellPosition.Row, _controlCellPosition.Column);
                }

                OnLayoutInternal(true);
            }
        }

        /// <summary>
        /// Vertical gets width 75; Horizontal gets _labelHeight.
        /// </summary>
        private void ResetLabelCellSize()
        {
            switch (_layout)
            {
                case ControlWithLabelLayout.Vertical:
                    LabelCellSize = 75;
                    break;
                case ControlWithLabelLayout.Horizontal:
                    LabelCellSize = _labelHeight;
                    break;
                default:
                    throw new Exception("Neznámy typ rozloženia");
            }

            // The LabelCellSize assignment above sets the changed flag, so it is cleared again to
            // mark the size as a default.
            _labelCellSizeChanged = false;
        }

        /// <summary>
        /// Hides the base Enabled and also propagates the value to the label and the inner control.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;
                Control.Enabled = value;
                Label.Enabled = value;
            }
        }

        [Browsable(true)]
	    [DefaultValue(default(bool))]
	    public virtual bool ReadOnly
        {
            get { return _isReadOnly; }
            set 
            {
                _isReadOnly = value;
                ComponentServices.SetReadOnly(Label, _isReadOnly);
                ComponentServices.SetReadOnly(Control, _isReadOnly);
                TabStop = !_isReadOnly;
            }
        }

        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
                Label.Font = value;
                Control.Font = value;
            }
        }

        public Font FontLabel
        {
            get
            {
                return Label.Font;
            }

            set
            {
                Label.Font = value;
            }
        }

        public Font FontControl
        {
            get
            {
                return Control.Font;
            }

            set
            {
                Control.Font = value;
            }
        }

        [Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                base.ForeColor = value;
            }
        }

        [Browsable(true)]
        public Color ForeColorLabel
        {
            get
            {
                return Label.ForeColor;
            }

            set
            {
                Label.ForeColor = value;
            }
        }

        [Browsable(true)]
        public Color ForeColorControl
        {
            get
            {
                return Control.ForeColor;
            }

            set
            {
                Control.ForeColor = value;
            }
        }

        [Browsable(true)]
        public Color BackColorLabel
        {
            get
            {
                return LabelBackColor;
            }

            set
            {
                LabelBackColor = value;
            }
        }

        [Browsable(true)]
        public Color BackColorControl
        {
            get
            {
                return Control.BackColor;
            }

            set
            {
                Control.BackColor = value;
            }
        }

        [Browsable(false)]
         public Color LabelBackColor
        {
            get
            {
                return Label.BackColor;
            }
            set
            {
                Label.BackColor = value;
            }
        }
        [Browsable(false)]
        public Color LabelBackColorBeforeFocus { get; set; }

        [Browsable(false)]
        [DefaultValue(true)]
        [Description("Príznak určujúci, či má byť v prípade získania focusu zvýraznený label (predvolenou farbou)")]
        [Obsolete("Vlastnosť HighlightOnFocus existuje kvôli spätnej kompatibilite a bola nahradená vlastnosťou HighlightOnFocusMode", false)]
        public virtual bool HighlightOnFocus
        {
            set
            {
                HighlightOnFocusMode = value ? HighlightOnFocusMode.LabelBackground : HighlightOnFocusMode.Default;
            }
        }

        [Browsable(true)]
        [DefaultValue(HighlightOnFocusMode.LabelBackground)]
        [Description("Spôsob zvýrazňovania v prípade získania focusu")]
        public virtual HighlightOnFocusMode HighlightOnFocusMode { get; set; }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak určujúci, či má byť v prípade nastavenia DataRequired = true zvýraznená hlavná časť komponenty (predvolenou farbou). Zvýraznenie sa aplikuje iba vtedy, ak nebola nastavená špeciálna farba pozadia.")]
        public virtual bool HighlightOnDataRequired { get; set; }

        /// <summary>
        /// Write-only. It sets the same tag on the panel, the label and the control, and passes it
        /// on when the control implements IMultipleComponent.
        /// </summary>
        public virtual object InnerTag
        {
            set
            {
                Tag = value;
                Label.Tag = value;
                Control.Tag = value;

                if (Control is IMultipleComponent)
                {
                    ((IMultipleComponent)Control).InnerTag = value;
                }             
            }
        }

        [Browsable(true)]
        public virtual string Alias { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Control.ModifierKeys here is the static current modifier state. Ctrl combined with a
            // character of Environment.NewLine (CR or LF on Windows) is marked handled, and the
            // base handler is not called.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && Environment.NewLine.Contains(e.KeyChar))
            {
                e.Handled = true;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired
        {
            get { return _dataRequired; }
            set
            {
                if (value != _dataRequired)
                {
                    _dataRequired = value;

                    if (HighlightOnDataRequired)
                    {
                        if (_dataRequired && Control.BackColor == _defaultControlBackColor)
                        {
                            Control.BackColor = ComponentConstants.DefaultBackColorOnDataRequired;
                        }
                        else if(!_dataRequired && Control.BackColor == ComponentConstants.DefaultBackColorOnDataRequired)
                        {
                            Control.BackColor = _defaultControlBackColor;
                        }
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage
        {
            get
            {
                return !string.IsNullOrEmpty(_customDataErrorMessage) ? _customDataErrorMessage : Caption;
            }

            set
            {
                // A value equal to the current Caption is not stored. The message then keeps
                // following later caption changes: set "Name" while Caption is "Name", rename the
                // caption, and the getter returns the new caption.
                if (value != Caption)
                {
                    _customDataErrorMessage = value;
                }
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public virtual bool HasDataValue
        {
            get
            {
                // False unless the inner control implements IData.
                return _control is IData && ((IData)_control).HasDataValue;
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public abstract bool? DataDefined { get; }

        /// <summary>
        /// Empty virtual hook for derived classes.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
            return;
        }     

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Nastaví zobrazovanie label-u pre komponent.")]
        public virtual bool LabelVisible
        {
            get
            {
                return _isLabelVisible;
            }

            set
            {
                if (_isLabelVisible && value) return;
                if (_isLabelVisible && !value)
                {
                    // Hiding saves the live size and sets the cell to 1 before the flag flips,
                    // because with the flag already false the setter would only store the 1.
                    _labelCellSizeForVisibleLabel = LabelCellSize;
                    LabelCellSize = 1;
                    _isLabelVisible = value;
                }
                else if (!_isLabelVisible && !value) return;
                else if(!_isLabelVisible && value)
                {
                    // Showing flips the flag first so the saved size reaches the grid, then clears
                    // the saved value.
                    _isLabelVisible = value;
                    LabelCellSize = _labelCellSizeForVisibleLabel;
                    _labelCellSizeForVisibleLabel = 0;
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(LayoutTemplate.Default)]
        [Description("Šablóna vizuálu")]
        public virtual LayoutTemplate LayoutTemplate
        {
            get { return _layoutTemplate; }
            set 
            {
                _layoutTemplate = value;
                switch (_layoutTemplate)
                {
                    case LayoutTemplate.Default:
                        break;
                    case LayoutTemplate.InputWithLabelCentered:
                        Layout = ControlWithLabelLayout.Horizontal;
                        LabelCellSize = 18;
                        Height = 42;
                        Width = 150;
                        break;
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či majú label a control zamenené pozície.")]
        public virtual bool LabelSwaped
        {
            get { return _isSwaped; }
            set 
            {
                _isSwaped = value;
                Controls.Clear();
                Controls.Add(Label, _controlCellPosition.Column, _controlCellPosition.Row);
                Controls.Add(Control, _labelCellPosition.Column, _labelCellPosition.Row);
                UpdateCellPositions(_controlCellPosition, _labelCellPosition);
                OnLayout(new LayoutEventArgs(this, "Layout"));
            }
        }

        [Browsable(true)]
        public virtual AutoSizeSetup AutoSizeSetup
        {
            get { return _autoSizeSetup; }
            set 
            {
                if (value == AutoSizeSetup.OverLabel && _autoSizeSetup != AutoSizeSetup.OverLabel)
                {
                    Label.TextChanged += Label_TextChangedResize;
                    Label.FontChanged += Label_FontChangedResize;
                    ResizeLabel();
                }

                if (value != AutoSizeSetup.OverLabel && _autoSizeSetup == AutoSizeSetup.OverLabel)
                {
                    Label.TextChanged -= Label_TextChangedResize;
                    Label.FontChanged -= Label_FontChangedResize;
                }

                if (value == AutoSizeSetup.OverControl && _autoSizeSetup != AutoSizeSetup.OverControl)
                {
                    Control.TextChanged += Control_TextChangedResize;
                    ResizeControl();
                }

                if (value != AutoSizeSetup.OverControl && _autoSizeSetup == AutoSizeSetup.OverControl)
                {
                    Control.TextChanged -= Control_TextChangedResize;
                }

                if(value == AutoSizeSetup.None)
                {
                    Label.TextChanged -= Label_TextChangedResize;
                    Label.FontChanged -= Label_FontChangedResize;
                    Control.TextChanged -= Control_TextChangedResize;
                }

                _autoSizeSetup = value; 
            }
        }


        [Browsable(true)]
        [DefaultValue(3)]
        public virtual int LabelMargin
        {
            get { return _labelMargin; }
            set 
            {
                var newMargin = Label.Margin;

                switch (_layout)
                {
                    case ControlWithLabelLayout.Vertical:
                        if (!_isSwaped)
                        {
                            newMargin.Right = value;
                        }
                        else
                        {
                            newMargin.Left = value;
                        }
                        break;
                    case ControlWithLabelLayout.Horizontal:
                        if (!_isSwaped)
                        {
                            newMargin.Bottom = value;
                        }
                        else
                        {
                            newMargin.Top = value;
                        }
                        break;
                }

                Label.Margin = newMargin;
                _labelMargin = value;
            }
        }

        [Browsable(false)]
        public ElementAccessType AccessRights
        {
            set
            { 
                var mform = this.Parent<IMetaForm>();
                mform.ApplyAccessRights(this, value);
            }
        }

        /// <summary>
        /// Unpacks the two positions in the column-first order of the other overload.
        /// </summary>
        protected void UpdateCellPositions(TableLayoutPanelCellPosition labelCellPosition, TableLayoutPanelCellPosition controlCellPosition)
        {
            UpdateCellPositions(labelCellPosition.Column, labelCellPosition.Row, controlCellPosition.Column,
                                controlCellPosition.Row);
        }

        /// <summary>
        /// Only records the positions; moving controls and rebuilding styles is left to the caller.
        /// </summary>
        protected void UpdateCellPositions(int labelColumnPosition, int labelRowPosition, int controlColumnPosition, int controlRowPosition)
        {
            _labelCellPosition.Column = labelColumnPosition;
            _labelCellPosition.Row = labelRowPosition;

            //controlCellPosition
            _controlCellPosition.Column = controlColumnPosition;
            _controlCellPosition.Row = controlRowPosition;
        }

        /// <summary>
        /// Sizes the label cell to its measured text. In Horizontal the row is at least 23; a
        /// measured height of 15 gives 23.
        /// </summary>
        private void ResizeLabel()
        {
            var size = TextRenderer.MeasureText(Label.Text, Label.Font);
            switch (_layout)
            {
                case ControlWithLabelLayout.Vertical:
                    LabelCellSize = size.Width;
                    break;
                case ControlWithLabelLayout.Horizontal:
                    LabelCellSize = size.Height < 23 ? 23 : size.Height;
                    break;
            }
        }

        /// <summary>
        /// In Vertical, sets the label cell so the rest of the width matches the control's measured
        /// text. For example, Width 200 with a text width of 80 gives a label cell of 120, and
        /// empty text gives 200 - 3 = 197 with the default margin. Other layouts are left
        /// unchanged.
        /// </summary>
        private void ResizeControl()
        {
            float controlTextLength = TextRenderer.MeasureText(Control.Text, Control.Font).Width;
            float totalWidth = ColumnStyles[_labelCellPosition.Column].Width;

            if (_layout == ControlWithLabelLayout.Vertical)
            {
                LabelCellSize = controlTextLength <= 0 ? Width - _labelMargin : Width - controlTextLength;    
            }
        }

        #endregion

        [Browsable(true)]
        [DefaultValue(default(bool))]
        [Description("Nastavenie blokovania zmeny dát uzavretého záznamu")]
        public bool EditableWhenRecordClosed { get; set; }
    }
}
