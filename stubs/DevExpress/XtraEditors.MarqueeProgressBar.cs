// Stand-in for DevExpress XtraEditors MarqueeProgressBarControl (and its RepositoryItemMarqueeProgressBar):
// a Windows Forms marquee progress bar; written from the callers, not DevExpress code.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemMarqueeProgressBar : RepositoryItem, ISupportInitialize
    {
        public int MarqueeAnimationSpeed { get; set; } = 100;
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors
{
    public class MarqueeProgressBarControl : BaseControl
    {
        readonly ProgressBar _bar = new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Fill };

        public MarqueeProgressBarControl()
        {
            Controls.Add(_bar);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemMarqueeProgressBar Properties { get; } = new RepositoryItemMarqueeProgressBar();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            _bar.MarqueeAnimationSpeed = Properties.MarqueeAnimationSpeed;
        }
    }
}
