using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;
using nsCommon.WinMsg;

namespace nsInterfaces
{
   public interface IMetaCreatorForm
   {
       string ElementData { get; set; }
       int ElementId { get; set; }
       void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref System.Windows.Forms.Message message);
       void HandleDataTableRequirements(Control control, bool initialization);
       int MasterKeyFk { get; set; }
   }
}
