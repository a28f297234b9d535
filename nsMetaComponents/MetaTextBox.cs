/*
 * Text box form element whose settings are kept in form metadata through MetaDataCreator, with the
 * State field deciding per setter whether a value is written to metadata (esDesign), only cached
 * (esConstruction) or dropped (esRun for most setters). InitPropertyValuesToDefault creates a new
 * element: it switches to esDesign, records the id, element type and meta element under the parent
 * form's id, lets the creator form check its data table needs, then sets DataProperty and
 * generates the column definition through ElementData. Alias and ElementData work as a pair: a
 * non-empty alias removes the generated column and makes ElementData store raw text, while
 * clearing it rebuilds the column. Destroy hands removal of the component and its data to
 * MetaComponentServices. Several base members are redeclared only to change their visibility in
 * the property grid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using nsComponents;
using nsInterfaces;
using nsEnums;

namespace nsMetaComponents
{
    /// <summary>
    /// Text box bound to a VARCHAR column whose length follows MaxLength; follows the same
    /// design/run state rules as MetaNumericUpDown.
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class MetaTextBox : AdvancedTextBox, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        /// <summary>
        /// -1 means no id assigned yet; the ElementId getter rejects it in esDesign, but
        /// DataProperty, DataDefault and ZIndex pass this field to metadata writes without checking
        /// it.
        /// </summary>
        protected int _idElement = -1;
        protected string _dataProperty;
        protected string _elementData;

        /// <summary>
        /// The State setter only assigns this field and has no side effects, so callers must set it
        /// before any setter they want to persist.
        /// </summary>
        protected MetaComponentState _state;
        protected String _alias = string.Empty;

        /// <summary>
        /// Set only through ParentWnd in esConstruction or esDesign; InitPropertyValuesToDefault
        /// later casts it to IMetaCreatorForm.
        /// </summary>
        protected Control _wndParent;
        protected string _dataDefault;
        protected int? _zIndex;

        public MetaTextBox()
        {
            // Because the control starts in esRun, the MaxLength and Alias assignments below only
            // cache values and write no metadata.
            this._state = MetaComponentState.esRun;
            this._idElement = -1;
            this.AllowOnlyNumbers = false;
            // MaxLength 255 matches its DefaultValue attribute and sets the VARCHAR length used
            // when the column is generated.
            this.MaxLength = 255;
            this.Alias = string.Empty;
        }

        #region Part of IMetaComponent

        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State
        {
            get { return this._state; }
            set { this._state = value; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public virtual string ElementData
        {
            set
            {
                // The nested expression maps an empty alias to null, so the test is just whether
                // Alias is null or empty; with MaxLength 255 the column type passed is
                // "VARCHAR(255)".
                if (this.State == MetaComponentState.esDesign && string.IsNullOrEmpty((String.IsNullOrEmpty(this.Alias)) ? null : this.Alias))
                {
                    // MaxLength is read at the moment ElementData is set; changing MaxLength later
                    // does not regenerate the column type.
                    this._elementData = MetaComponentServices.GetElementDataForDataComponent(this, value, string.Format("VARCHAR({0})", this.MaxLength));

                }
                else
                {
                    // Outside esDesign, or when an alias is set, the text is kept verbatim, so
                    // definitions loaded from metadata come back unchanged.
                    this._elementData = value;
                }
            }

            get { return this._elementData; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public string DataProperty
        {
            set
            {
                // No case handles esRun, so at run time the assigned value is discarded.
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                        this._dataProperty = value;
                        break;

                    case MetaComponentState.esDesign:
                        // If SetMetaProperty throws, the cached field keeps its previous value.
                        nsMetaObjects.MetaDataCreator.SetMetaProperty(this._idElement, "DataProperty", value);
                        this._dataProperty = value;
                        break;
                }
            }

            get { return this._dataProperty; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get
            {
                // The text box has no separate display value; the setter below discards anything
                // assigned.
                return null;
            }

            set
            {
                ; // do nothing
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string DataDefault
        {
            // Unlike the spinner, the default is stored as any text without validation.
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                        this._dataDefault = value;
                        break;

                    case MetaComponentState.esDesign:
                        nsMetaObjects.MetaDataCreator.SetMetaProperty(this._idElement, "DataDefault", value);
                        this._dataDefault = value;
                        break;
                }
            }
            get { return this._dataDefault; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            set { }
            // Always null; the setter above ignores assignments.
            get { return null; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public String ElementType
        {
            // Computed on each read from the control through ObjectType.GetFrom;
            // InitPropertyValuesToDefault writes it to metadata.
            get { return nsCommon.ObjectType.GetFrom(this).Encoded; }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public Int32 ElementId
        {
            set
            {
                // In esRun the assignment is ignored, because the id is then taken only from the
                // MetaElement in Tag.
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                    case MetaComponentState.esDesign:
                        this._idElement = value;
                        break;
                }
            }
            get
            {
                switch (this.State)
                {
                    case MetaComponentState.esDesign:
                        // In design the cached field is the only source, so ElementId must be
                        // assigned before anything reads it, as InitPropertyValuesToDefault does.
                        if (this._idElement == -1)
                            throw new Exception("Neplatne id elementu!\n\n");
                        return this._idElement;

                    case MetaComponentState.esConstruction:
                        if (this.Tag == null)
                            return -1;
                        // A direct cast is used, so a Tag of another type throws
                        // InvalidCastException instead of yielding -1.
                        return ((nsMetaObjects.MetaElement)this.Tag).ElementId;

                    // At run time a missing Tag is an error; in construction it yields -1 instead.
                    case MetaComponentState.esRun:
                        if (this.Tag == null)
                            throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                        return ((nsMetaObjects.MetaElement)this.Tag).ElementId;

                    default:
                        // Reached by any MetaComponentState value other than the three handled
                        // above.
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData
        {
            // Constant true, so this control always reports that it carries data.
            get { return true; }
        }

        [Browsable(false)]
        public Control ParentWnd
        {
            set
            {
                switch (this.State)
                {
                    case MetaComponentState.esConstruction:
                    case MetaComponentState.esDesign:
                        this._wndParent = value;
                        break;
                }
            }
            get { return this._wndParent; }
        }

        /// <summary>
        /// Plain auto-property with no state check and no metadata write, unlike the other
        /// persisted properties.
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }

        #endregion

        #region Part of IMetaAnalysable

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement
        {
            get
            {
                if (Debugger.IsAttached)
                {
                    return null;
                }
                // The as-cast yields null for a Tag that is not a MetaElement, where ElementId
                // would throw.
                return (this.Tag as nsMetaObjects.MetaElement);
            }
        }

        #endregion

        [Browsable(true)]
        public String Alias
        {
            // Same alias rules as the spinner: setting one drops the generated column, clearing
            // one regenerates it with _alias already empty.
            set
            {
                // Outside esDesign only the final assignment below runs.
                if (this.State == MetaComponentState.esDesign)
                {
                    if (string.IsNullOrEmpty(this._alias))
                    {
                        // The column is removed using the current generated ElementData, before
                        // the new alias is stored.
                        if (!string.IsNullOrEmpty(value)) nsMetaObjects.MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            this._alias = value;
                            this.ElementData = this.ElementData;
                        }
                    }
                }
                // Changing one non-empty alias to another touches no metadata; only this
                // assignment takes effect.
                this._alias = value;
            }
            get { return this._alias; }
        }

        // Vlastnost formularoveho prvku
        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            set
            {
                if (this.State == MetaComponentState.esDesign)
                {
                    // A null ZIndex is written as an empty string; the field below is cached in
                    // every state.
                    nsMetaObjects.MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", (value.HasValue) ? value.Value.ToString() : "");
                }

                this._zIndex = value;
            }
            get { return this._zIndex; }
        }

        /// <summary>
        /// Virtual so descendants can extend initialisation; no DataDefault is set here, so it
        /// stays null unless assigned later.
        /// </summary>
        public virtual void InitPropertyValuesToDefault(Int32 idElement, Control wndParent)
        {
            // Any failure is rethrown as a new Exception whose message carries the id and the
            // inner message only; the original exception type and stack trace are not kept.
            try
            {
                // The saved state is restored only on success, so a throw leaves the control in
                // esDesign.
                MetaComponentState originalState = this.State;
                this.State = MetaComponentState.esDesign;

                // Checked before any metadata is written, so a wrong parent aborts with nothing
                // stored, though State has already changed.
                if (!(wndParent is IMetaCreatorForm))
                {
                    throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                }
                // Assigned while in esDesign, so the state-guarded setter accepts it.
                this.ParentWnd = wndParent;

                // Must precede the DataProperty and ZIndex setters, which write metadata under
                // _idElement.
                this.ElementId = idElement;
                nsMetaObjects.MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType);

                // Create meta element
                nsMetaObjects.MetaDataCreator.AddMeleElements(idElement, (wndParent as IMetaComponent).ElementId);

                // Kontrola, ci sa nenachadza na formulari element, ktory vyzaduje pristup do databazy
                ((IMetaCreatorForm)this.ParentWnd).HandleDataTableRequirements(this, initialization: true);

                // Names the Text property, as the spinner names Value; written to metadata because
                // the state is esDesign.
                this.DataProperty = "Text";
                // Column name derives from the control name, for example "Text Box 1" becomes
                // "textbox1".
                this.ElementData = Name.Replace(" ", "").ToLower();

                // Returns to the caller's state, for example esRun after construction.
                this.State = originalState;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializovani vlastnosti MetaTextBoxu s ID=" + idElement + "\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // Failures are rewrapped with the component name; only the inner message survives.
                MetaComponentServices.DestroyMetaComponentWithData(this);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaTextBox).\n\n" + ex.Message);
            }
        }

        #region IHierarchicallyInit overrides

        /// <summary>
        /// Empty hook; the base class does nothing when the parent form finishes showing.
        /// </summary>
        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
            // Must be overridden in descendants
        }
        #endregion


        //----METODY IZOLUJUCE POZADOVANE VLASTNOSTI NA BROWSABLE(FALSE)----
        [Browsable(false)]
        public override string Text
        {
            // Redeclared only to hide Text from the property grid; behaviour is the base
            // control's.
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Browsable(false)]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Browsable(true)]
        public new int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        [Browsable(true)]
        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        [Browsable(true)]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        /// <summary>
        /// Overridden only to hide Multiline in the designer; storage stays in the base control.
        /// </summary>
        [Browsable(false)]
        public override bool Multiline
        {
            get { return base.Multiline; }
            set { base.Multiline = value; }
        }

        [Browsable(true)]
        [DefaultValue(255)]
        public new int MaxLength
        {
            // Declared with new, so code holding the control through a base type reads and writes
            // the base MaxLength directly, bypassing this declaration and its DefaultValue
            // attribute.
            get { return base.MaxLength; }
            set { base.MaxLength = value; }
        }

        [Browsable(true)]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// Explicit implementation forwards to the base control's access handling instead of the
        /// parent form.
        /// </summary>
        ElementAccessType IMetaComponent.AccessRights
        {
            // Reached only through an IMetaComponent reference; there is no getter, so the value
            // cannot be read back through that interface.
            set { base.AccessRights = value; }
        }
    }
}
