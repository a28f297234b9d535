/*
 * Abstract base for an inner editor paired with an edit button and a new-record button; derived
 * classes supply the editor through _control and implement loading and the data checks. The
 * constructor builds the designer parts, then attaches message interceptors and click and key
 * handlers on the GUI thread. Mouse clicks, Return in the editor and Ctrl+N all end in
 * ButtonEditClick or ButtonNewClick, carrying an AdvancedControlEventArgs. The enabled, visible,
 * blocked and read-only flags feed one routine that recomputes both buttons, so every flag change
 * goes through a setter that calls it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using nsCommon;
using nsCommon.MDI.Threads;
using nsConstants;
using nsEnums;
using nsInterfaces;
using nsCommon.WinMsg;

namespace nsComponents
{
    public abstract partial class ControlWithButtons : UserControl, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling, INewRecordInsertable
    {
        #region "Inicializačné metódy"
	        /// <summary>
	        /// Base for editors with "edit" and "new" buttons. OpenNewRecord defaults to true to
	        /// match its DefaultValue attribute.
	        /// </summary>
	        protected ControlWithButtons()                        
	        {                                                  
	           	try                                            
               {                                               
                   // InitializeBaseHandlers attaches to _buttonNew and _buttonEdit, so
                   // InitializeComponent has to run first.
                   InitializeComponent();                      
                   // This call is virtual, so an override in a derived class runs here, before
                   // that class's own constructor body.
                   InitializeBaseHandlers();
                   OpenNewRecord = true;
	           	}                                          
	            catch (Exception exc)                          
	            {                                              
	                throw new Exception("Chyba pri inicializácii komponenty s tlačidlami\n\n" + exc.Message);
	            }                                              
	        }
	        
	        /// <summary>
	        /// Interceptors on the control and both buttons route window messages to the parent
	        /// form; buttons share the editor's key handler so shortcuts work when they have focus.
	        /// </summary>
	        protected virtual void InitializeBaseHandlers()
	        {
	            // Each watched control gets its own interceptor, and each interceptor is created
	            // only once here.
	            MDIx.MainGuiThreadSafeExecution
                (
                    delegate
                    {
                    _msgInterceptor = new MessageInterceptor(this);
                    _msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_BaseMessageReceived);

                    _msgInterceptorButtonNew = new MessageInterceptor(_buttonNew);
                    // The new and edit buttons share this handler, which forwards every message
                    // without the enabled check used for the control itself.
                    _msgInterceptorButtonNew.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_ButtonMessageReceived);
                       
                    _msgInterceptorButtonEdit = new MessageInterceptor(_buttonEdit);
	                _msgInterceptorButtonEdit.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_ButtonMessageReceived);
                    _buttonEdit.Click += new EventHandler(ButtonEdit_Click);
                    _buttonNew.Click += new EventHandler(ButtonNew_Click);

                    _buttonEdit.KeyDown += new KeyEventHandler(MainControl_KeyDown);
                    _buttonNew.KeyDown += new KeyEventHandler(MainControl_KeyDown);
                    }
                );
            }


        /// <summary>
        /// Messages of the control itself are forwarded only while the inner control is disabled or
        /// hidden, when it cannot handle them.
        /// </summary>
        protected void GuiElementMessageInterceptor_BaseMessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Control here is this class's property that returns the inner editor, not the
            // System.Windows.Forms.Control type.
            if (!Control.Enabled || !Control.Visible)
                ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }


        protected void GuiElementMessageInterceptor_ButtonMessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {            
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }
#endregion        

        #region "Obsluha udalostí"
#region "Delegáty"
            /// <summary>
            /// The sender is the whole component, not the button; the button or editor that
            /// triggered the event travels in the args as OriginalSender.
            /// </summary>
            public delegate void ControlWithButtonsEventHandler(ControlWithButtons sender, AdvancedControlEventArgs e);
#endregion

#region "Udalosti"                
            /// <summary>
            /// Raised by a mouse click on the edit button and by Return pressed in the inner
            /// editor.
            /// </summary>
            public event ControlWithButtonsEventHandler ButtonEditClick;                
            /// <summary>
            /// Raised by a mouse click on the new button and by Ctrl+N pressed in the editor or on
            /// either button.
            /// </summary>
            public event ControlWithButtonsEventHandler ButtonNewClick;
#endregion

#region "Obsluha tlačidiel"
            protected virtual void ButtonEdit_Click(object sender, EventArgs e)
            {
                // Passes existing AdvancedControlEventArgs through unchanged, so a
                // keyboard-triggered click keeps its KeyDown reason.
                AdvancedControlEventArgs advEventArgs = ((e is AdvancedControlEventArgs) ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.None));

                // With no subscribers the click has no effect.
                if (ButtonEditClick != null)
                    ButtonEditClick(this, advEventArgs);
            }


            /// <summary>
            /// The enabled state is not checked here; only the key handler checks it before calling
            /// this method.
            /// </summary>
            protected virtual void ButtonNew_Click(object sender, EventArgs e)
            {
                AdvancedControlEventArgs advEventArgs = ((e is AdvancedControlEventArgs) ? (AdvancedControlEventArgs)e : new AdvancedControlEventArgs(sender, e, AdvancedControlEventReason.None));

                if (ButtonNewClick != null)
                    ButtonNewClick(this, advEventArgs);
            }
            

            /// <summary>
            /// The sender picks the path: Ctrl+N is accepted from any sender, while Return counts
            /// only when the sender is the inner Control.
            /// </summary>
            protected virtual void MainControl_KeyDown(object sender, KeyEventArgs e)
            {
                try
                {
                    // The KeyDown reason set here reaches subscribers unchanged, because the click
                    // handlers pass an existing AdvancedControlEventArgs straight through.
                    AdvancedControlEventArgs eventArgs = new AdvancedControlEventArgs();
                    eventArgs.OriginalSender = sender;
                    eventArgs.OriginalEventArgs = e;
                    eventArgs.EventReason = AdvancedControlEventReason.KeyDown;
                
                    switch (e.KeyCode)
                    {
                        // Enter opens edit only without Ctrl and only when pressed in the inner
                        // editor, not on the buttons.
                        case Keys.Return:                            
                            // Both the stored flags and the live button state are checked. For
                            // example, with ButtonEditEnabled true but ButtonEditBlocked true,
                            // _buttonEdit.Enabled is false, so Return does nothing. ModifierKeys
                            // reads the current keyboard state rather than e.Modifiers.
                            if (_buttonEditEnabled && _buttonEdit.Enabled && _buttonEditVisible && _buttonEdit.Visible)
                                if ((ModifierKeys & Keys.Control) != Keys.Control)
                                    if (sender == this.Control)
                                        ButtonEdit_Click(sender, eventArgs);
                            break;

                        // Ctrl+N creates a new record from the editor or either button.
                        case Keys.N:                                                    
                            // In read-only mode _buttonNew.Enabled is false, so Ctrl+N is ignored
                            // even when ButtonNewEnabled and ButtonNewVisible are both true.
                            if (_buttonNewEnabled && _buttonNew.Enabled && _buttonNewVisible && _buttonNew.Visible)
                                if ((ModifierKeys & Keys.Control) == Keys.Control)
                                    ButtonNew_Click(sender, eventArgs);
                            break;


                    }
                }
                catch (Exception exc)
                {
                    throw new Exception("Chyba pri spracovávaní stlačenia klávesy v komponente s tlačidlami\n\n" + exc.Message);
                }                
            }
#endregion
#endregion

        #region "Premenné"
            /// <summary>
            /// Protected so that derived classes can assign the inner editor. The Control property,
            /// ReadOnly, InnerTag, ScaleToDpi and HasDataValue all reach the editor through it.
            /// </summary>
            protected Control _control;
            /// <summary>
            /// Besides backing ReadOnly, this value is read when enabling the new button.
            /// </summary>
            private bool _isReadOnly;            
            private MessageInterceptor _msgInterceptor;
            private MessageInterceptor _msgInterceptorButtonNew;
            private MessageInterceptor _msgInterceptorButtonEdit;
            /// <summary>
            /// Both visibility flags start false, in line with their DefaultValue(false), so both
            /// buttons begin hidden and therefore disabled.
            /// </summary>
            private bool _buttonEditVisible;
            private bool _buttonNewVisible;
            /// <summary>
            /// Set by derived classes to disable edit without changing visibility or the public
            /// enabled flag.
            /// </summary>
            private bool _buttonEditBlocked;
#endregion

        #region "Vlastnosti"
            /// <summary>
            /// Read-only property; the inner editor can be changed only by a derived class through
            /// _control.
            /// </summary>
            [Browsable(true)]
            public virtual Control Control
            {
                get
                {
                    return _control;
                }
            }

            [Browsable(true), DefaultValue(false), Description("Príznak, či je možné v GUI-elemente meniť dáta")]
            public virtual bool ReadOnly
            {
                get
                {
                    return _isReadOnly;
                }
                set
                {
                    _isReadOnly = value;
                    // Control may be null before a derived class sets it; reading ReadOnly earlier
                    // would throw.
                    Control.SetReadOnly(_isReadOnly);
                    // Must come after _isReadOnly is stored, because the new-button rule reads it.
                    UpdateButtonsEnabledAndVisibleStatus();
                    // A read-only component is skipped when tabbing.
                    this.TabStop = !_isReadOnly;
                }
            }

            [Browsable(false)]
            public nsEnums.ElementAccessType AccessRights
            {
                set 
                {
                    // Throws if no IMetaForm parent exists yet, so assign only after the control
                    // is placed on such a form.
                    this.Parent<IMetaForm>().ApplyAccessRights(this, value);
                }
            }

            /// <summary>
            /// vynúti nastavenie tagu v interných GUI-prvkoch	                    
            /// </summary>
            public virtual object InnerTag
            {
                // Write-only property. The tag goes to the component, to its inner editor, and
                // further down when that editor is itself an IMultipleComponent.
                set
                {
                    this.Tag = value;
                    this.Control.Tag = value;

                    // The recursion ends at the first inner control that does not implement
                    // IMultipleComponent.
                    if (this.Control is nsInterfaces.IMultipleComponent)
                        ((nsInterfaces.IMultipleComponent)this.Control).InnerTag = value;
                }
            }

            /// <summary>
            /// Edit stays usable in read-only mode so records can still be opened; new is disabled
            /// then. Hidden buttons are always disabled too.
            /// </summary>
            protected virtual void UpdateButtonsEnabledAndVisibleStatus()
            {
                MDIx.MainGuiThreadSafeExecution
                (
                    delegate
                    {
                        try
                        {
                            // Example: enabled true, visible true, blocked false and ReadOnly true
                            // give an enabled edit button but a disabled new button. Switching
                            // ButtonNewVisible to false hides the new button and disables it
                            // whatever its other flags are.
                            _buttonEdit.Enabled = (_buttonEditEnabled && _buttonEditVisible && !_buttonEditBlocked);
                            _buttonNew.Enabled = (_buttonNewEnabled && _buttonNewVisible && !_isReadOnly);

                            // Visibility follows only the visible flags; the enabled, blocked and
                            // read-only flags never hide a button.
                            _buttonEdit.Visible = _buttonEditVisible;
                            _buttonNew.Visible = _buttonNewVisible;
                        }
                        catch (Exception exc)
                        {
                            throw new Exception("Chyba pri aktualizovaní stavu prístupnosti tlačidiel\n\n" + exc.Message);
                        }
                    }
                );
            }

            /// <summary>
            /// This only delegates; an inner control that does not implement ICustomDpiHandling is
            /// not scaled here.
            /// </summary>
            public void ScaleToDpi(SizeF scaleFactor)
            {
                if (Control is ICustomDpiHandling)
                    ((ICustomDpiHandling)Control).ScaleToDpi(scaleFactor);
            }

            /// <summary>
            /// Initialised to true to match DefaultValue(true), so the designer leaves the default
            /// value out of generated code.
            /// </summary>
            private bool _buttonEditEnabled = true;
            [Browsable(true), DefaultValue(true), Description("Príznak, či je tlačidlo editácie aktívne")]
            public bool ButtonEditEnabled
            {
                get
                {
                    return _buttonEditEnabled;
                }
                set
                {
                    // Every setter recomputes both buttons, even when the value is unchanged.
                    _buttonEditEnabled = value;
                    UpdateButtonsEnabledAndVisibleStatus();
                }
            }

            private bool _buttonNewEnabled = true;
            [Browsable(true), DefaultValue(true), Description("Príznak, či je tlačidlo nového záznamu aktívne")]
            public bool ButtonNewEnabled
            {
                get
                {
                    return _buttonNewEnabled;
                }
                set
                {
                    _buttonNewEnabled = value;
                    UpdateButtonsEnabledAndVisibleStatus();
                }
            }

            [Browsable(true), DefaultValue(false), Description("Príznak, či je tlačidlo editácie viditeľné")]
            public bool ButtonEditVisible
            {
                get
                {
                    return _buttonEditVisible;
                }
                set
                {
                    _buttonEditVisible = value;
                    UpdateButtonsEnabledAndVisibleStatus();
                }
            }

            [Browsable(true), DefaultValue(false), Description("Príznak, či je tlačidlo nového záznamu viditeľné")]
            public bool ButtonNewVisible
            {
                get
                {
                    return _buttonNewVisible;
                }
                set
                {
                    _buttonNewVisible = value;
                    UpdateButtonsEnabledAndVisibleStatus();
                }
            }
            


            [Browsable(true), DefaultValue(""), Description("Názov kľúča identifikujúceho zobrazované dáta")]
            public string Key { get; set; }

#region "Interné vlastnosti"
            /// <summary>
            /// Only the edit button has a blocked flag; for the new button, the read-only state
            /// plays that role.
            /// </summary>
            [Browsable(false), DefaultValue(false), Description("Príznak, či je tlačidlo editácie blokované v dôsledku interných pravidiel")]
            protected bool ButtonEditBlocked
            {
                get
                {
                    return _buttonEditBlocked;
                }
                set
                {
                    _buttonEditBlocked = value;
                    UpdateButtonsEnabledAndVisibleStatus();
                }
            }
#endregion
#endregion

        #region "Metódy"
            /// <summary>
            /// Loading data belongs to derived classes; the base class holds no data source of its
            /// own.
            /// </summary>
            public abstract void Reload();
            public abstract void Reload(object recordKeyValueToSelect);
#endregion

        #region IData
            #region "Vlastnosti"
                [Browsable(false), DefaultValue(null)]
                public object LastNewRecordKeyValue { get; set; }
                
                
                [Browsable(true), Description("Príznak, či sa má otvoriť nový záznam po jeho vytvorení cez tlačidlo Pridať"), DefaultValue(true)]
                public bool OpenNewRecord { get; set; }
                
                [Browsable(true), DefaultValue(""), Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
                public abstract string DataErrorMessage
                {
                    get;
                    set;
                }
                
                
                [Browsable(false), DefaultValue(false)]
                public virtual bool DataInitialized
                {
                    get;
                    set;
                }

                [Browsable(true), DefaultValue(false), Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
                public virtual bool DataRequired
                {
                    get;
                    set;
                }

                /// <summary>
                /// A null _control, or one that does not implement IData, gives false, because the
                /// is check fails in both cases.
                /// </summary>
                [Browsable(false), DefaultValue(false)]
                public virtual bool HasDataValue
                {
                    get
                    {
                        return
                        (
                            (_control is IData) ? ((IData)_control).HasDataValue : false
                        );
                    }
                }                
#endregion

            #region "Funkcie"
                /// <summary>
                /// The nullable type lets derived classes return null as a third answer beside true
                /// and false.
                /// </summary>
                [Browsable(false), DefaultValue(false)]
                public abstract bool? DataDefined
                {
                    get;                    
                }
                
                /// <summary>
                /// Empty in the base class, so overriding it is optional.
                /// </summary>
                public virtual void ParentShowFormCompleted(object sender, EventArgs args)
                {
                }
#endregion
        #endregion        
    }
}
