/*
 * FormMetaCreator is the form at the root of a runtime form designer. While it is in design state
 * it writes its meta properties through MetaDataCreator, creates or drops the window's data table
 * as its child controls require, and prepares loaded controls for editing on a designer surface.
 * Most of its behavior depends on _state. Init moves the form to RUNTIME,
 * InitPropertyValuesToDefault switches to DESIGN only for its own duration, and ElementId,
 * ElementData, RecordId and MasterKeyFk each branch on the current state.
 * RuntimeDesignerOptionService supplies grid and snapping options to the Windows Forms designer.
 * RuntimeDesignerPropertyGrid wraps a PropertyGrid that follows the selection and component
 * changes of a RuntimeDesignerSurface.
 */
using System ;
using System.ComponentModel.Design ;
using System.Windows.Forms ;
using System.Drawing;
using System.Drawing.Design;

namespace nsMetaCreator
{
  using nsMetaApp                       ;
  using nsMetaObjects                   ;
  using nsCommon                        ;
  using nsCommon.MDI                    ;
  using nsCommon.WinMsg                 ;
  using nsComponents                    ;
  using nsInterfaces                    ;
  using nsEnums                         ;
  using nsMetaComponents                ;

  using System.ComponentModel;
  using System.Reflection;

  using System.Diagnostics;
  
  using DevExpress.XtraEditors;

public class FormMetaCreator : FormMeta, IMetaCreatorForm, IForm, IMetaComponent , IMetaAnalysable, IAccessRights, IData
{

  //--- INTERNAL VARIABLES ----------------------------------------------------
  private MetaComponentState  _state                                  ;
  private Control             _wndParent  = null                      ;
  protected int?              _zIndex     = null;

  private string _elementData = "" ;
  /// <summary>
  /// Element id used in DESIGN state; -1 means unassigned, and the DESIGN branch of ElementId
  /// throws on it. It also keys the ElementData and ZIndex writes.
  /// </summary>
  private int    _idElement   = -1 ;
  private int    _idMasterKey = -1 ;

  /// <summary>
  /// Set only by FormInit when it is called with -1, and exposed through IsWindowNew.
  /// </summary>
  private bool _bNewForm = false;

//-- CONSTRUCTOR ------------------------------------------------------------

  public FormMetaCreator()
  {
    InitializeComponent() ;
    // Assigned after InitializeComponent, so whatever the Name assignment there wrote into
    // ElementData through the new Name setter is replaced by the no-data marker.
    _elementData = "[NO_DATA]" ;
    _state = MetaComponentState.AnalysableDESIGN;
    Width  = nsConstants.MetaConstants.FormMetaCreatorDefaultWidth;
    Height = nsConstants.MetaConstants.FormMetaCreatorDefaultHeight;
  }

//--- FORM METHODS ----------------------------------------------------------

  public override void Init(object[] initParameters) 
  {
    Init(initParameters, null);
  }

  public override void Init(object[] initParameters, IDesignerHost creatorSurface) 
  {
    // Both Init overloads end here, so the form is in RUNTIME before the base initialization runs.
    _state = MetaComponentState.RUNTIME;

    base.Init(initParameters, creatorSurface);
  }

  public void FormInit(int elementId, IDesignerHost surface = null)
  {
    try {
      // The designer host of Windows adds the inherited tool strip container, onto whose content panel the
      // components are dropped; Mono's adds no inherited components.
      if(surface != null && _customToolStripContainer.Site == null)
        surface.Container.Add(_customToolStripContainer);
      ElementId = elementId;
      // -1 marks a window with no stored element: nothing is loaded, the state is left as it is
      // and IsWindowNew becomes true. Any other id loads its MetaElement and passes it to Init,
      // which switches the form to RUNTIME.
      if(elementId != -1) 
      {
        MetaElement metaElement = MetaElement.Create(elementId, true);
        Init(new object[] { metaElement }, surface);
      }
      else
      {
        _bNewForm = true;
      }
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri inicializovani okna\n\n" + ex.Message);
    }
  }

