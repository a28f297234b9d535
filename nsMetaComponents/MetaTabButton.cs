/*
 * Provides a meta-component button that, when pressed, does one of three things: it fills
 * work-time fields from time ranges written in a note, closes its form, or hides and shows sibling
 * elements by id. Its identity follows the same State rules as the other meta components: Create
 * and MetaDesign accept ElementId and ParentWnd writes, while Runtime reads the id from the
 * MetaElement in Tag. Click and Paint handlers are attached in the constructor, and the Paint
 * handler replays a press once at Runtime when IsButtonPressedAfterInit is set. Button_Click takes
 * the first action that applies, in the order time calculation, close, then hide and show.
 */
using System;
using System.Windows.Forms;
using nsInterfaces;
using nsEnums;
using System.ComponentModel;
using System.Drawing;
using nsComponents;
using nsMetaObjects;
using nsCommon;
using DataType = nsEnums.DataType;
using nsCommon.MDI.Threads;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace nsMetaComponents
{
    [ToolboxBitmap(typeof(Button))]
    public class MetaTabButton : Button, IMetaComponent, IMetaAnalysable, IAccessRights, IData
    {
        #region Fields
        protected MetaComponentState _state;
        protected Control _wndParent;
        /// <summary>
        /// Backs IsButtonPressedAfterInit; Button_Paint clears it after the replayed press.
        /// </summary>
        protected bool _bPress;
        protected int? _zIndex;
        protected int _idElement = -1;
        protected string _alias = string.Empty;


        #endregion
        #region Constructor
        public MetaTabButton()
        {
            // Runtime is set before Alias so the initial empty alias does not reach
            // MetaDataCreator.
            State = MetaComponentState.Runtime;
            _idElement = -1;
            Alias = string.Empty;
            MDIx.MainGuiThreadSafeExecution(new MethodInvoker(delegate
            {
                this.Click += new System.EventHandler(this.Button_Click);
                this.Paint += new PaintEventHandler(this.Button_Paint);
            }));
        }

        #endregion

        #region IMetaComponent Members


        [MetaProperty(true)]
        [Browsable(false)]
        public MetaComponentState State 
        {
            get { return _state; }
            set { _state = value; }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ElementData
        {
            get { return null; }
            set { }
        }
        [MetaProperty(true)]
        [Browsable(false)]
        public string DataProperty
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string DisplayData
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DataDefault
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(false)]
        public string RefTabDale
        {
            get { return null; }
            set { }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public virtual string ElementType
        {
            get { return ObjectType.GetFrom(this).Encoded; }
        }


        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public int ElementId
        {
            get
            {
                // Create with id -1 throws, MetaDesign with no Tag gives -1, and Runtime with no
                // Tag throws.
                switch (State)
                {
                    case MetaComponentState.Create:
                        if (_idElement == -1) throw new Exception("Neplatne id elementu!\n\n");
                        return this._idElement;
                    case MetaComponentState.MetaDesign:
                        return this.Tag != null ? ((MetaElement)this.Tag).ElementId : -1;
                    case MetaComponentState.Runtime:
                        if (this.Tag != null) return ((MetaElement)this.Tag).ElementId;
                        throw new Exception("Komponent v stave Runtime nema nastaveny MetaElement (Tag).\n\n");
                    default:
                        throw new Exception("Chyba citani vlastnosti ElementId. Komponanta je v neznamom stave!\n\n");
                }
            }
            set 
            {
                MetaComponentState eOldState = State;
                // Runtime writes are discarded without error.
                switch (State)
                {
                    case MetaComponentState.Create:
                    case MetaComponentState.MetaDesign:
                        this._idElement = value;
                        break;
                }
            }
        }


                /// <summary>
        /// Udava ci meta komponent meno subor s udajmi v ElementData
        /// </summary>
        [MetaProperty(true)]
        [Browsable(false)]
        public bool HasData { get { return false; } }

        [Browsable(false)]
        public Control ParentWnd 
        {
            get { return _wndParent; }
            set
            {
                switch (State)
                {
                    case MetaComponentState.MetaDesign:
                    case MetaComponentState.Create:
                        _wndParent = value;
                        break;
                }
            }
        }

        #endregion

        #region IMasterSlave Members

        [MetaProperty(true)]
        [Browsable(false)]
        [ReadOnly(true)]
        public int MasterKeyFk { get; set; }
        
        #endregion

        #region IMetaAnalysable Members

        [MetaProperty(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public IMetaElement AnalyzedMetaElement 
        {
            get 
            {
                // With a debugger attached this always reports no analysed element.
                if (System.Diagnostics.Debugger.IsAttached) return null; 
                return this.Tag as MetaElement;
            }
        }

        #endregion
        [Browsable(true)]
        public string Alias
        {
            get { return _alias; }
            set
            {
                if (State == MetaComponentState.Create)
                {
                    // In Create, moving from an empty to a non-empty alias calls
                    // RemoveColumnFromDataTable with ElementData, which this class always reports
                    // as null.
                    if (string.IsNullOrEmpty(this._alias) && !string.IsNullOrEmpty(value))
                        MetaDataCreator.RemoveColumnFromDataTable(this.ElementData);
                    else if (string.IsNullOrEmpty(value))
                    {
                        this._alias = value;
                        this.ElementData = this.ElementData;
                    }
                }
                this._alias = value;
            }
        }

        [MetaProperty(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        public int? ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Writes the z-order to the store only in Create, keyed by the raw _idElement
                // field; null becomes an empty string.
                if (State == MetaComponentState.Create)
                    MetaDataCreator.SetMetaProperty(this._idElement, "ZIndex", value.HasValue ? value.Value.ToString() : "", true);
                this._zIndex = value;
            }
        }
        #region IMetaComponent Members

        public void InitPropertyValuesToDefault(int idElement, Control wndParent)
        {
            try
            {
                MetaComponentState eOldState = State;
                // Switching to Create first lets the ParentWnd and ElementId setters take effect.
                State = MetaComponentState.Create;
                if (!(wndParent is IMetaCreatorForm)) throw new Exception("Chyba, rodicom meta komponentu nie je IMetaCreatorForm!\n\n");
                ParentWnd = wndParent;
                // The store calls below use the idElement argument directly, not this property.
                this.ElementId = idElement;
                MetaDataCreator.SetMetaProperty(idElement, "ElementType", this.ElementType, true);
                MetaDataCreator.AddMeleElements(idElement, ((IMetaComponent)wndParent).ElementId);
                // Not reached when a step throws, which leaves State at Create.
                State = eOldState;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializacii meta vlastnosti na prevolenu hodnotu (MetaLabel).\n\n" + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // Reading ElementId can itself throw in Runtime without a Tag; that failure is
                // reported through the same wrapped message.
                MetaDataCreator.RemoveMetaElement(this.ElementId);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vymazavani komponentu (MetaLabel).\n\n" + ex.Message);
            }
        }

        public virtual void ParentShowFormCompleted(object sender, EventArgs args)
        {
        }
        #endregion


        #region IMetaDataComponent Members

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue { get { return false; } }
        #endregion

        #region IToggleControl



        [Browsable(true)]
        public string ElementsToHide 
        {
            get;
            set;
        }

        [Browsable(true)]
        public string ElementsToShow
        {
            get;
            set;
        }

        [Browsable(true)]
        public bool IsButtonPressedAfterInit
        {
            get { return _bPress; }
            set
            {
                // In Create, setting true runs the click action immediately with null event args;
                // at Runtime the press is deferred to the next Paint instead.
                if (value && _state == MetaComponentState.Create)
                {
                    Button_Click(this, null);
                }
                _bPress = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool CloseWindowOnPress { get; set; }
        #endregion


        #region IAccessRights Members

        [Browsable(false)]
        public ElementAccessType AccessRights
        {
            set { 
                // The button must sit inside an IMetaForm when this is set, since the form found
                // here is called directly.
                IMetaForm pForm = this.Parent<IMetaForm>();
                pForm.ApplyAccessRights(this, value);
            }
        }

        #endregion


        // na vypocitanie poctu odpracovanych hodin do prehladu práce a pohotovosti.
        [Browsable(true)]
        [DefaultValue(false)]
        public bool TimeCalculator { get; set; }

        /// <summary>
        /// Sums the time ranges typed in a note field of a new record, appends a breakdown to the
        /// note and writes the total's hours and minutes into two numeric fields. It runs only when
        /// the nearest IMetaForm ancestor has the fixed element id checked below and is a new
        /// record, and only when all three child fields are found; otherwise it returns silently.
        /// </summary>
        protected void CalculateTime()
        {
            try
            {
                var parent = this.Parent;
                MetaElement parentMetaElement = null;
                MetaMultilineBoxRTF poznamkaElement = null;
                MetaNumericUpDownWithLabel zacPrevPohElement = null, skonPrevPohElement = null;
                // Climbs past intermediate containers to the first IMetaForm ancestor; reaching
                // the top without one ends the calculation.
                while (parent != null && !(parent is IMetaForm))
                {
                    parent = parent.Parent;
                }
                if (parent == null)
                    return;
                // The form's Tag is cast to MetaElement directly, so it must hold one.
                parentMetaElement = (MetaElement)parent.Tag;

                if (parentMetaElement.ElementId != 3276) // ID tabuľky tab_prehprace
                    return;

                if (!((IMetaForm)parentMetaElement.GuiElement).IsNewRecord)
                    return;

                // Only direct children of the form's meta element are searched; a missing field
                // leaves its variable null, and the check below returns.
                foreach (MetaElement child in parentMetaElement.ChildElements)
                {
                    switch (child.ElementId)
                    {
                        case 3278: // celkom - hodiny
                            zacPrevPohElement = (MetaNumericUpDownWithLabel)child.GuiElement;
                            break;
                        case 3279: // celkom - minuty
                            skonPrevPohElement = (MetaNumericUpDownWithLabel)child.GuiElement;
                            break;
                        case 3303: // poznamka
                            poznamkaElement = (MetaMultilineBoxRTF)child.GuiElement;
                            break;
                    }
                }
                if (zacPrevPohElement == null || skonPrevPohElement == null || poznamkaElement == null)
                    return;

                TimeSpan celkom = new TimeSpan(0,0,0);
                // Matches ranges such as 8:00 - 16:30 with exactly one space on each side of the
                // dash; minutes must be two digits, hours one or two.
                Regex r = new Regex(@"\d{1,2}:\d{2} - \d{1,2}:\d{2}");
                bool addedHeader = true;
                // Matches come from the note text as it was before this loop, since strings are
                // immutable, so lines appended below are not scanned in this pass.
                foreach (Match match in r.Matches(poznamkaElement.Text))
                {
                    // Splitting 8:00 - 16:30 gives "8:00 " and " 16:30"; TimeSpan.Parse accepts
                    // the surrounding spaces, but a value such as 8:75 fails and is rewrapped by
                    // the catch.
                    string[] zaporneCasy = match.Value.Split('-');
                    var konverCas2 = TimeSpan.Parse(zaporneCasy[1]);
                    var konverCas1 = TimeSpan.Parse(zaporneCasy[0]);

                    // An end earlier than the start is taken to cross midnight: 22:00 - 06:00
                    // gives 06:00 - 22:00 + 24:00 = 08:00:00.
                    var diferenCas = konverCas2 >= konverCas1 ?
                        konverCas2 - konverCas1
                      : konverCas2 - konverCas1 + new TimeSpan(24, 0, 0);
                    celkom += diferenCas;

                    // The flag starts true, so the header is appended once, just before the first
                    // computed line, and never when nothing matches.
                    if (addedHeader)
                    {
                        poznamkaElement.Text += "\r\n\r\nVýpočet času:";
                        addedHeader = false;
                    }
                    // The split pieces keep their spaces, so the line reads like 8:00  -  16:30 =
                    // 08:30:00 with doubled spaces around the dash, which the pattern above does
                    // not match.
                    poznamkaElement.Text += "\r\n" +
                        zaporneCasy[0] +
                        " - " +
                        zaporneCasy[1] +
                        " = " +
                        diferenCas;
                }
                // Fields change only when the total is positive; TimeSpan.Hours is the hour
                // component, so a total of 25:30 sets 1 hour and 30 minutes.
                if (celkom.TotalMinutes > 0)
                {
                    poznamkaElement.Text += "\r\nCelkový čas: " + celkom;
                    zacPrevPohElement.Value = celkom.Hours;
                    skonPrevPohElement.Value = celkom.Minutes;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers in this class, this keeps the original exception as
                // the inner exception.
                throw new Exception("Chyba pri počítani času vo výkaze.\n\n" + ex.Message, ex);
            }
        }


        protected virtual void Button_Click(object sender, EventArgs e)
        {
            try
            {
                // The time calculation replaces the other actions entirely; closing, hiding and
                // showing are skipped.
                if (TimeCalculator)
                {
                    CalculateTime();
                    return;
                }



                MetaElement pMetaForm;
                // The nearest IMetaForm ancestor supplies the meta element whose children are
                // toggled; without one the press fails with an exception.
                IMetaForm pForm = this.Parent<IMetaForm>();
                if (pForm != null)
                    pMetaForm = (MetaElement)((Control)pForm).Tag;
                else
                    throw new Exception("Nie je možné zistiť rodičovské okno pre tlačidlo (elementID = "
                        + this.ElementId + ")");
                // Closing returns before the hide and show lists are applied.
                if (CloseWindowOnPress)
                {
                    pForm.CloseFormWithSimulation(DialogResult.OK);
                    return;
                }
                // ElementsToHide is a semicolon-separated id list such as 12;15; an empty piece,
                // for example from a trailing semicolon, makes int.Parse throw and aborts the rest
                // of the press.
                if (ElementsToHide != null)
                {
                    foreach (string elementIdString in ElementsToHide.Split(';'))
                    {
                        int elementId = int.Parse(elementIdString);
                        foreach (MetaElement el in pMetaForm.ChildElements)
                        {
                            if (el.ElementId == elementId)
                            {
                                el.GuiElement.Visible = false;
                            }
                        }
                    }
                }
                // Showing runs after hiding, so an id listed in both ends up visible; ids with no
                // matching child are ignored.
                if (ElementsToShow != null)
                {
                    foreach (string elementIdString in ElementsToShow.Split(';'))
                    {
                        int elementId = int.Parse(elementIdString);
                        foreach (MetaElement el in pMetaForm.ChildElements)
                        {
                            if (el.ElementId == elementId)
                            {
                                el.GuiElement.Visible = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vykonávaní handlera udalosti stlačenia tlačidla.\n\n" + ex.Message);
            }
        }
        #region GUIEvent
        void Button_Paint(object sender, PaintEventArgs e)
        {
            // At Runtime the first paint with the flag set replays the press once; resetting the
            // flag to false goes through the setter, which does not click again.
            if (_state == MetaComponentState.Runtime && this.IsButtonPressedAfterInit)
            {
                Button_Click(this, null);
                this.IsButtonPressedAfterInit = false;
            }
        }
        #endregion
    }
}
