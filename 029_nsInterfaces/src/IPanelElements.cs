using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IPanelElements
   {
       int Count { get; }
       bool DataShown { get; set; }
   }
}
