/*
 * Builds a labelled control around a freshly created TControl: it creates the control and its
 * handles, sets its margin and anchoring, records its initial back colour, widens itself to fit
 * label plus control, places it at column 1, row 0, and then hooks focus events on the main GUI
 * thread.
 */
namespace nsComponents {
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;

  using nsInterfaces;

  using nsCommon;
  using nsCommon.MDI.Threads;

  public abstract class ControlWithLabel<TControl> : ControlWithLabel, IControlWithLabel<TControl> where TControl : Control, new() {
    protected ControlWithLabel() {
      try {
        try {
          // The new() constraint lets Activator build TControl with its parameterless constructor,
          // and failures here are rethrown with the type name and any inner message.
          Control = Activator.CreateInstance<TControl>();
          Control.CreateAllHandles();
        } catch (Exception e) {
          throw new Exception("Chyba pri vytváraní GUI elementu ControlWithLabel.Control typu " + typeof(TControl).Name + "\n\n" + (e.InnerException != null ? e.InnerException.Message + "\n\n" : string.Empty) + e.Message);
        }
        Control.Margin = new Padding(1);
        Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        _defaultControlBackColor = Control.BackColor;

        Width = Label.Width + Control.Width + Margin.Horizontal;
        Controls.Add(Control, 1, 0);

        // ControlWithButtons and AdvancedGrid get their focus handlers on the inner control or on
        // the grid's focus events, not on the outer control itself.
        MDIx.MainGuiThreadSafeExecution(() => {
          if (Control is ControlWithButtons) {
            ((ControlWithButtons)(object)Control).Control.GotFocus += Control_GotFocus;
            ((ControlWithButtons)(object)Control).Control.LostFocus += Control_LostFocus;
          } else if (Control is AdvancedGrid) {
            ((AdvancedGrid)(object)Control).GridGotFocus += Control_GotFocus;
            ((AdvancedGrid)(object)Control).GridLostFocus += Control_LostFocus;
          } else {
            Control.GotFocus += Control_GotFocus;
            Control.LostFocus += Control_LostFocus;
          }
        });
      } catch (Exception e) {
        // A failure while creating the control is wrapped a second time, so the message carries
        // both prefixes.
        throw new Exception("Chyba pri vytváraní GUI elementu ControlWithLabel\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Because the getter reads _control with "as", it returns null when the stored value is not a
    /// TControl.
    /// </summary>
    [Browsable(true)]
    public TControl Control { get { return _control as TControl; } private set { _control = value; } }
  }
}
