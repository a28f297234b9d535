using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;
using DevExpress.XtraGrid.Columns;

namespace nsInterfaces
{
   public interface IColumnCollection
   {
       void BeginUpdate();
       GridColumnCollection Columns { get; }
       void EndUpdate();
   }
}
