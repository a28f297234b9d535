#region

using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsCommon;
using nsComponents;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsEnums;
using nsInterfaces;
using nsMetaComponents;
using nsMetaObjects;

using DevExpress.XtraRichEdit;

#endregion

namespace nsMetaComponents {
  /// <summary>
  /// Design-time field for formatted rich text in a DevExpress RichEditControl-based editor, stored
  /// as form metadata. It follows the same Design and Exploiter state rules as the other meta fields.
  /// </summary>
  [ToolboxBitmap(typeof (RichEditControl), "Bitmaps256.RichTextControl.bmp")]
  public class MetaMultilineBoxRTF : ControlWithLabel<AdvancedRichEdit>, IMetaComponent, IMetaAnalysable,
                                     IAccessRights, IData {

    protected int _idElement;
    //identifikator elmentu RUNTIME metaobjektu pre MetaDataCreator pre svoj rozsah
    protected float _fLabelCellHeight;
    protected string _dataProperty;
    protected string _elementData;
    protected MetaComponentState _state;
    protected Control _wndParent;
    protected string _dataDefault;
    protected AdvancedRichEdit _richBox;
    private MessageInterceptor _msgInterceptor;

    protected int? _zIndex;

    public MetaMultilineBoxRTF() {
      _idElement = -1;
      //Lebel ma vyssiu vysku kvoli pevnemu nastaveniu navrchol v designeri
      // a musi sa nejak rozvrhnut.
      _fLabelCellHeight = 20.0F;

      // Starts in the strictest runtime state. Here ElementId throws without Tag, and the
      // state-guarded setters ignore assignments.
      _state = MetaComponentState.RuntimeWithActiveNotificationMessage; //netreba nastavovat, nech nemozu nicomu vyvolat NullPointer, nakolko je to Runtime mod
      _idElement = -1;
      _richBox = this.Control;
      // Rebuilds the child layout by hand: label in cell 0,0 and editor in cell 1,0. The editor
      // fills its cell, so its Height of 20 only applies before docking takes effect.
      this.Layout = ControlWithLabelLayout.Nested;
      Controls.Clear();
      Controls.Add(this.Label, 0, 0);
      Controls.Add(_richBox, 1, 0);
      _richBox.ActiveViewType = RichEditViewType.Simple;
      _richBox.Height = 20;
      _richBox.Dock = DockStyle.Fill;
      // Tab moves focus out of the field by default; the AcceptsTab property can change this.
      _richBox.AcceptsTab = false;
      // Default Height from the designer is different from Constructor Height, so we must overwite it
      this.Height = 100;

      /* Toto tu robi to, aby keď vyvolám refresh nad mdichildom (ktorý sa neskôr zobrazí)
       * musí nám spraviť aj refresh všetkých jeho controlov. refresh (vyvolanie callback
       * funkcie EnumChildProc nad handlom oknaL) nie je možné robiť na non-gui threade
       */
      MDIx.MainGuiThreadSafeExecution(new MethodInvoker(() => {
        // Created on the GUI thread, because message interception and window enumeration cannot
        // run on another thread.
        _msgInterceptor = new MessageInterceptor(_richBox);
        _msgInterceptor.MessageReceived += GuiElementMessageInterceptor_MessageReceived;
        // Subscribed together with the interceptor, so both exist only after the GUI-thread call
        // has run.
        HandleDestroyed += this.MetaMultilineBoxRTF_HandleDestroyed;
      }));
    }

    private void MetaMultilineBoxRTF_HandleDestroyed(object sender, EventArgs e)
    {
      // The inner editor is disposed only when this control or its parent form is being disposed.
      // A handle recreated for other reasons keeps the editor.
      if (Disposing || this.Parent<Form>().Disposing)
      {
        Control.Dispose();
      }
    }      

    private void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message) {
      ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
    }


#region IMetaComponent Member

    [MetaProperty(true), Browsable(false)]
    public MetaComponentState State {
      get { return _state; }
      set { _state = value; }
    }

    [MetaProperty(true), Browsable(true)]
    [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
    public virtual string ElementData {
      get { return _elementData; }
      set {
        if (State == MetaComponentState.Design && String.IsNullOrEmpty(Alias)) {
          // In Design with an empty Alias, the column is derived with a TEXT type, because the
          // content is RTF markup.
          this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "TEXT");
        }
        // We do not set a field, because if Alias is not set, it will not be saved (we will override it in InitPropertyValuesToDefault)
        else {
          this._elementData = value;
        }
      }
    }

