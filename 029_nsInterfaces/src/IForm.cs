using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IForm
   {
       SizeF CurrentScaleFactor { get; }
       Point GetScaledPoint(Point point);
       Size GetScaledSize(Size size);
       void Init(object[] initParameters);
       bool IsClosed { get; }
       bool IsClosing { get; }
       bool RecordDeleted { get; set; }
       int RecordId { get; }
   }
}
