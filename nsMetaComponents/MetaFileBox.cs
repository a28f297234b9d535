/*
 * MetaFileBox wraps a FileBox in a labelled control and exposes it as a meta component whose
 * settings are stored as form metadata. State decides what the setters do. In Design,
 * DataProperty, DataDefault and ZIndex write through MetaDataCreator.SetMetaProperty, keyed by
 * _idElement. In Exploiter they only set fields. In the runtime state the constructor sets, the
 * DataProperty, DataDefault, ElementId and ParentWnd setters drop the value.
 * InitPropertyValuesToDefault switches to Design for the duration of its registration sequence,
 * and most file-related properties forward straight to _fileBox.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsCommon;
using nsComponents;
using nsEnums;
using nsInterfaces;
using nsMetaComponents;
using nsMetaObjects;
using System.Diagnostics;

#endregion

namespace nsMetaComponents {
  /// <summary>
  /// Shows in the designer toolbox with the SaveFileDialog icon.
  /// </summary>
  [ToolboxBitmap(typeof (SaveFileDialog))]
  public class MetaFileBox : ControlWithLabel<FileBox>, IMetaComponent, IMetaAnalysable, IAccessRights, IData,
                             IReplaceMetaVariables {
#region Member INDatabazeKomponenta

    /// <summary>
    /// Name of the property that carries the stored data; InitPropertyValuesToDefault sets it to
    /// "FileId".
    /// </summary>
    protected string _dataProperty;
    /// <summary>
    /// Column name in the data set; in Design with an empty Alias it is whatever
    /// GetElementDataForDataComponent returns for the assigned value.
    /// </summary>
    protected string _elementData;
    /// <summary>
    /// Starts as RuntimeWithActiveNotificationMessage and decides whether setters persist, store or
    /// drop values.
    /// </summary>
    protected MetaComponentState _state;
    /// <summary>
    /// Only assigned while State is Exploiter or Design.
    /// </summary>
    protected Control _wndParent;

#endregion

#region IData Member

    /// <summary>
    /// Backing field for DataDefault; persisted only when set in Design.
    /// </summary>
    protected string _dataDefault;

#endregion

    /// <summary>
    /// -1 means no element id was assigned; the Design branch of ElementId throws on it.
    /// </summary>
    protected int _idElement = -1;
    /// <summary>
    /// Same instance as Control, cached in the constructor so the event accessors can check it for
    /// null.
    /// </summary>
    protected FileBox _fileBox;

    /// <summary>
    /// Null means no explicit stacking order; persisted as an empty string.
    /// </summary>
    protected int? _zIndex;

    /// <summary>
    /// Subtracted once from LabelWidth in the constructor.
    /// </summary>
    private const int _labelWidthCorrection = 3; //under 'Editable' for normal appearance

    /// <summary>
    /// Also used as the DefaultValue of FileClosedReopenWaitInterval, so the designer treats 1000
    /// ms as the default there.
    /// </summary>
    private const int _fileClosedReopenWaitInterval = 1000; // in milliseconds

    /// <summary>
    /// Shared by both event accessors; the interface accessor re-enters it through the public one,
    /// which works because C# lock is reentrant on the same thread.
    /// </summary>
    private object _eventLock = new object();
    /// <summary>
    /// Hides an inherited member of the same name; handlers are attached directly to the FileBox,
    /// so subscribing before _fileBox is set throws.
    /// </summary>
    public new event Func<string, string> FileClosedSqlHandlerReplaceVariables {
      add {
        lock (_eventLock) {
          if (_fileBox == null) {
            throw new NullReferenceException("Nie je možné zavesiť sa na udalosť FileBoxu, keď FileBox ešte nie je inicializovaný");
          }
          _fileBox.FileClosedSqlHandlerReplaceVariables += value;
        }
      }
      remove {
        lock (_eventLock) {
          if (_fileBox == null) {
            throw new NullReferenceException("Nie je možné odhlásiť sa z udalosti FileBoxu, keď FileBox ešte nie je inicializovaný");
          }
          _fileBox.FileClosedSqlHandlerReplaceVariables -= value;
        }
      }
    }
    /// <summary>
    /// Routes the interface event onto FileClosedSqlHandlerReplaceVariables, so both names reach
    /// the same FileBox event.
    /// </summary>
    event Func<string, string> IReplaceMetaVariables.ReplaceMetaVariables {
      add {
        lock (_eventLock) {
          FileClosedSqlHandlerReplaceVariables += value;
        }
      }
      remove {
        lock (_eventLock) {
          FileClosedSqlHandlerReplaceVariables -= value;
        }
      }
    }

    public MetaFileBox() {
      _state = MetaComponentState.RuntimeWithActiveNotificationMessage; //netreba nastavovat, nech nemozu nicomu vyvolat NullPointer, nakolko je to Runtime mod
      _idElement = -1;
      // Must run before the property assignments below, since they go through _fileBox.
      _fileBox = this.Control;
      // E.g. a LabelWidth of 100 becomes 97.
      this.LabelWidth -= _labelWidthCorrection;
      // Set defaults
      FileClosedReopenWaitInterval = _fileClosedReopenWaitInterval;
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
        // Only in Design with no Alias is the value mapped to an INTEGER column through
        // GetElementDataForDataComponent; otherwise it is stored verbatim.
        if (State == MetaComponentState.Design && String.IsNullOrEmpty(Alias)) {
          this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, "INTEGER");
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
        // Exploiter stores locally, Design also persists, and any other state ignores the value.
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
      // Always null and ignores writes; kept only for the interface.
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
        // Same state rules as DataProperty: persist in Design, store in Exploiter, ignore
        // otherwise.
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
      // Always null and ignores writes.
      get { return null; }
      set { }
    }

#endregion

#region IMetaComponent Member

    [MetaProperty(true), Browsable(true), ReadOnly(true)]
    public string ElementType {
      // Recomputed on each read; InitPropertyValuesToDefault persists it as the ElementType meta
      // property.
      get { return ObjectType.GetFrom(this).Encoded; }
    }


    [MetaProperty(true), Browsable(true), ReadOnly(true)]
    public int ElementId {
      // Design reads the locally assigned id, where -1 means it was never assigned. Exploiter states
      // read it from the MetaElement in Tag. Plain Exploiter tolerates a missing Tag by returning
      // -1.
      get {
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
      // In the runtime state the value is dropped, leaving Tag as the only source for the getter.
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
      // Always true, marking the component as data-bearing.
      get { return true; }
    }

#endregion

#region IMetaComponent Member

    [System.ComponentModel.Browsable(false)]
    public Control ParentWnd {
      get { return _wndParent; }
      // Runtime state ignores the assignment, so ParentWnd keeps its previous value there.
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

    /// <summary>
    /// Plain auto-property with no state checks.
    /// </summary>
    [MetaProperty(true), Browsable(false), ReadOnly(true)]
    public int MasterKeyFk { get; set; }

#endregion

#region IMetaComponent Member

    [MetaProperty(true), Browsable(true), DefaultValue(null)]
    public int? ZIndex {
      get { return _zIndex; }
      // Only Design persists; e.g. 3 is stored as "3" and null as "". The local field is updated
      // in every state.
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
    public IMetaElement AnalyzedMetaElement {
      // Returns null while a debugger is attached; otherwise the 'as' cast yields null for a
      // non-MetaElement Tag instead of throwing as ElementId does.
      get {
        if (Debugger.IsAttached) {
          return null;
        }
        return Tag as MetaElement;
      }
    }

#endregion

#region IMetaComponent Member

    /// <summary>
    /// Order matters: ElementId must be set before the DataProperty setter persists with
    /// _idElement, and ParentWnd before HandleDataTableRequirements casts it. For a Name of "File
    /// Box", the ElementData input is "filebox"; the Caption setter may then assign ElementData
    /// again from the raw Name.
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
        this.DataProperty = "FileId";
        this.ElementData = this.Name.Replace(" ", "").ToLower();
        //Nastavenie Caption
        this.Caption = this.Name;
        MetaDataCreator.SetMetaProperty(idElement, "Caption", this.Caption, false);

        // Reached only when no step threw; after a failure State remains Design.
        this.State = state;
      } catch (Exception ex) {
        // Rethrows with the element id prefixed to the original message text.
        throw new Exception(String.Format("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID={0}\n\n", idElement) +
                            ex.Message);
      }
    }

#endregion

#region IMetaComponent Member

    public void Destroy() {
      try {
        // Delegates removal of the component and its data to MetaComponentServices with false as
        // the second argument.
        MetaComponentServices.DestroyMetaComponentWithData(this, false);
      } catch (Exception ex) {
        throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + ex.Message);
      }
    }

#endregion

    ///<summary>
    /// Reaguje na udalosť otvorenia okna.
    ///</summary>
    public override void ParentShowFormCompleted(object sender, EventArgs args) {
      // Acts only when Formless is set and the FileBox sits on a form; that form is cast to
      // IMetaForm. A new record runs the Nastavit button handler, and an existing one runs the
      // Otvorit handler, both with null event args.
      if (Formless && _fileBox.ParentForm != null) {
        if (((IMetaForm) _fileBox.ParentForm).IsNewRecord) {
          // V metafileboxe sme kedysi mali možnosť nastaviť metaproperty loadnow na 1 (ručne), čo je teraz ekvivalent tejto kombinácie
          _fileBox.ButtonNastavit_Click(this, null);
        } else {
          _fileBox.ButtonOtvorit_Click(this, null);
        }
      }
    }

#region Nie je to metaproperty pre generator

    [Browsable(false)]
    public override string Text {
      // Forwards to the FileBox text rather than the container's own text.
      get { return _fileBox.Text; }
      set { _fileBox.Text = value; }  
    }

#endregion

#region IMetaComponent Member

    [Browsable(false)]
    [MetaProperty(true)]
    public string Name {
      // Re-declared so the name carries the MetaProperty attribute and is persisted.
      get { return base.Name; }
      set { base.Name = value; }
    }

#endregion

#region IMetaComponent Member

    /// <summary>
    /// Width, Height and Size are re-declared only to set their designer attributes; values pass
    /// through to the base control.
    /// </summary>
    [Browsable(true)]
    public int Width {
      get { return base.Width; }
      set { base.Width = value; }
    }

#endregion

#region IMetaComponent Member

    [Browsable(true)]
    public int Height {
      get { return base.Height; }
      set { base.Height = value; }
    }

#endregion

#region IMetaComponent Member

    [Browsable(false)]
    public Size Size {
      get { return base.Size; }
      set { base.Size = value; }
    }

#endregion

#region IMetaComponent Member

    [Browsable(true)]
    public override string Caption {
      get { return base.Caption; }
      set {
        // In Design with an empty Alias, the caption also becomes the column name (through the
        // ElementData mapping) and the FileBox text.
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

    [Browsable(true)]
    public Color TextBoxBackColor {
      // Colors the inner FileBox, not the label.
      get { return base.Control.BackColor; }
      set { base.Control.BackColor = value; }
    }

#endregion

    [Browsable(true)]
    public override bool ReadOnly {
      // Forwarded to the FileBox.
      get { return _fileBox.ReadOnly; }
      set { _fileBox.ReadOnly = value; }
    }

    [Browsable(true)]
    [DefaultValue(-1)]
    public int FileId {
      // Forwarded to the FileBox; the designer default is -1.
      set { _fileBox.FileId = value; }
      get { return _fileBox.FileId; }
    }

    [Browsable(true)]
    public int MaxFileSize {
      set { _fileBox.MaxFileSize = value; }
      get { return _fileBox.MaxFileSize; }
    }

    [Browsable(true)]
    public override string Alias {
      get { return base.Alias; }
      set {
        // In Design, going from an empty to a non-empty Alias removes the column named by
        // ElementData. Going back to empty clears base.Alias first, so the ElementData
        // self-assignment takes the empty-Alias branch and maps the column again.
        if (this.State == MetaComponentState.Design) {
          if (String.IsNullOrEmpty(base.Alias) && !String.IsNullOrEmpty(value)) {
            // Caption was not empty, so column will have to be removed, because we will not need it anymore
            MetaDataCreator.RemoveColumnFromDataTable(ElementData);
          }
          else if (String.IsNullOrEmpty(value)) {
            // We have cleared Caption, so we have to enable access to database
            base.Alias = value;
            this.ElementData = this.ElementData;
          }
        }
        // Runs in every state, including after the early clear above.
        base.Alias = value;
      }
    }

    /// <summary>
    /// Indicates if the metacomponents contains any data.
    /// </summary>
    [Browsable(false), DefaultValue(false)]
    public override bool? DataDefined {
      get {
        // Taken from the FileBox as is, including null.
        return _fileBox.DataDefined;
      }
    }

    [Browsable(true), DefaultValue(false),
     Description("Príznak, či má rodičovské okno automaticky vyvolávať funkcie FileBoxu hneď po inicializácií (okno akoby ani neexistovalo).")]
    public bool Formless {
      // Read by ParentShowFormCompleted to decide whether to trigger the FileBox actions
      // automatically.
      get { return _fileBox.Formless; }
      set { _fileBox.Formless = value; }
    }

    [Browsable(true), DefaultValue(""),
     Description("SQL príkaz spustený po zatvorení súboru otvoreného v externom editori")]
    public string FileClosedSqlHandler {
      // Stored on the FileBox, which also raises the variable-replacement event.
      get { return _fileBox.FileClosedSqlHandler; }
      set { _fileBox.FileClosedSqlHandler = value; }
    }

    [Browsable(true), DefaultValue(false),
     Description("Príznak, či sa majú uložiť zmeny vykonané v súbore editovanom cez externý program")]
    public bool FileClosedSaveChanges {
      get { return _fileBox.FileClosedSaveChanges; }
      set { _fileBox.FileClosedSaveChanges = value; }
    }

    [Browsable(true), DefaultValue(_fileClosedReopenWaitInterval),
    Description("Počet milisekúnd čakania na otvorenie súboru v single-application procesoch (ako napr. MS Office), ak daný súbor chceme spracovať po jeho zatvorení")]
    public int FileClosedReopenWaitInterval
    {
      // Stored on the FileBox; the constructor sets it to 1000 ms.
      get { return _fileBox.FileClosedReopenWaitInterval; }
      set { _fileBox.FileClosedReopenWaitInterval = value; }
    }

    /// <summary>
    /// Write-only explicit implementation that forwards to the base AccessRights.
    /// </summary>
    ElementAccessType IMetaComponent.AccessRights {
      set { base.AccessRights = value; }
    }

  }
}
