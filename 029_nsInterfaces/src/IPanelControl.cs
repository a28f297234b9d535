using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IPanelControl
   {
       string Elements { get; set; }
       IMultiplePanelElements MultiplePanelElements { get; }
       void Panel_ControlAdded(object sender, ControlEventArgs e);
       void Panel_ControlRemoved(object sender, ControlEventArgs e);
       Control[] Panels { get; }
   }
}