    [MetaProperty(true), Browsable(false), ReadOnly(true)]
    public string DataProperty {
      get { return _dataProperty; }
      set {
        // Only Design persists the value to metadata; other runtime states ignore it.
        switch (State) {
          case MetaComponentState.Exploiter:
            _dataProperty = value;
            break;
          case MetaComponentState.Design:
            MetaDataCreator.SetMetaProperty(_idElement, "DataProperty", value, true);
            _dataProperty = value;
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Property is not used any more. To DataProperty assign name of property, which has to be specified
    /// for metacomponent to store data
    /// </summary>
    [MetaProperty(true), Browsable(false)]
    public string DisplayData {
      get { return null; }
      set { }
    }

#endregion

#region IData Member

    [MetaProperty(true), Browsable(true)]
    [Editor(typeof (MultilineStringEditor), typeof (UITypeEditor))]
    public string DataDefault {
      get { return _dataDefault; }
      set {
        switch (State) {
          case MetaComponentState.Exploiter:
            _dataDefault = value;
            break;
          case MetaComponentState.Design:
            MetaDataCreator.SetMetaProperty(_idElement, "DataDefault", value, true);
            _dataDefault = value;
            break;
          default:
            break;
        }
      }
    }

    [MetaProperty(true), Browsable(false)]
    public string RefTabDale {
      get { return null; }
      set { }
    }

#endregion

#region IMetaComponent Member

    [MetaProperty(true), Browsable(true), ReadOnly(true)]
    public string ElementType {
      get { return ObjectType.GetFrom(this).Encoded; }
    }


    [MetaProperty(true), Browsable(true), ReadOnly(true)]
    public int ElementId {
      get {
        // Design uses the local id, where -1 means unassigned. Exploiter states use Tag. Plain
        // Exploiter returns -1 when Tag is missing.
        switch (State) {
          case MetaComponentState.Design:
            if (_idElement == -1) {
              throw new Exception("Neplatne id elementu!\n\n");
            }
            return _idElement;
          case MetaComponentState.Exploiter:
            //je to normalne,ze tu moze sposobit exception z cast operatoru
            if (Tag != null) {
              return ((MetaElement) Tag).ElementId;
            } else {
              return -1;
            }
          case MetaComponentState.RuntimeWithActiveNotificationMessage:
            //je to normalne,ze tu moze sposobit exception z cast operatoru
            if (Tag != null) {
              return ((MetaElement) Tag).ElementId;
            } else {
              throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
            }
          default:
            throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
        }
      }
      // Ignored in RuntimeWithActiveNotificationMessage.
      set {
        switch (State) {
          case MetaComponentState.Exploiter:
          case MetaComponentState.Design:
            _idElement = value;
            break;
        }
      }
    }

    [MetaProperty(true), Browsable(false)]
    public bool HasData {
      get { return true; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(false)]
    public Control ParentWnd {
      get { return _wndParent; }
      set {
        switch (State) {
          case MetaComponentState.Exploiter:
          case MetaComponentState.Design:
            //Mame nastaveny parent wnd
            _wndParent = value;
            break;
        }
      }
    }

#endregion

#region IMetaComponent Member

    [MetaProperty(true), Browsable(false), ReadOnly(true)]
    public int MasterKeyFk { get; set; }

#endregion

#region IMetaComponent Member

    [MetaProperty(true), Browsable(true), DefaultValue(null)]
    public int? ZIndex {
      get { return _zIndex; }
      set {
        if (State == MetaComponentState.Design) {
          // At runtime setting the
          // ZIndex to somewhere between 0 and
          // Parent.Controls.Count -1
          // will apply no changes.
          MetaDataCreator.SetMetaProperty(_idElement, "ZIndex", value != null ? ((int) value).ToString() : "", true);
        }
        _zIndex = value;
      }
    }


    /// <summary>
    /// Vráti meta element správy analyzovaného komponentu.
    /// </summary>
    [MetaProperty(true), Browsable(true), ReadOnly(true)]
    public IMetaElement AnalyzedMetaElement
    {
      get {
        // Null while a debugger is attached, so analysis is skipped.
        if (Debugger.IsAttached) {
          return null;
        }
        return Tag as MetaElement;
      }
    }

#endregion

#region IMetaComponent Member

    /// <summary>
    /// Switches to Design so the guarded setters persist values. ParentWnd and ElementId are set
    /// before the metadata calls. The previous state is restored only if nothing throws.
    /// </summary>
    public virtual void InitPropertyValuesToDefault(int idElement, Control wndParent) {
      try {
        MetaComponentState state = this.State;
        this.State = MetaComponentState.Design;
        if (!(wndParent is IMetaCreatorForm)) {
          throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
        }
        this.ParentWnd = wndParent;
        this.ElementId = idElement;
        MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);
        MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent) wndParent).ElementId);
        ((IMetaCreatorForm) ParentWnd).HandleDataTableRequirements(this, true);

        // Binds the stored data to the RtfText property rather than plain Text, so formatting is
        // kept.
        this.DataProperty = "RtfText";
        this.ElementData = this.Name.Replace(" ", "").ToLower(); //nazov stlpca v datove sade
        //Nastavenie Caption
        this.Caption = this.Name;
        MetaDataCreator.SetMetaProperty(idElement, "Caption", this.Caption, false);

        this.State = state;
      } catch (Exception ex) {
        throw new Exception(String.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) +
                            ex.Message);
      }
    }

