/*
 * Designer for CustomToolStripContainer. It registers the container's ContentPanel and
 * ToolStripPanel as separately designable child controls, so the designer can edit them directly.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace nsComponents
{
  public class CustomToolStripContainerDesigner : ParentControlDesigner
  {
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      base.Initialize(component);
      if (Control is CustomToolStripContainer)
      {
        EnableDesignMode((Control)((CustomToolStripContainer)Control).ContentPanel, "ContentPanel");
        EnableDesignMode((Control)((CustomToolStripContainer)Control).ToolStripPanel, "ToolStripPanel");
      }
    }
  }
}
