using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace nsComponents
{
    /// <summary>
    /// Modal window shown while a FileBox file is open in its program. FileBox closes it with
    /// SafeClosure set once the program has released the file; the user may also close it by hand.
    /// </summary>
    public class FileBoxFormFileOpened : Form
    {
        public FileBoxFormFileOpened(string fileName)
        {
            PictureBox pictureBox = new PictureBox();
            pictureBox.Image = Properties.Resources.FileBoxFormFileOpenedIcon;
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.Dock = DockStyle.Left;
            pictureBox.Width = 48;
            Label label = new Label();
            label.Text = "Súbor " + Path.GetFileName(fileName) + " je otvorený na editáciu.\nOkno sa zatvorí po ukončení editácie.";
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Dock = DockStyle.Fill;
            Controls.Add(label);
            Controls.Add(pictureBox);
            Text = "Editácia súboru";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 80);
        }

        public bool SafeClosure { get; set; }

        public bool IsClosed { get; private set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            IsClosed = true;
            base.OnFormClosed(e);
        }
    }
}
