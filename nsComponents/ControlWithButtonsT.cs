/*
 * Generic base for a composite control that creates an inner TControl, fills the area left beside
 * the designer's right-docked edit and new buttons with it, and exposes it through a typed Control
 * property. Construction builds the inner control, hides both buttons, sizes the composite to the
 * inner control's height and hooks its KeyDown events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using nsEnums;
using nsCommon;
using nsInterfaces;
using nsCommon.MDI.Threads;

namespace nsComponents
{
    public abstract partial class ControlWithButtons<TControl> : ControlWithButtons where TControl : Control, new()
    {
        #region "Konštruktory" 
                /// <summary>
                /// Any failure while building the inner control is rethrown as a new exception with
                /// a Slovak message followed by the original message.
                /// </summary>
                protected ControlWithButtons()                        
                {                                                  
                    try                                            
                    {                                              
                        InitializeMainControl();                   
                    }                                              
                    catch (Exception exc)                          
                    {                                              
                        throw new Exception("Chyba pri inicializácii komponenty s tlačidlami\n\n" + exc.Message);
                    }                                              
                }
                        
                
                /// <summary>
                /// inicializuje vnútorný prvok a pridáva ho do komponenty
                /// </summary>
                private void InitializeMainControl()
                {
                    SuspendLayout();
                         
                    this.Control = new TControl();
                    this.Controls.Add(this.Control);

                    // Fill docking together with BringToFront makes WinForms lay out the inner
                    // control last, so it takes only the space the right-docked buttons leave
                    // free.
                    this.Control.Dock = DockStyle.Fill;
                    this.Control.BringToFront();
                    this.Dock = DockStyle.None;
                    
                    // The composite takes its height from the freshly created inner control rather
                    // than keeping the designer's 31 pixels.
                    this.Height = this.Control.Height;
                    ButtonEditVisible = false;
                    ButtonNewVisible = false;
                    this.DataErrorMessage = this.Control.Name;
                    
                    MDIx.MainGuiThreadSafeExecution
                    (
                        delegate
                        {
                            Control.KeyDown += new KeyEventHandler(MainControl_KeyDown);                             
                        }
                    );
                    
                    ResumeLayout(false);
                }
#endregion
        
        #region Vlastnosti
                /// <summary>
                /// Hides the base member of the same name; the getter casts the stored object with
                /// as, so it yields null if that object is not a TControl, and only
                /// InitializeMainControl assigns it.
                /// </summary>
                [Browsable(true)]
                public new TControl Control
                {
                    get
                    {
                        return _control as TControl;
                    }
                    private set
                    {
                        _control = value;
                    }
                }
        #endregion
    }
}