#endregion

#region IMetaComponent Member

    public void Destroy() {
      try {
        MetaComponentServices.DestroyMetaComponentWithData(this, false);
      } catch (Exception ex) {
        throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + ex.Message);
      }
    }

#endregion

#region Nie je to metaproperty pre generator

    [System.ComponentModel.Browsable(false)]
    public override string Text {
      get { return base.Text; }
      set { base.Text = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public string RtfText {
      get { return _richBox.RtfText; }
      set { _richBox.RtfText = value; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(true)]
    public string Name {
      get { return base.Name; }
      set { base.Name = value; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(true)]
    public int Width {
      get { return base.Width; }
      set { base.Width = value; }
    }

#endregion

#region IMetaComponent Member

    [DefaultValue(100), System.ComponentModel.Browsable(true)]
    public int Height {
      get { return base.Height; }
      set { base.Height = value; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(false)]
    public Size Size {
      get { return base.Size; }
      set { base.Size = value; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(true)]
    public override string Caption {
      get { return base.Caption; }
      set {
        base.Caption = value;

        // Pokial je v rezime navrhu a Alias je prazdny (podložené DB), tak textu a datum sa nastaví captiona
        if ((State == MetaComponentState.Design) && String.IsNullOrEmpty(Alias)) {
          ElementData = value; //nazov stlpca v datove sade
          this.Text = value;
        }
      }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(true)]
    [DefaultValue(false)]
    public bool AcceptsTab {
      get { return _richBox.AcceptsTab; }
      set { _richBox.AcceptsTab = value; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(true)]
    [DefaultValue(1048576)]
    public int RtfMaxLength {
      get { return _richBox.RtfMaxLength; }
      set { _richBox.RtfMaxLength = value; }
    }

#endregion

    [System.ComponentModel.Browsable(true)]
    public override string Alias {
      get { return base.Alias; }
      set {
        if (this.State == MetaComponentState.Design) {
          // The old Alias is inspected before being replaced. Empty to set removes the column. Set
          // to empty assigns Alias first so the ElementData setter re-derives the column.
          if (String.IsNullOrEmpty(base.Alias)) {
            // Caption was not empty, so column will have to be removed, because we will not need it anymore
            if (!String.IsNullOrEmpty(value)) {
              MetaDataCreator.RemoveColumnFromDataTable(ElementData);
            }
          }
          else if (String.IsNullOrEmpty(value)) {
            // We have cleared Caption, so we have to enable access to database
            base.Alias = value;
            this.ElementData = this.ElementData;
          }
        }
        base.Alias = value;
      }
    }

    /// <summary>
    /// Indicates if the metacomponents contains any data.
    /// </summary>
    [System.ComponentModel.Browsable(false), DefaultValue(false)]
    public override bool? DataDefined {
      get {
        return _richBox.DataDefined;
      }
    }


    /// <summary>
    /// Write-only through the interface; it forwards to the base class.
    /// </summary>
    ElementAccessType IMetaComponent.AccessRights {
      set { base.AccessRights = value; }
    }
  }
}
