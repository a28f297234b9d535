/*
 * Hosts a DevExpress rich-text editor with a formatting toolbar and caps how long the document's
 * RTF string may grow. Each content change compares the RTF length with RtfMaxLength; growth past
 * the limit restores the last accepted RTF and the caret offset saved by the selection handler,
 * then shows an error box. Windows messages from the inner editor are forwarded to
 * ComponentServices through a MessageInterceptor. The interceptor and event hooks are set up
 * inside MDIx.MainGuiThreadSafeExecution.
 */
namespace nsComponents {
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;

  using nsInterfaces;
  using nsCommon;
  using nsCommon.WinMsg;
  using nsCommon.MDI.Threads;
  using DevExpress.XtraRichEdit;

  
  public partial class AdvancedRichEdit : UserControl, ICustomComponent, IAccessRights, IData {


    #region "class fields"

    /// <summary>
    /// 1024 × 1024; the limit is compared with the length of the RTF string, markup included, not
    /// with the visible text.
    /// </summary>
    private const int DEFAULT_RTF_MAX_LENGTH = 1048576;

    // WinMsg:

    private MessageInterceptor _msgInterceptor;
    /// <summary>
    /// RTF from the last change that passed the check; it starts empty, so a rejection before any
    /// accepted change restores an empty string.
    /// </summary>
    private string _lastRtfText = "";
    /// <summary>
    /// RTF length seen at the previous change, whether that change was accepted or rejected.
    /// </summary>
    private int _lastRtfLength;
    /// <summary>
    /// Caret offset taken from the most recent selection change; it is put back after a rejected
    /// edit.
    /// </summary>
    private int _position;

    #endregion "class fields"


    #region "class constructors"

    public AdvancedRichEdit() {
      InitializeComponent();

      this.RtfMaxLength = DEFAULT_RTF_MAX_LENGTH;
      MDIx.MainGuiThreadSafeExecution(delegate {
        _msgInterceptor = new MessageInterceptor(_richEditControl);
        _msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);

        _richEditControl.ContentChanged += new EventHandler(AdvancedRichEdit_ContentChanged);
        _richEditControl.SelectionChanged += new EventHandler(AdvancedRichEdit_SelectionChanged);
      });

      this.DataErrorMessage = this.Name;
    }

    private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, System.Windows.Forms.Control spiedControl, ref Message message) {
      ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
    }
    /// <summary>
    /// ContentChanged is detached while the RTF is replaced, so the restore does not run the length
    /// check again.
    /// </summary>
    public void RemoveLastInsertedContent() {
      MDIx.MainGuiThreadSafeExecution(delegate {
          _richEditControl.SuspendLayout();
          _richEditControl.ContentChanged -= AdvancedRichEdit_ContentChanged;
          _richEditControl.RtfText = _lastRtfText;
          _richEditControl.Document.CaretPosition = _richEditControl.Document.CreatePosition(_position);
          _richEditControl.ContentChanged += AdvancedRichEdit_ContentChanged;
          _richEditControl.ResumeLayout();
      });

    }
    #endregion "class constructors"


    [DefaultValue(false)]
    public bool ReadOnly {
      get {
        return _richEditControl.ReadOnly;
      }
      set {
        _richEditControl.ReadOnly = value;
      }
    }


    [DefaultValue(DEFAULT_RTF_MAX_LENGTH)]
    public int RtfMaxLength {
      get;
      set;
    }


    #region "IData members"

    [Browsable(false)]
    [DefaultValue(false)]
    public virtual bool DataInitialized {
      get;
      set;
    }


    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
    public virtual bool DataRequired {
      get;
      set;
    }


    [Browsable(false)]
    [DefaultValue(false)]
    public virtual bool? DataDefined {
      // Always null, whatever the editor holds.
      get {
        return null;
      }
    }


    [Browsable(true)]
    [DefaultValue("")]
    [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
    public virtual string DataErrorMessage {
      get;
      set;
    }

    #endregion "IData members"

    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasDataValue {
      get {
        // Reports a value only when Common.IsNullOrEmpty rejects neither the plain text nor the
        // RTF.
        return !Common.IsNullOrEmpty(_richEditControl.Text) &&  !Common.IsNullOrEmpty(_richEditControl.RtfText);
      }
    }


    #region RichEditControl Properties

    public RichEditViewType ActiveViewType {
      get {
        return _richEditControl.ActiveViewType;
      }
      set {
        _richEditControl.ActiveViewType = value;
      }
    }
    public bool AcceptsTab {
      get {
        return _richEditControl.AcceptsTab;
      }
      set {
        _richEditControl.AcceptsTab = value;
      }
    }
    public string RtfText {
        get {
            return _richEditControl.RtfText;
        }
        set {
            _richEditControl.RtfText = value;
        }
    }

    #region Event Handlers

    /// <summary>
    /// With a limit of 100 and a previous length of 90, a new length of 120 is rejected. With a
    /// previous length of 130, a new length of 120 is accepted because the document shrank, even
    /// though it is still over the limit.
    /// </summary>
    void AdvancedRichEdit_ContentChanged(object sender, EventArgs e) {
      // Check if the rtf string is exceeding the maximum rtf length
      // If true undo the last modification (+format)
      if (_richEditControl.RtfText.Length > RtfMaxLength
          && _richEditControl.RtfText.Length > _lastRtfLength) {
        RemoveLastInsertedContent();

        MDIx.ShowMessageBox("Nie je možné vložiť požadovaný obsah, pretože by sa prekročila maximálna povolená veľkosť dát!"
          , "Maximálna veľkosť", MessageBoxButtons.OK, MessageBoxIcon.Error);
      } else {
        _lastRtfText = _richEditControl.RtfText;
      }
      // Runs in both branches. After a rejection it reads the restored document, so the next
      // change is compared with the restored size.
      _lastRtfLength = _richEditControl.RtfText.Length;
    }

    void AdvancedRichEdit_SelectionChanged(object sender, EventArgs e) {
      // Stored as an integer offset so CreatePosition can rebuild it later.
      _position = _richEditControl.Document.CaretPosition.ToInt();
    }
    #endregion
    #endregion
  }


}
