using System.ComponentModel;
using System.Windows.Forms;

namespace nsComponents
{
  /// <summary>
  /// Container used like a ToolStripContainer: the tool strips flow in ToolStripPanel along the top and
  /// ContentPanel fills the rest.
  /// </summary>
  [Designer(typeof(CustomToolStripContainerDesigner))]
  public class CustomToolStripContainer : Panel
  {
    public Panel _contentPanel;
    private FlowLayoutPanel _toolStripPanel;

    public CustomToolStripContainer()
    {
      _contentPanel = new Panel();
      _contentPanel.Dock = DockStyle.Fill;
      _toolStripPanel = new FlowLayoutPanel();
      _toolStripPanel.Dock = DockStyle.Top;
      _toolStripPanel.AutoSize = true;
      _toolStripPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      // ToolStripPanel is added last, so it is docked first and ContentPanel fills what is left.
      Controls.Add(_contentPanel);
      Controls.Add(_toolStripPanel);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Panel ContentPanel
    {
      get { return _contentPanel; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public FlowLayoutPanel ToolStripPanel
    {
      get { return _toolStripPanel; }
    }
  }
}