  [Browsable(false)]
  public override int RecordId 
  { 
    get {
      // Both design states report -1, so no record is addressed while editing; only RUNTIME defers
      // to the base record id.
      switch(_state) {
        case MetaComponentState.DESIGN  : return -1              ;
        case MetaComponentState.AnalysableDESIGN : return -1 ;
        case MetaComponentState.RUNTIME : return (int)(base.RecordId) ;
        default : throw new Exception("Chyba pri zistovani ID zaznamu. Okno je v neznamom stave.");
      }
    }
  }
  
//--- PROPERTIES ------------------------------------------------------------
  [Browsable(false)]
  public new int  Width   { get { return base.Width;  } set { base.Width = value; } }
  [Browsable(false)]
  public new int  Height  { get { return base.Height; } set { base.Height = value;} }
  [Browsable(false)]
  public new Size Size    { get { return base.Size;   } set { base.Size = value;} }
  [Browsable(true)]
  public new Size ClientSize {
    get { return base.ClientSize ; }
    set 
    {
      base.ClientSize = value;
    }
  }
  public new string Name
  {
    get { return base.Name; }
    // Renaming also sets the caption and ElementData, so in DESIGN a rename runs through the
    // ElementData setter and can update the stored table name. It writes base.Text directly, so it
    // never triggers the prompt in Text.
    set { base.Name = value; base.Text = value ; ElementData = value ;}
  }

