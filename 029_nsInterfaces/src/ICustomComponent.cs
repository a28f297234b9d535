using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface ICustomComponent
   {
       bool? DataDefined { get; }
       string DataErrorMessage { get; set; }
       bool DataInitialized { get; set; }
       bool DataRequired { get; set; }
   }
}
