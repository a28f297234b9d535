using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IPagedDataSource
   {
       string PagingDataSourceSql { get; set; }
       bool PagingEnabled { get; set; }
       int PagingParentRecordId { get; set; }
   }
}
