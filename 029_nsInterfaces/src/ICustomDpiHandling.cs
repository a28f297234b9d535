using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface ICustomDpiHandling
   {
       void ScaleToDpi(SizeF scaleFactor);
   }
}
