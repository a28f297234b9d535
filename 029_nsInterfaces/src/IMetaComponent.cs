using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IMetaComponent
   {
       ElementAccessType AccessRights { set; }
       string Alias { get; set; }
       string DataDefault { get; set; }
       string DataProperty { get; set; }
       void Destroy();
       string DisplayData { get; set; }
       string ElementData { get; set; }
       int ElementId { get; set; }
       string ElementType { get; }
       bool HasData { get; }   // medium
       void InitPropertyValuesToDefault(int idElement, Control wndParent);
       int MasterKeyFk { get; }   // medium
       void ParentShowFormCompleted(object sender, EventArgs args);   // medium
       Control ParentWnd { get; set; }
       string RefTabDale { get; set; }
       MetaComponentState State { get; set; }
       int? ZIndex { get; set; }
   }
}
