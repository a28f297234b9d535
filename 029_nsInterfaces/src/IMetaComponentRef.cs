using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IMetaComponentRef
   {
       BindingSource DataSource { get; set; }
       void RaiseSelectedRowChanged();
       bool RaiseSelectedRowChangedOnShowFormCompleted { get; set; }
       int RefWindowId { get; set; }
       void Reload();
       DataRow SelectedRow { get; }
       event EventHandler SelectedRowChanged;
   }
}
