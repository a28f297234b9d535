using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IMultiplePanelElements
   {
       int Count { get; }
       string Elements { get; }
       IEnumerator<IPanelElements> GetEnumerator();
       IPanelElements this[int panelIndex] { get; }
   }
}