  public new string Text
  {
    get { return base.Text; }
    set 
    {
      // The user is asked only in DESIGN and only when the caption actually changes. The caption
      // is assigned whatever the answer is.
      if((State == MetaComponentState.DESIGN) 
      && (!base.Text.Equals(value)) 
      &&  (MDI.ShowMessageBox("Prajete si zmeniť aj vlasnosť ElementData ?", "ElementData", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
      { ElementData = value; }
      base.Text = value;

      
    }
  }
  public bool IsWindowNew
  {
    get 
    {
      return _bNewForm;
    }
  }
  
  [Browsable(true)]
  [DefaultValue("")]
  [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
  [Description("Skript (alebo množina skriptov) v jazyku LSON, pomocou ktorého možno vykonávať akcie pri definovaných udalostiach")]
  public override string LsonScript { get { return base.LsonScript; } set { base.LsonScript = value; } }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public MetaComponentState State 
  {
    get { return _state; }
    set { _state = value;}
  }

  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  public string ElementData
  {
    get { return _elementData; }
    set
    {
      // Null or empty values are ignored and the previous value stays.
      if(string.IsNullOrEmpty(value))
        return;
      // In DESIGN the given value is not stored as it is. With a data table it is turned into a
      // table name by GetTableNameFromWndName, which is persisted, made the creator's
      // DataTableName and kept. Without a table, [NO_DATA] is stored instead. Example: in DESIGN
      // with no data table, setting "Orders" leaves [NO_DATA].
      if(State == MetaComponentState.DESIGN) {
        if(MetaDataCreator.HasDataTable) {
          string dataTableName = MetaDataCreator.GetTableNameFromWndName(value) ;
         
          MetaDataCreator.SetMetaProperty(_idElement, "ElementData", dataTableName, true) ;
          MetaDataCreator.DataTableName = dataTableName ;
          _elementData = dataTableName ;
        }
        else  {
          _elementData = "[NO_DATA]";
          MetaDataCreator.SetMetaProperty(_idElement, "ElementData", _elementData , true);
        } 
      }
      else
      {
        // Outside DESIGN the value is kept verbatim and the metadata is not touched.
        _elementData = value ;
      }
    }
  }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public string DataProperty { get; set; }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public string DisplayData { get; set; }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public string DataDefault { get; set; }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public string RefTabDale { get; set; }

  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  [ReadOnly(true)]
  public string ElementType {
    // Computed from the object on every read; InitPropertyValuesToDefault persists it for a new
    // window.
    get { return ObjectType.GetFrom(this).Encoded; }
  }

  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  [ReadOnly(true)]
  public int ElementId 
  { 
    get { 
      // In DESIGN the id comes from _idElement, which must already be set. In the other two states
      // it comes from the MetaElement in Tag: AnalysableDESIGN answers -1 when Tag is null, while
      // RUNTIME throws.
      switch(_state) {
        case MetaComponentState.DESIGN  : 
          if(_idElement == -1) { throw new Exception("Neplatne id elementu!\n\n") ; }
          return _idElement;
        case MetaComponentState.AnalysableDESIGN : 
          if(Tag != null) {
            return (Tag as MetaElement).ElementId ;
          }
          return -1 ;
        case MetaComponentState.RUNTIME :
          if(Tag != null) { return (Tag as MetaElement).ElementId ; }
          throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
        default : throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
      }
    }
    // The setter only writes _idElement, so a value set outside DESIGN is not what the getter
    // returns until the state becomes DESIGN.
    set  { _idElement = value;}
  }

  [MetaPropertyAttribute(true)]
  [Browsable(false)]
  public bool HasData { get { return false; } }

  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  [ReadOnly(true)]
  public int MasterKeyFk
  { 
    get { return _idMasterKey; }
    set 
    { 
      // Persisted only in DESIGN. ElementId is read here, so _idElement must already be set or its
      // getter throws. The field itself is updated in every state.
      if(State == MetaComponentState.DESIGN) {
        MetaDataCreator.SetMetaProperty(ElementId, "MasterKeyFk", value.ToString(), true);
      }
      _idMasterKey = value; 
    }
  }

  [Browsable(false)]
  public Control ParentWnd 
  {
    get { return _wndParent;}
    set { _wndParent = value;}
  }

  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  [ReadOnly(true)]
  public IMetaElement AnalyzedMetaElement 
  {
    get
    {
      // Returns null whenever a debugger is attached. Otherwise it returns the MetaElement in Tag,
      // or null if Tag holds something else.
      if (Debugger.IsAttached) { return null; }
      else return Tag as MetaElement;
    }
  }
  [Browsable(true)]
  public virtual string Alias { get; set; }
  [MetaPropertyAttribute(true)]
  [Browsable(true)]
  [DefaultValue(null)]
  public int? ZIndex
  {
    get
    {
      return _zIndex;
    }
    set
    {
      _zIndex = value;
      // Unlike MasterKeyFk, this is persisted in every state and keyed by _idElement directly; a
      // null value is stored as an empty string.
      MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value == null ? "" : value.Value.ToString(), true);
    }
  }

  public void InitPropertyValuesToDefault(int idElement, Control wndParent)
  {
    try {
      // The state is switched to DESIGN so that the ElementData and MasterKeyFk setters write to
      // the metadata, and it is restored at the end. _idElement is assigned first because those
      // writes and the DESIGN branch of ElementId depend on it.
      MetaComponentState prevState = State ;
      State           = MetaComponentState.DESIGN;
      _idElement      = idElement ;
      ParentWnd       = wndParent ;
      MetaDataCreator.SetMetaProperty(idElement, "ElementType", ElementType, true);
      MetaDataCreator.SetMetaProperty(idElement, "Text"       , Text      , false);

      ElementData     = "[NO_DATA]" ;
      // A new master key is obtained from the creator and, since the state is DESIGN, persisted
      // under this element id.
      MasterKeyFk     = MetaDataCreator.AddMetaKey() ;

      State = prevState;
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri inicializovani meta vlastnosti noveho okna.\n\n" + ex.Message);
    }
  }

  public void Destroy()
  {
    try {
      // The id comes from the MetaElement in Tag, not from _idElement, so Tag must hold a
      // MetaElement.
      MetaDataCreator.RemoveMetaElement((Tag as MetaElement).ElementId);
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri vymazavani komponentu (FormMetaCreator).\n\n" + ex.Message);
    }
  }

  public virtual void ParentShowFormCompleted(object sender, EventArgs args) 
  {
  }
    
  //--- DATA ------------------------------------------------------------------
  public void InitDataTable() 
  {
    try  {
      // The name returned by CreateDataTable goes through the ElementData setter, so in DESIGN the
      // stored value is derived again by GetTableNameFromWndName.
      ElementData = MetaDataCreator.CreateDataTable(Text);
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri inicializacii datovej tabulky pre okno.\n\n" + ex.Message);
    }
  }

  public void RemoveDataTable() 
  {
    try  {
      MetaDataCreator.RemoveDataTable();
      // Assigned after the removal so that the setter runs against the creator's state after the
      // table is gone.
      ElementData = "[NO_DATA]";
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri vymazavani datovej tabulky pre okno.\n\n" + ex.Message);
    }
  }

  public void HandleDataTableRequirements(Control control, bool bDataTableNeededForControl) 
  {
    try {
      // A control that needs a table gets one only if none exists yet. When the control does not
      // need it, for example because it is being deleted, the table is removed only if no other
      // meta component still needs it and one exists.
      if(bDataTableNeededForControl) {  
        if(!MetaDataCreator.HasDataTable) {
          InitDataTable();
        }
      }
      else { // Okno nepotrebuje tabulku
        if( (!IsDataTableNeeded(control))
          && (MetaDataCreator.HasDataTable))
          RemoveDataTable();
      }
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri spracovani zmene poziadaviek na datovu tabulku pre okno (treba/netreba)\n\n" + ex.Message);
    }
  }

  private bool IsDataTableNeeded(Control controlDeleting)
  {
    // The control passed in is skipped so it cannot keep the table alive. A grid counts when its
    // DisplayData is empty; any other meta component counts when its ElementData is non-empty.
    // Example: with two other meta components, one with empty ElementData and one with "Orders",
    // the result is true.
    foreach( Control ctrl in AllControls) {
      if(ctrl != controlDeleting
      && ctrl is IMetaComponent) {
        if(ctrl is MetaAdvancedGrid) {
          if((ctrl as MetaAdvancedGridWithLabel).DisplayData == "")
            return true ;
        }
        else 
        if(!string.IsNullOrEmpty((ctrl as IMetaComponent).ElementData))
          return true ;
      }
    }
    return false;
  }

//--- PRIVATE METHODS -------------------------------------------------------

  private void InitializeComponent()
  {
    SuspendLayout();
    
    (this as ISupportInitialize).BeginInit();
    ((_customToolStripContainer as Control)).SuspendLayout();

    AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    ClientSize = new System.Drawing.Size(356, 239);
    Name = "FormMetaCreator";

    (this as ISupportInitialize).EndInit();
    (_customToolStripContainer as Control).ResumeLayout();
    ResumeLayout(false); 
  }
  
  public void TransformControlsToDesignerSurfaceComponents(RuntimeDesignerSurface surface)
  {
    try {
      // Each meta component is first put into AnalysableDESIGN, so that ElementId is read from its
      // Tag, and it is given this form as its parent window.
      foreach( Control control in AllControls) {
        if(control is IMetaComponent) 
        {
          (control as IMetaComponent).State = MetaComponentState.AnalysableDESIGN;
          (control as IMetaComponent).ParentWnd = this;
        }
        // Each panel of a panel control gets added and removed handlers, so changes inside a panel
        // are routed to the owning panel control.
        if(control is IPanelControl) {
          foreach( Control childControl in (control as IPanelControl).Panels ) {
            childControl.ControlAdded   += new ControlEventHandler(ChildControl_ControlAdded);
            childControl.ControlRemoved += new ControlEventHandler(ChildControl_ControlRemoved);
          }
        }
        // The component is then switched to DESIGN and given the id from its MetaElement. The
        // direct cast means a meta component whose Tag is not a MetaElement makes the whole loop
        // fail.
        if(control is IMetaComponent) 
        {
          (control as IMetaComponent).State = MetaComponentState.DESIGN;
          (control as IMetaComponent).ElementId = ((MetaElement)control.Tag).ElementId;
        }
      }
    }
		
    catch(Exception ex) {
      throw new Exception("Chyba pri transformacii Controls na Components pre povolenie editovania\n\n" + ex.Message);
    }
  }

  private void CloneObject(object source, object destination)
  {
    try {
      // Both objects must have the same runtime type. Only public properties that are both
      // readable and writable are copied; Tag, properties marked as meta properties and properties
      // whose SaveProperty is false are skipped.
      Type sourceType = source.GetType();
      PropertyInfo[] properties = sourceType.GetProperties();
      if(sourceType != destination.GetType()) {
        throw new Exception("Zdrojovy a cielovy objekt nie su rovnakeho typu!");
      }
      foreach( PropertyInfo p in properties) {
        if(p.CanRead && p.CanWrite) {
          if(p.Name == "Tag")
            continue;
          MetaPropertyAttribute metaPropertyAttribute = DynamicObject.GetPropertyCustomAttribute<MetaPropertyAttribute>(source, p.Name) ;
          SavePropertyAttribute savePropertyAttribute = DynamicObject.GetPropertyCustomAttribute<SavePropertyAttribute>(source, p.Name) ;
          if(metaPropertyAttribute == null || !metaPropertyAttribute.IsMetaProperty) {
            if((savePropertyAttribute == null || savePropertyAttribute.SaveProperty)) {
              // A Control's Name is not copied but suffixed, for example "Grid1" becomes
              // "Grid1_CREATOR". Non-browsable properties, Parent, Site and DataSource are left as
              // they are on the destination.
              if((source is Control) && p.Name == "Name") {
                (destination as Control).Name = (source as Control).Name + "_CREATOR";
              }
              else if(IsBrowsable(p) 
                && (p.Name != "Parent")  // aby nespadol cas pri loadovani okna
                && (p.Name != "Site")      // aby nespadol cas pri loadovani okna
                && (p.Name != "DataSource")) { // kazda GridView vytvara novy DataSource
                  p.SetValue(destination, p.GetValue(source,null), null );
              }
            }
          } 
        }
      }
    }
    catch(Exception ex) {
      
      throw new Exception("Chyba pri kopirovani vlastnosti z jedneho Control do druheho\n\n" + ex.Message);
    }
  }

  private void SetGuiElementMessageInterceptorToMetaComponent(Control control)
  {
    // Tag must hold a MetaElement. The interceptor is created and subscribed through the GUI
    // thread helper, and every message it reports is passed on to the base form's
    // GuiElement_MessageReceived.
    MetaElement element = control.Tag as MetaElement;
    MDI.MainGuiThreadSafeExecution(delegate
    {
      element.GuiElementMessageInterceptor               = new MessageInterceptor(control)                         ;
      element.GuiElementMessageInterceptor.MessageReceived += GuiElementMessageInterceptor_MessageReceived ;
    });
  }

  public void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref System.Windows.Forms.Message message)
  {
    base.GuiElement_MessageReceived(sender, spiedControl, ref message);
  }

  public bool IsBrowsable(PropertyInfo p)
  {
    try {
      BrowsableAttribute[] browsableAttributes = (BrowsableAttribute[])p.GetCustomAttributes(typeof(BrowsableAttribute), true);
      // Only a single BrowsableAttribute set to false makes a property non-browsable; no
      // attribute, or one set to true, yields true. Example: [Browsable(false)] gives false, and
      // an unmarked property gives true.
      return !(browsableAttributes.GetLength(0) == 1 && !(browsableAttributes[0].Browsable));
    }
    catch(Exception ex) {
      throw new Exception("Chyba pri zistovani, ci ma vlastnost nastaveny atribut Browsable na false.\n\n" + ex.Message);
    }
  }

  public bool HaveAllRefElementWndSet()
  {
    // A reference component whose RefWindowId is -1 fails the check if it is visible, or if its
    // MetaElement's prior access right is ENABLED or VISIBLE. Hidden components with no Tag are
    // ignored. The result is true only when no component fails.
    foreach(Control control in this.AllControls) {
      if(control is IMetaComponentRef) {
        if((control as IMetaComponentRef).RefWindowId == -1) {
          if((control.Visible) || (null != control.Tag && (((control.Tag as MetaElement).PriorAccessRight.AccessType == nsEnums.ElementAccessType.ENABLED) || ((control.Tag as MetaElement).PriorAccessRight.AccessType == nsEnums.ElementAccessType.VISIBLE) ) ) ) 
            return false;
        }
      }
    }
    return true;
  }

  //// panel control events
  public void ChildControl_ControlAdded(object sender, ControlEventArgs e)
  {
    // Routes the event to the sender if it is a panel control, otherwise to the sender's parent if
    // that is one. In any other case the event is dropped.
    if(sender is IPanelControl) {
      (sender as IPanelControl).Panel_ControlAdded(sender, e);
    }
    else if((sender as Control).Parent is IPanelControl) {
      ((sender as Control).Parent as IPanelControl).Panel_ControlAdded(sender, e);
    }
  }

  public void ChildControl_ControlRemoved(object sender, ControlEventArgs e)
  {
    // Same routing as ChildControl_ControlAdded, for removals.
    if(sender is IPanelControl) {
      (sender as IPanelControl).Panel_ControlRemoved(sender, e);
    }
    else if((sender as Control).Parent is IPanelControl) {
      ((sender as Control).Parent as IPanelControl).Panel_ControlRemoved(sender, e);
    }
  }
  #region IMetaComponent explicit interface
  /// <summary>
  /// Write-only explicit implementation that forwards to the base form's AccessRights.
  /// </summary>
  nsEnums.ElementAccessType IMetaComponent.AccessRights  { set { base.AccessRights = value; } }
  #endregion

  #region IData explicit interface
  /// <summary>
  /// Read-only explicit implementation that forwards to the base form's HasDataValue.
  /// </summary>
  bool IData.HasDataValue { get { return base.HasDataValue; } }
  #endregion
} // FormMetaCreator

public class MetaCreatorDLL
{
  public static void LoadDLL()
  {
    
  }
}


class RuntimeDesignerOptionService : DesignerOptionService
{
  public RuntimeDesignerOptionService() 
  {
  }

  /// <summary>
  /// We override this method to add in our custom designer options.
  /// </summary>
  protected override void PopulateOptionCollection(DesignerOptionCollection options) 
  {
    // Options are added only at the root collection, as a WindowsFormsDesigner collection with a
    // General page. Snap lines are off and snap-to-grid is on with a visible 4 by 4 grid, so moved
    // controls align to multiples of 4 pixels.
    if (options.Parent == null) 
    {
      System.Windows.Forms.Design.DesignerOptions options2 = new System.Windows.Forms.Design.DesignerOptions();
      options2.UseSmartTags           = true;
      options2.UseSnapLines           = false;
      options2.SnapToGrid             = true;
      options2.ShowGrid               = true;
      options2.ObjectBoundSmartTagAutoShow = true;
      options2.GridSize               = new Size(4, 4);
      DesignerOptionCollection options3 = CreateOptionCollection(options, "WindowsFormsDesigner", null);
      CreateOptionCollection(options3, "General", options2);
    }
  }
}

public class RuntimeDesignerPropertyGrid : System.Windows.Forms.UserControl
{
  /// <summary>
  /// While this is null, registering and unregistering events do nothing.
  /// </summary>
  private RuntimeDesignerSurface  _designerSurface = null ;
  private System.EventHandler _selectionChangedEventHandler ;
  private ComponentChangedEventHandler _componentChangeEventHandler ;
  private System.EventHandler _updateComponents ;

  ///<summary>Required designer variable.</summary>
  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.PropertyGrid propertyGrid1;

  public RuntimeDesignerPropertyGrid()
  {
    InitializeComponent();
    // The handlers are created once and kept, so the same delegate instances are attached and
    // detached when the surface changes.
    _selectionChangedEventHandler =                                 new System.EventHandler(RuntimeDesignerPropertyGrid_SelectionChanged)                 ;
    _componentChangeEventHandler  = new System.ComponentModel.Design.ComponentChangedEventHandler(RuntimeDesignerPropertyGrid_ComponentChanged)                  ;
    _updateComponents             =                                 new System.EventHandler(_designerSurface_UpdateComponents)                          ;
  }

  public RuntimeDesignerSurface DesignerSurface
  {
    get { return _designerSurface; }
    set 
    {
      // Handlers are detached from the old surface before the field changes and attached to the
      // new one, so only one surface drives the grid at a time. Assigning null only detaches.
      UnregisterEvents();
      _designerSurface = value;
      RegisterEvents();
    }
  }

  public System.Windows.Forms.PropertyGrid PropertyGrid
  {
    get { return propertyGrid1;}
  }

  private void RegisterEvents()
  {
    if (_designerSurface == null)  { return; }

    MDI.MainGuiThreadSafeExecution(delegate
    {
      _designerSurface.UpdateComponents +=_updateComponents;
      System.ComponentModel.Design.ISelectionService         s             =  (System.ComponentModel.Design.ISelectionService            )_designerSurface.Surface.GetService(typeof(System.ComponentModel.Design.ISelectionService));
      System.ComponentModel.Design.IComponentChangeService   ccs           =  (System.ComponentModel.Design.IComponentChangeService      )_designerSurface.Surface.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));

      // Either service may be missing from the surface; a missing one is skipped rather than
      // subscribed.
      if(s   != null)  {  s.SelectionChanged  += _selectionChangedEventHandler;  }
      if(ccs != null)  {  ccs.ComponentChanged+= _componentChangeEventHandler;  }
    } );

  
  }

