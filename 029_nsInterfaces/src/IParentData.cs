using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IParentData
   {
       nsInterfaces.IMetaElement ElementGrid { get; }
       nsInterfaces.IParentForeignKeys ParentForeignKeys { get; set; }
       bool IsNewRefRecordId { get; }
       int RefRecordId { get; }
   }
}
