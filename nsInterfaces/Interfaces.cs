/*
 * Declares the contracts through which forms, meta components, grids and panels are handled
 * without their concrete classes. Forms expose scaling, record state, access rights and saving;
 * meta components expose their element id, data bindings and state; reference components expose
 * their selected row and reload. The interfaces carry no code, and several have no members and
 * serve only as markers tested by type. Enum-typed members take values from nsEnums, where many
 * names are aliases of one underlying value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;
using DevExpress.XtraGrid.Columns;
using nsCommon.WinMsg;

namespace nsInterfaces
{
   /// <summary>
   /// Has no members, so it only marks a type; IAlwaysTabStop and INoTabStop below are markers in
   /// the same way.
   /// </summary>
   public interface IAccessRights
   {
   }

   public interface IAlwaysTabStop
   {
   }

   public interface IClosedRecord
   {
       bool EditableWhenRecordClosed { get; }
   }

   public interface IColumnCollection
   {
       void BeginUpdate();
       GridColumnCollection Columns { get; }
       void EndUpdate();
   }

   public interface IControlWithLabel
   {
       string Caption { get; set; }
       Control Control { get; }   // medium
       float LabelWidth { get; set; }
       Label Label { get; }   // medium
   }

   /// <summary>
   /// Adds no members: the constraint only records which Control type an implementation wraps.
   /// </summary>
   public interface IControlWithLabel<TControl> : IControlWithLabel where TControl : Control { }
   // optional: new TControl Control { get; }   (ControlWithLabel<TControl> has "TControl Control { get; private set; }")

   public interface ICustomComponent
   {
       bool? DataDefined { get; }
       string DataErrorMessage { get; set; }
       bool DataInitialized { get; set; }
       bool DataRequired { get; set; }
   }

   public interface ICustomDpiHandling
   {
       void ScaleToDpi(SizeF scaleFactor);
   }

   public interface IData
   {
       bool HasDataValue { get; }
   }

   public interface IExportObject
   {
       string ButtonText { get; set; }
       ExportObjectType Type { get; }
   }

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

   public interface IImplicitModalForm
   {
       bool IsModal { get; set; }
   }

   public interface ILson
   {
       string LsonDataFilter { get; set; }
   }

   public interface IMainForm
   {
       void CloseProgressBar();
       void ShowProgressBar();
   }

   public interface IMetaAnalysable
   {
       IMetaElement AnalyzedMetaElement { get; }   // medium
   }

   public interface IMetaComponent
   {
       /// <summary>
       /// Set-only: the access right can be assigned to a component but not read back through this
       /// interface.
       /// </summary>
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
       /// <summary>
       /// MetaComponentState has many names but only three distinct values, so comparing against
       /// any alias tests one of Exploiter, Design or Runtime.
       /// </summary>
       MetaComponentState State { get; set; }
       int? ZIndex { get; set; }
   }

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

   public interface IMetaCreatorForm
   {
       string ElementData { get; set; }
       int ElementId { get; set; }
       /// <summary>
       /// Message is passed by ref, so changes the handler makes to it are visible to the caller.
       /// </summary>
       void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref System.Windows.Forms.Message message);
       void HandleDataTableRequirements(Control control, bool initialization);
       int MasterKeyFk { get; set; }
   }

   public interface IMetaElement
   {
       int ElementId { get; }
   }

   public interface IMetaForm
   {
       List<Control> AllControls { get; }
       /// <summary>
       /// maxAccessType is an ElementAccessType, whose distinct values are None 0, Hidden 1,
       /// Forbidden 2, ViewOnly 3, DeleteOnly 4, ChangeOwnRecord 5, ChangeOnly 7 and IsExternal 9.
       /// </summary>
       void ApplyAccessRights(object guiElement, ElementAccessType maxAccessType);
       /// <summary>
       /// The default argument is applied at the call site, so callers omitting it pass Cancel.
       /// </summary>
       void CloseFormWithSimulation(DialogResult result = DialogResult.Cancel);
       void ExportReport(int reportId);
       void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref System.Windows.Forms.Message message);
       bool IsNewRecord { get; }
       string LsonScript { get; set; }
       IParentData ParentData { get; }
       bool SaveData();
       int WindowElementId { get; }
   }

   public interface IModalForm
   {
       object ReturnValue { get; }
   }

   public interface IMultipleComponent
   {
       object InnerTag { set; }
   }

   public interface IMultiplePanelElements
   {
       int Count { get; }
       string Elements { get; }
       /// <summary>
       /// The interface does not extend IEnumerable, yet foreach still works on it because C# binds
       /// to a public GetEnumerator method by pattern.
       /// </summary>
       IEnumerator<IPanelElements> GetEnumerator();
       IPanelElements this[int panelIndex] { get; }
   }

   public interface INewRecordInsertable
   {
       object LastNewRecordKeyValue { get; set; }
       bool OpenNewRecord { get; set; }
       void Reload(object recordKeyValueToSelect);
   }

   public interface INoTabStop
   {
   }

   public interface IPagedDataSource
   {
       string PagingDataSourceSql { get; set; }
       bool PagingEnabled { get; set; }
       int PagingParentRecordId { get; set; }
   }

   public interface IPanelControl
   {
       string Elements { get; set; }
       IMultiplePanelElements MultiplePanelElements { get; }
       /// <summary>
       /// These match the ControlEventHandler signature, so they can be attached directly to a
       /// panel's ControlAdded and ControlRemoved events.
       /// </summary>
       void Panel_ControlAdded(object sender, ControlEventArgs e);
       void Panel_ControlRemoved(object sender, ControlEventArgs e);
       Control[] Panels { get; }
   }

   public interface IPanelElements
   {
       int Count { get; }
       bool DataShown { get; set; }
   }

   public interface IParentData
   {
       nsInterfaces.IMetaElement ElementGrid { get; }
       nsInterfaces.IParentForeignKeys ParentForeignKeys { get; set; }
       bool IsNewRefRecordId { get; }
       int RefRecordId { get; }
   }

   public interface IParentForeignKey
   {
       /// <summary>
       /// This overload does not override object.Equals, so hash-based collections and
       /// Equals(object) calls do not use it unless an implementation also overrides those.
       /// </summary>
       bool Equals(IParentForeignKey parentForeignKey);
   }

   public interface IParentForeignKeys
   {
       bool Equals(IParentForeignKeys parentForeignKeys);
       IMetaElement PLParentElement { get; set; }
   }

   public interface IPopupControl
   {
       bool AutoPopupOnNewRecord { get; set; }
       bool ReadOnly { get; set; }
       void ShowPopup();
   }

   public interface IReplaceMetaVariables
   {
       /// <summary>
       /// The event's delegate returns a string; with several handlers, invoking it returns only
       /// the last handler's result.
       /// </summary>
       event Func<string, string> ReplaceMetaVariables;
   }

   public interface ITagable
   {
       /// <summary>
       /// Matches Control.Tag, so a Control subclass that declares this interface satisfies it with
       /// the inherited property.
       /// </summary>
       object Tag { get; set; }
   }
}