  private void UnregisterEvents()
  {
    if (_designerSurface == null)  { return; }
    MDI.MainGuiThreadSafeExecution(delegate
    {
      _designerSurface.UpdateComponents -=_updateComponents;
      System.ComponentModel.Design.ISelectionService         s             =  (System.ComponentModel.Design.ISelectionService            )_designerSurface.Surface.GetService(typeof(System.ComponentModel.Design.ISelectionService));
      System.ComponentModel.Design.IComponentChangeService   ccs           =  (System.ComponentModel.Design.IComponentChangeService      )_designerSurface.Surface.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
      if(s   != null)  {  s.SelectionChanged   -=_selectionChangedEventHandler;  }
      if(ccs != null)  {  ccs.ComponentChanged -=_componentChangeEventHandler;  }
    } );
  }

  private void _designerSurface_UpdateComponents(object sender, System.EventArgs e)
  {
    propertyGrid1.Refresh();
  }

  private void RuntimeDesignerPropertyGrid_SelectionChanged(object sender, System.EventArgs e)
  {
    // Shows the primary selection, so when several components are selected only one of them
    // appears in the grid.
    propertyGrid1.SelectedObject = ((System.ComponentModel.Design.ISelectionService)(_designerSurface.Surface.GetService(typeof(System.ComponentModel.Design.ISelectionService)))).PrimarySelection;
  }

