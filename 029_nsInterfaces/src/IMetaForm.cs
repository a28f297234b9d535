using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IMetaForm
   {
       List<Control> AllControls { get; }
       void ApplyAccessRights(object guiElement, ElementAccessType maxAccessType);
       void CloseFormWithSimulation(DialogResult result = DialogResult.Cancel);
       void ExportReport(int reportId);
       bool IsNewRecord { get; }
       string LsonScript { get; set; }
       IParentData ParentData { get; }
       bool SaveData();
       int WindowElementId { get; }
   }
}
