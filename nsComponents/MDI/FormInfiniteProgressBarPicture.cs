using System;
using System.Drawing;
using System.Windows.Forms;

namespace nsComponents.MDI
{
   /// <summary>
   /// A running (marquee) progress bar.
   /// </summary>
   public class InfiniteProgressBar : DevExpress.XtraEditors.MarqueeProgressBarControl
   {
   }

   /// <summary>
   /// The modal window MDIx shows over the main window while work runs on a worker thread. It closes only
   /// when the work has finished; a window that only blocks input is shown fully transparent.
   /// </summary>
   public class FormInfiniteProgressBarPicture : Form
   {
      public FormInfiniteProgressBarPicture(Form mdiParent, bool showRealProgressBar)
      {
         FormBorderStyle = FormBorderStyle.None;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.Manual;
         Size = new Size(300, 40);
         if (mdiParent != null) Location = new Point(mdiParent.Left + (mdiParent.Width - Width) / 2, mdiParent.Top + (mdiParent.Height - Height) / 2);
         Controls.Add(new InfiniteProgressBar { Dock = DockStyle.Fill, Visible = showRealProgressBar });
         Controls.Add(_message);
      }

      /// <summary>
      /// The message a job gives (MDIx.ShowProgressBar(string)), shown above the bar as the window's text.
      /// </summary>
      private readonly Label _message = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, Visible = false };

      protected override void OnTextChanged(EventArgs e)
      {
         base.OnTextChanged(e);
         _message.Text = Text;
         _message.Visible = Text.Length > 0;
         Height = _message.Visible ? 80 : 40;
      }

      /// <summary>
      /// True once the window has been shown, so the worker may start.
      /// </summary>
      public bool WasShown { get; private set; }

      private bool _operationFinished;

      /// <summary>
      /// Set when the work has finished; until then the window refuses to close. Under Mono a modal window
      /// shown later (another job's progress window) disables this one, and a disabled window ignores Close:
      /// the dialog is therefore ended through its result.
      /// </summary>
      public bool OperationFinished
      {
         get { return _operationFinished; }
         set
         {
            _operationFinished = value;
            if (value && Modal) DialogResult = DialogResult.OK;
         }
      }

      protected override void OnShown(EventArgs e)
      {
         base.OnShown(e);
         WasShown = true;
      }

      protected override void OnFormClosing(FormClosingEventArgs e)
      {
         e.Cancel = !OperationFinished;
         base.OnFormClosing(e);
      }
   }
}