  private void RuntimeDesignerPropertyGrid_ComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
  {
    // The refresh is run through the GUI thread helper, as are subscription changes and disposal.
    MDI.MainGuiThreadSafeExecution(delegate
    {
      propertyGrid1.Refresh();
    } );
  }

  ///<summary>Clean up any resources being used.</summary>
  protected override void Dispose( bool disposing )
  {
    // Disposal runs through the GUI thread helper, disposing the components container before the
    // base control.
    MDI.MainGuiThreadSafeExecution(delegate
    {
      if( disposing ) { if(components != null) {  components.Dispose();  } }
      base.Dispose( disposing );
    });
  }

  #region Component Designer generated code

  /// <summary>
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
    this.SuspendLayout();
    // 
    // propertyGrid1
    // 
    this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
    this.propertyGrid1.Name = "propertyGrid1";
    this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
    this.propertyGrid1.Size = new System.Drawing.Size(235, 594);
    this.propertyGrid1.TabIndex = 0;
    // 
    // RuntimeDesignerPropertyGrid
    // 
    this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.Controls.Add(this.propertyGrid1);
    this.Name = "RuntimeDesignerPropertyGrid";
    this.Size = new System.Drawing.Size(235, 594);
    this.ResumeLayout(false);

  }
  #endregion


}
} // namespace nsMetaCreator
