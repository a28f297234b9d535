/*
 * Shows a waiting window while the database connection is lost and drives reconnect attempts from
 * a one-second UI timer. Init supplies three delegates: a condition saying whether to keep
 * retrying, the reconnect action, and a callback for when the user closes the window. Each tick
 * either starts reconnect on a new thread, skipping further ticks until it returns, or, once the
 * condition is false, stops the timer and closes the form. A user close asks whether to end the
 * application and passes a reason to the callback on Yes. Other threads update the attempt count
 * and last error through Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using nsCommon.MDI;
using nsCommon.Threads;
using nsComponents.Forms;
using nsComponents.MDI;
using nsInterfaces;

namespace nsMainGUI
{
  public class FormBrokenConnection : FormBase, IModalForm
  {
    private Timer _timer = new Timer();
    private Func<bool> _reconnectCondition = null;
    private MethodInvoker _reconnect = null;
    private Action<string> _onUserFormClosing = null;
    private bool _waitingForReconnect = false;
    private bool _waitingForMessageBoxClose = false;
    /// <summary>
    /// Monitor locks are re-entrant on the same thread, and timer ticks and FormClosing both run on
    /// the UI thread, so the _waitingForMessageBoxClose flag is what stops a tick from acting while
    /// the close prompt is open.
    /// </summary>
    private volatile object _formLock = new object();
    
    public FormBrokenConnection()
    {
      InitializeComponent();
    }
    
    /// <summary>
    /// Must run before the form is shown: Timer_Tick throws if either of the first two delegates is
    /// null, and a wrong delegate type makes the casts throw here.
    /// </summary>
    public override void Init(object[] initParameters)
    {
      // initParameters[0] => _reconnectCondition = funkcia urcujuca, kedy sa ma pokusat obnovit pripojenie
      // initParameters[1] => _reconnect = metoda, ktora sa ma vykonat v pripade, ze sa ma znovu nadviazat spojenie
      // initParameters[2] => _onUserFormClosing = metoda, ktora sa ma vykonat v pripade, ze uzivatel zavrie formular

      _reconnectCondition = (Func<bool>)initParameters[0];
      _reconnect = (MethodInvoker)initParameters[1];
      _onUserFormClosing = (Action<string>)initParameters[2];
    }

    /// <summary>
    /// Callable from any thread; the update is marshalled to the UI thread with a synchronous
    /// Invoke.
    /// </summary>
    public void IncrementCounter()
    {
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(IncrementCounterInternal));

        return;
      }
      
      IncrementCounterInternal();
    }

    private void IncrementCounterInternal()
    {
      // The counter lives only in the label text, starting at "0", and is parsed and rewritten on
      // each call.
      _labelCount.Text = (Convert.ToInt32(_labelCount.Text) + 1).ToString();
    }
    
    /// <summary>
    /// Both accessors marshal to the UI thread; the getter's closure writes into retVal, which is
    /// filled before Invoke returns because Invoke waits.
    /// </summary>
    public string LastConnectionErrorMessage
    {
      get
      {
        string retVal = string.Empty;

        Action getLastConnectionError = delegate ()
        {
          retVal = GetLastConnectionErrorMessage();
        };

        if (InvokeRequired)
        {
          Invoke(getLastConnectionError);
        }
        else
        {
          getLastConnectionError();
        }

        return retVal;
      }
      set
      {
        Action setLastConnectionError = delegate ()
        {
          SetLastConnectionErrorMessage(value);
        };

        if (this.InvokeRequired)
        {
          this.Invoke(setLastConnectionError);
        }
        else
        {
          setLastConnectionError();
        }
      }
    }

    private string GetLastConnectionErrorMessage()
    {
      return _textBoxLastError.Text;
    }

    private void SetLastConnectionErrorMessage(string message)
    {
      _textBoxLastError.Text = message;
    }

    private void FormBrokenConnection_Shown(object sender, EventArgs e)
    {
      // The timer starts only on Shown, so no attempt runs before the form is visible.
      _timer.Interval = 1000;
      _timer.Tick += new EventHandler(Timer_Tick);
      _timer.Start();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      // Set while a reconnect thread is running, so at most one attempt runs at a time; the thread
      // clears it after _reconnect returns.
      if (_waitingForReconnect)
      {
        return;
      }

      lock (_formLock)
      {
        if ((_reconnectCondition != null) && (_reconnect != null))
        {
          if (_waitingForMessageBoxClose)
          {
            return;
          }

          // Pokus ak zadana podmienka je splnena, vykonaj pokus o obnovu pripojenia
          if (_reconnectCondition())
          {
            // Set before the thread starts so the next tick already sees it.
            _waitingForReconnect = true; // Kym nebude dokoncene vlakno, nevykonavaj dalsie
            // ktore vykonava opatovny pokus o pripojenie. Spusti pristup k databaze, a
            // tie budu spustene v separatnom vlakne
            MultiThreading.ExecuteMethodInNewThread(delegate ()
            {
              _reconnect();
              
              _waitingForReconnect = false;
            });
          }
          else
          {
            _timer.Stop();
            // Nulling _onUserFormClosing makes the FormClosing raised by Close() below skip the
            // prompt, so a self-close is not treated as a user close.
            _timer.Tick -= new EventHandler(Timer_Tick);
            _timer = null;
            _onUserFormClosing = null;

            Close();
          }
        }
        else
        {
          // Thrown on the UI thread from the tick handler when Init was not given both delegates.
          throw new Exception("Nie sú definované podmienky opätovného pripojenia, alebo funkcia opätovného pripojenia");
        }
      }
    }

    private void FormBrokenConnection_FormClosing(object sender, FormClosingEventArgs e)
    {
      lock (_formLock)
      {
        // Null after a self-close from Timer_Tick, in which case the form closes without asking.
        if (_onUserFormClosing != null)
        {
          _waitingForMessageBoxClose = true;
          try
          {
            if (MDI.ShowMessageBox("Prebieha obnovovanie pripojenia na databázu.\nChcete ukončiť aplikáciu?", "Ukončenie aplikácie", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
              // On Yes, e.Cancel stays false and the form closes after the callback; No or Cancel
              // keeps it open and retries continue.
              _onUserFormClosing("Používateľ zvolil ukončenie obnovovania pripojenia.");
            }
            else
            {
              e.Cancel = true;
            }
          }
          finally
          {
            // Cleared in finally so ticks resume even if the message box or the callback throws.
            _waitingForMessageBoxClose = false;
          }
        }
      }
    }
    
    #region Overrides

    public override void ShowData(int recordId, object info)
    {
    }

    public override bool Initialized { get; set; }

    public object ReturnValue
    {
      get
      {
        return null;
      }
    }

    public override int RecordId
    {
      get { return -1; }
    }

    public override bool RecordDeleted { get; set; }

    public override bool FormDataChanged
    {
      get { return false; }
    }
    
    #endregion

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      MDI.MainGuiThreadSafeExecution(delegate ()
      {
        if (disposing && components != null)
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      });
    }

    #endregion IDisposable Members

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox _groupBox;
    private System.Windows.Forms.Label _labelInfo;
    private System.Windows.Forms.Label _labelCountHeader;
    private System.Windows.Forms.Label _labelCount;
    private System.Windows.Forms.Label _labelLastError;
    private System.Windows.Forms.TextBox _textBoxLastError;
    private nsComponents.MDI.InfiniteProgressBar infiniteProgressBar1;

    private void InitializeComponent()
    {
      this._labelInfo = new System.Windows.Forms.Label();
      this._groupBox = new System.Windows.Forms.GroupBox();
      this._textBoxLastError = new System.Windows.Forms.TextBox();
      this._labelLastError = new System.Windows.Forms.Label();
      this._labelCount = new System.Windows.Forms.Label();
      this._labelCountHeader = new System.Windows.Forms.Label();
      this.infiniteProgressBar1 = new nsComponents.MDI.InfiniteProgressBar();
      this._groupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.infiniteProgressBar1.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // _labelInfo
      // 
      this._labelInfo.AutoSize = true;
      this._labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this._labelInfo.Location = new System.Drawing.Point(12, 18);
      this._labelInfo.Name = "_labelInfo";
      this._labelInfo.Size = new System.Drawing.Size(227, 13);
      this._labelInfo.TabIndex = 0;
      this._labelInfo.Text = "Obnovuje sa pripojenie na databázu ...";
      // 
      // _groupBox
      // 
      this._groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._groupBox.Controls.Add(this._textBoxLastError);
      this._groupBox.Controls.Add(this._labelLastError);
      this._groupBox.Controls.Add(this._labelCount);
      this._groupBox.Controls.Add(this._labelCountHeader);
      this._groupBox.Location = new System.Drawing.Point(15, 59);
      this._groupBox.Name = "_groupBox";
      this._groupBox.Size = new System.Drawing.Size(327, 140);
      this._groupBox.TabIndex = 1;
      this._groupBox.TabStop = false;
      // 
      // _textBoxLastError
      // 
      this._textBoxLastError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxLastError.Location = new System.Drawing.Point(10, 54);
      this._textBoxLastError.Multiline = true;
      this._textBoxLastError.Name = "_textBoxLastError";
      this._textBoxLastError.ReadOnly = true;
      this._textBoxLastError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this._textBoxLastError.Size = new System.Drawing.Size(311, 80);
      this._textBoxLastError.TabIndex = 3;
      // 
      // _labelLastError
      // 
      this._labelLastError.AutoSize = true;
      this._labelLastError.Location = new System.Drawing.Point(7, 38);
      this._labelLastError.Name = "_labelLastError";
      this._labelLastError.Size = new System.Drawing.Size(134, 13);
      this._labelLastError.TabIndex = 2;
      this._labelLastError.Text = "Posledná chyba pripojenia:";
      // 
      // _labelCount
      // 
      this._labelCount.AutoSize = true;
      this._labelCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this._labelCount.Location = new System.Drawing.Point(65, 20);
      this._labelCount.Name = "_labelCount";
      this._labelCount.Size = new System.Drawing.Size(14, 13);
      this._labelCount.TabIndex = 1;
      this._labelCount.Text = "0";
      // 
      // _labelCountHeader
      // 
      this._labelCountHeader.AutoSize = true;
      this._labelCountHeader.Location = new System.Drawing.Point(7, 20);
      this._labelCountHeader.Name = "_labelCountHeader";
      this._labelCountHeader.Size = new System.Drawing.Size(52, 13);
      this._labelCountHeader.TabIndex = 0;
      this._labelCountHeader.Text = "Pokus č.:";
      // 
      // infiniteProgressBar1
      // 
      this.infiniteProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.infiniteProgressBar1.Location = new System.Drawing.Point(15, 35);
      this.infiniteProgressBar1.Name = "infiniteProgressBar1";
      this.infiniteProgressBar1.Properties.MarqueeAnimationSpeed = 30;
      this.infiniteProgressBar1.Size = new System.Drawing.Size(327, 18);
      this.infiniteProgressBar1.TabIndex = 2;
      // 
      // FormBrokenConnection
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(354, 211);
      this.Controls.Add(this.infiniteProgressBar1);
      this.Controls.Add(this._groupBox);
      this.Controls.Add(this._labelInfo);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(362, 245);
      this.Name = "FormBrokenConnection";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Spojenie s databázou bolo prerušené";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBrokenConnection_FormClosing);
      this.Shown += new System.EventHandler(this.FormBrokenConnection_Shown);
      this._groupBox.ResumeLayout(false);
      this._groupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.infiniteProgressBar1.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
