/*
 * A Windows Forms text box that selects all its text when it gains focus, and can limit typed
 * characters to digits, backspace, one decimal separator and one minus sign. The constructor wires
 * a message interceptor and the click and focus handlers inside lambdas passed to
 * MDIx.MainGuiThreadSafeExecution. _bFocused is shared by the Click, GotFocus and LostFocus
 * handlers so that the text is selected only once in each focus session. Intercepted messages are
 * handed on to ComponentServices together with this control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using nsEnums;
using nsInterfaces;
using nsCommon;
using nsCommon.WinMsg;
using nsCommon.MDI.Threads;

namespace nsComponents
{
  /// <summary>
  /// TextBox s dodatočnými možnosťami, ktorý podporuje formát D10, ak je readonly, ignoruje historik
  /// </summary>
  public class AdvancedTextBox : TextBox, ICustomComponent, IAccessRights, IData
  {
    #region class members

    private bool _bAllowOnlyNumbers;
    private MessageInterceptor _msgInterceptor;
    /// <summary>
    /// Set once the text has been selected during the current focus. LostFocus clears it, so the
    /// first click after focus returns selects the text again.
    /// </summary>
    private bool _bFocused;

    #endregion

    #region public properties

    /// <summary>
    /// True, ak má textbox obsahovať iba čísla; false, ak môže obsahovať všetko
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    public bool AllowOnlyNumbers
    {
      get { return _bAllowOnlyNumbers; }
      set { _bAllowOnlyNumbers = value; }
    }

    [System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(true)]
    public bool SelectAllAfterClick { get; set; }

    #endregion

    //-----------------------------------------------------------------------------
    public AdvancedTextBox()
    {
      MDIx.MainGuiThreadSafeExecution(() =>
      {
        _msgInterceptor = new MessageInterceptor(this);
        _msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);
      });

      // The auto-property would otherwise start false, which would not match its
      // DefaultValue(true) attribute.
      SelectAllAfterClick = true;

      MDIx.MainGuiThreadSafeExecution(() =>
      {
        Click += new EventHandler(AdvancedTextBox_Click);
        LostFocus += new EventHandler(AdvancedTextBox_LostFocus);
        GotFocus += new EventHandler(AdvancedTextBox_GotFocus);
      });
      // Copies Name as it is at construction. A Name assigned later does not update this message.
      DataErrorMessage = this.Name;
      FormatString = string.Empty;
    }

    #region IData

    [System.ComponentModel.Browsable(false), System.ComponentModel.DefaultValue(false)]
    public virtual bool DataInitialized { get; set; }

    [System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
    public virtual bool DataRequired { get; set; }

    [System.ComponentModel.Browsable(false), System.ComponentModel.DefaultValue(false)]
    public virtual bool? DataDefined
    {
      // Always null here, whatever the text holds.
      get { return null; }
    }

    /// <summary>
    /// Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky
    /// </summary>
    [System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(""), System.ComponentModel.Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
    public virtual string DataErrorMessage { get; set; }

    #endregion

    [System.ComponentModel.DefaultValue(false), System.ComponentModel.Browsable(false)]
    public bool HasDataValue
    {
      get
      {
        return !Common.IsNullOrEmpty(Text);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public ElementAccessType AccessRights
    {
      set 
      {
        // This is a setter only. It finds the enclosing IMetaForm through Parent<IMetaForm>() and
        // lets that form apply the rights to this control.
        IMetaForm metaform = this.Parent<IMetaForm>();
        metaform.ApplyAccessRights(this, value);
      }
    }

    #region IFormatString

    /// <summary>
    /// Formát textboxu
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    public string FormatString { get; set; }
    #endregion

    /// <summary>
    /// Obsluha eventu onClick, kde sa, po kliknuti, selectne zobrazeny text
    /// </summary>
    /// <param name="sender">Objekt, ktory volal tento event</param>
    /// <param name="e">Argumenty eventu</param>
    private void AdvancedTextBox_Click(object sender, EventArgs e)
    {
      // When focus comes from a mouse press, GotFocus skips the selection and this handler does it
      // on the click. Further clicks in the same focus session leave the caret where the user
      // clicked.
      if (SelectAllAfterClick)
        if (!_bFocused)
        {
          SelectAll();
          _bFocused = true;
        }
    }
    /// <summary>
    /// Obsluha eventu onGotFocus, kde sa selectne zobrazeny text
    /// </summary>
    /// <param name="sender">Objekt, ktory volal tento event</param>
    /// <param name="e">Argumenty eventu</param>
    private void AdvancedTextBox_GotFocus(object sender, EventArgs e)
    {
      if (SelectAllAfterClick)
        if (MouseButtons == MouseButtons.None)
        {
          SelectAll();
          _bFocused = true;
        }
    }

    /// <summary>
    /// Obsluha eventu onLostFocus
    /// </summary>
    /// <param name="sender">Objekt, ktory volal tento event</param>
    /// <param name="e">Argumenty eventu</param>
    private void AdvancedTextBox_LostFocus(object sender, EventArgs e)
    {
      _bFocused = false;
    }

    protected virtual void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
    {
      // Virtual so that subclasses can replace the handling. The default passes this control, the
      // interceptor and the message by reference to ComponentServices.
      ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
    }

    /// <summary>
    /// Predefinovaná metóda pre odchytávanie stlačenia klávesov
    /// </summary>
    /// <param name="e">Parametre udalosti</param>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      // With Ctrl held, the method returns before any filtering and before base.OnKeyPress. A
      // character found in Environment.NewLine, such as '\n' from Ctrl+Enter, is suppressed. Any
      // other character passes with Handled false.
      if ((ModifierKeys & Keys.Control) == Keys.Control)
        if (Environment.NewLine.Contains(e.KeyChar))
        {
          e.Handled = true;
          return;
        }
        else
        {
          e.Handled = false;
          return;
        }

      if (_bAllowOnlyNumbers)
      {
        string decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        string minusSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;

        // Maps '.' to the culture's separator. For example, where the separator is ",", typing "."
        // inserts ",".
        if (e.KeyChar == '.')
        {
          e.KeyChar = decimalSeperator[0];
        }

        // Rejects everything except digits and backspace (char 8). The next two checks may accept
        // the character again.
        if (!Char.IsDigit(e.KeyChar) && e.KeyChar != 8)
        {
          e.Handled = true;
        }

        if (decimalSeperator.Contains(e.KeyChar))
        {
          // The separator is accepted only if the text has none yet, or if the selection holds one
          // that will be overwritten. For example, with Text "12,5" and nothing selected, ","
          // stays rejected.
          if (SelectedText.Contains(e.KeyChar) || !Text.Contains(decimalSeperator))
          {
            e.Handled = false;
          }
        }
        // The minus sign follows the same one-only rule. Its position is not checked, so "5-" can
        // be typed.
        if (minusSign.Contains(e.KeyChar) && (SelectedText.Contains(e.KeyChar) || !Text.Contains(minusSign)))
        {
          e.Handled = false;
        }
      }
      else
      {
        // Only reached in the non-numeric mode, so KeyPress subscribers are not raised while
        // AllowOnlyNumbers is true.
        base.OnKeyPress(e);
      }
    }
  }
}
