using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IControlWithLabel
   {
       string Caption { get; set; }
       Control Control { get; }   // medium
       float LabelWidth { get; set; }
       Label Label { get; }   // medium
   }
}
