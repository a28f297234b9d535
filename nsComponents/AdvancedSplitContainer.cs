/*
 * Extends the WinForms SplitContainer with splitter click and double-click events, a double-click
 * toggle between Panel1MinSize and a configured DefaultSplitterDistance, and an optional mode in
 * which the control moves the splitter itself during a left-button drag and repaints at each step.
 * The mouse handlers share _originalIsSplitterFixedValue. MouseDown saves IsSplitterFixed and may
 * pin the splitter, MouseMove drags while it stays pinned, and MouseUp restores the saved value.
 * Elements keeps a semicolon-separated list of element IDs per panel, which Panel_ControlAdded and
 * Panel_ControlRemoved update as controls enter or leave Panel1 and Panel2. The data members
 * report no value of their own.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using nsEnums;
using nsInterfaces;

namespace nsComponents
{
    public class AdvancedSplitContainer : SplitContainer, ICustomComponent, IAccessRights, IData, IPanelControl, INoTabStop
    {
        /// <summary>
        /// IsSplitterFixed as it was before the last MouseDown, so MouseUp can put it back after
        /// the container pins it during a press. It starts true, so MouseMove leaves the splitter
        /// alone until the first press.
        /// </summary>
        private bool _originalIsSplitterFixedValue = true;

        /// <summary>
        /// -1 marks DefaultSplitterDistance as unset, and the double-click toggle does nothing
        /// while it holds this value.
        /// </summary>
        private const Int32 _defaultSplitterDistanceNotSet = -1;

        /// <summary>
        /// Parsed form of Elements, rebuilt from the string on every set. It stays null until
        /// Elements is first assigned, and until then the getter yields an empty string.
        /// </summary>
        private IMultiplePanelElements _multiplePanelElements;

        #region Events

        /// <summary>
        /// Raised from MouseClick only when the click lands on the splitter bar. The sender and
        /// arguments are passed through unchanged.
        /// </summary>
        public event MouseEventHandler SplitterClick;

        /// <summary>
        /// Raised from MouseDoubleClick under the same hit test. The constructor subscribes the
        /// toggle handler to it, so a splitter double-click reaches the toggle as well as any
        /// outside subscribers.
        /// </summary>
        public event MouseEventHandler SplitterDoubleClick;

        #endregion

        #region +++ Constructor / destructor / initialization +++

        public AdvancedSplitContainer()
        {
            // The handlers are wired in one delegate so that the same set is attached whether it
            // runs directly (no MdiParent) or is handed to MDIx.MainGuiThreadSafeExecution.
            MethodInvoker attachHandlers =
                () =>
                {
                    MouseDown += AdvancedSplitContainer_MouseDown;
                    MouseUp += AdvancedSplitContainer_MouseUp;
                    MouseMove += AdvancedSplitContainer_MouseMove;
                    MouseClick += AdvancedSplitContainer_MouseClick;
                    MouseDoubleClick += AdvancedSplitContainer_MouseDoubleClick;
                    SplitterDoubleClick += AdvancedSplitContainer_SplitterDoubleClick;
                };

            if (nsCommon.MDI.Threads.MDIx.MdiParent == null)
            {
                attachHandlers();
            }
            else
            {
                nsCommon.MDI.Threads.MDIx.MainGuiThreadSafeExecution(attachHandlers);
            }

            // These defaults match the DefaultValue attributes on the properties: no live repaint
            // during a drag, and no default distance.
            RefreshPanelsOnSplitterMove = false;
            DefaultSplitterDistance = _defaultSplitterDistanceNotSet;
            // DataErrorMessage starts as whatever Name holds when the constructor runs.
            DataErrorMessage = Name;

            // Panel colors go through Panel1BackColor and Panel2BackColor, which write straight to
            // the panels.
            Panel1BackColor = System.Drawing.Color.Transparent;
            Panel2BackColor = System.Drawing.Color.Transparent;
        }

        #endregion

        #region +++ Public Properties +++

        /// <summary>
        /// When true, a left-button drag on a splitter that was not fixed is performed by
        /// MouseMove. MouseMove sets SplitterDistance to the pointer position and calls Refresh on
        /// each move.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool RefreshPanelsOnSplitterMove { get; set; }

        /// <summary>
        /// Target of the double-click toggle. -1 means unset.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        public Int32 DefaultSplitterDistance { get; set; }

        #endregion

        #region +++ Private event-handling +++

        /// <summary>
        /// Pinning the splitter on each press while RefreshPanelsOnSplitterMove is on lets MouseMove
        /// tell a drag (fixed and left button held) apart from plain movement; MouseUp restores the saved value.
        /// </summary>
        private void AdvancedSplitContainer_MouseDown(object sender, MouseEventArgs e)
        {
            _originalIsSplitterFixedValue = ((SplitContainer)sender).IsSplitterFixed;
            if (RefreshPanelsOnSplitterMove)
                ((SplitContainer)sender).IsSplitterFixed = true;
        }

        /// <summary>
        /// Writes back the value MouseDown saved, which undoes the pin whether or not a drag
        /// happened.
        /// </summary>
        private void AdvancedSplitContainer_MouseUp(object sender, MouseEventArgs e)
        {
            ((SplitContainer)sender).IsSplitterFixed = _originalIsSplitterFixedValue;
        }

        private void AdvancedSplitContainer_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only during a pinned press: the mode is on, the splitter was movable before the
            // press, and MouseDown has pinned it. Because the splitter is fixed, the base control
            // does not drag it, so this handler moves it instead.
            if (RefreshPanelsOnSplitterMove && !_originalIsSplitterFixedValue && ((SplitContainer)sender).IsSplitterFixed)
            {
                // When the left button is not held, the else branch restores the saved value.
                // Later moves are then ignored until the next press.
                if (e.Button == MouseButtons.Left)
                {
                    if (((SplitContainer)sender).Orientation == Orientation.Vertical)
                    {
                        // The pointer coordinate along the split axis becomes SplitterDistance,
                        // and positions at 0 or at or past Width are ignored. Example: with Width
                        // 400, e.X 150 sets SplitterDistance to 150 and repaints, while e.X 0 or
                        // 400 changes nothing.
                        if (e.X > 0 && e.X < ((SplitContainer)sender).Width)
                        {
                            ((SplitContainer)sender).SplitterDistance = e.X;
                            ((SplitContainer)sender).Refresh();
                        }
                    }
                    else
                    {
                        // Horizontal splitters test Y against Height in the same way.
                        if (e.Y > 0 && e.Y < ((SplitContainer)sender).Height)
                        {
                            ((SplitContainer)sender).SplitterDistance = e.Y;
                            ((SplitContainer)sender).Refresh();
                        }
                    }
                }
                else
                {
                    ((SplitContainer)sender).IsSplitterFixed = _originalIsSplitterFixedValue;
                }
            }
        }

        private void AdvancedSplitContainer_MouseClick(object sender, MouseEventArgs e)
        {
            // The hit test is skipped when nothing subscribes to SplitterClick.
            if (SplitterClick != null)
            {
                // && binds tighter than ||, so each orientation has its own range test. The range
                // is inclusive at both ends: with SplitterDistance 100 and SplitterWidth 4, X from
                // 100 through 104 counts as on the splitter.
                if (Orientation == Orientation.Vertical && e.X >= SplitterDistance && e.X <= SplitterDistance + SplitterWidth ||
                    Orientation == Orientation.Horizontal && e.Y >= SplitterDistance && e.Y <= SplitterDistance + SplitterWidth)
                {
                    SplitterClick(sender, e);
                }
            }
        }

        private void AdvancedSplitContainer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (SplitterDoubleClick != null)
            {
                // Same hit test as MouseClick, so double-clicks inside either panel are not
                // forwarded.
                if (Orientation == Orientation.Vertical && e.X >= SplitterDistance && e.X <= SplitterDistance + SplitterWidth ||
                    Orientation == Orientation.Horizontal && e.Y >= SplitterDistance && e.Y <= SplitterDistance + SplitterWidth)
                {
                    SplitterDoubleClick(sender, e);
                }
            }
        }

        // This event-handler toggles SplitterDistance (position of splitter) between Panel1MinSize and DefaultSplitterDistance if DefaultSplitterDistance != -1 (a real value was assigned to it).
        private void AdvancedSplitContainer_SplitterDoubleClick(object sender, MouseEventArgs e)
        {
            if (DefaultSplitterDistance != _defaultSplitterDistanceNotSet)
            {
                // Worked cases with DefaultSplitterDistance 200 and Panel1MinSize 25: at 200 or
                // 150 the splitter goes to 25; at 25 it returns to 200; at 300, beyond the
                // default, it is pulled back to 200.
                if (!IsPanel1MinSize && SplitterDistance <= DefaultSplitterDistance)
                {
                    SplitterDistance = Panel1MinSize;
                }
                else
                {
                    SplitterDistance = DefaultSplitterDistance;
                }
            }
        }

        #region +++ Methods +++

        /// <summary>
        /// Runs the toggle directly with null arguments, which the handler does not read. This
        /// skips the hit test and any other SplitterDoubleClick subscribers.
        /// </summary>
        public void InvokeSplitterDoubleClick()
        {
            AdvancedSplitContainer_SplitterDoubleClick(this, null);
        }

        public Boolean IsDefaultSplitterDistance
        {
            get
            {
                return SplitterDistance == DefaultSplitterDistance;
            }
        }

        /// <summary>
        /// The toggle uses this to decide whether the next double-click collapses or restores.
        /// </summary>
        public Boolean IsPanel1MinSize
        {
            get
            {
                return SplitterDistance == Panel1MinSize;
            }
        }
        #endregion

        #endregion

        #region +++ Data Interface Implementation +++

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual Boolean DataInitialized
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual Boolean DataRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Always null, and HasDataValue is always false, because the container holds no data value
        /// of its own.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual Boolean? DataDefined
        {
            get
            {
                return null;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual String DataErrorMessage
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public Boolean HasDataValue
        {
            get { return false; }
        }

        #endregion    

        #region +++ Panel Control Implementation +++

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Zoznam elementov v jednotlivých paneloch. Ide o zoznam ID elementov, oddelených čiarkami, zaradených do panelov, oddelených bodkočiarkami.")]
        public virtual String Elements
        {
            get
            {
                if (_multiplePanelElements != null)
                {
                    return _multiplePanelElements.Elements;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                // Every assignment replaces the parsed object with a fresh one built from the
                // string. This includes the step-by-step assignments in AddElementToPanel.
                _multiplePanelElements = new MultiplePanelElements(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual IMultiplePanelElements MultiplePanelElements
        {
            get
            {
                return _multiplePanelElements;
            }
        }

        /// <summary>
        /// Returns a new two-element array on each read. Index 0 is Panel1 and index 1 is Panel2,
        /// which are the group positions used in Elements.
        /// </summary>
        public virtual Control[] Panels
        {
            get
            {
                 return new Control[]{ Panel1, Panel2 };
            }
        }

        public void Panel_ControlAdded(object sender, ControlEventArgs e)
        {
            // The sender's position in Panels selects the group. A sender that is neither panel
            // gives -1, and the indexing in AddElementToPanel then throws, which surfaces as the
            // wrapped exception.
            AddElementToPanel(Array.IndexOf(Panels, sender as Control), e.Control);
        }

        public void Panel_ControlRemoved(object sender, ControlEventArgs e)
        {
            RemoveElementFromPanel(Array.IndexOf(Panels, sender as Control), e.Control);
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        [System.ComponentModel.Description("Farba pozadia prvého panelu")]
        public System.Drawing.Color Panel1BackColor
        {
            get
            {
                return Panel1.BackColor;
            }
            set
            {
                Panel1.BackColor = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        [System.ComponentModel.Description("Farba pozadia druhého panelu")]
        public System.Drawing.Color Panel2BackColor
        {
            get
            {
                return Panel2.BackColor;
            }
            set
            {
                Panel2.BackColor = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ElementAccessType AccessRights
        {
            set
            {
                // Write-only: the value is handed to ApplyAccessRights on the IMetaForm found
                // through Parent<IMetaForm>().
                this.Parent<IMetaForm>().ApplyAccessRights(this, value);
            }
        }

        #region +++ Methods +++

        private void AddElementToPanel(Int32 panelIndex, Control element)
        {
            try
            {
                // Only IMetaComponent controls carry the ElementId stored in Elements, so any
                // other control is rejected.
                if (!(element is IMetaComponent))
                {
                    throw new Exception("Element nie je IMetaComponent!");
                }

                // With no list yet, one ';' is added per panel boundary (one for two panels), so
                // the split below yields one group per panel.
                if (Elements.Equals(String.Empty))
                {
                    for (int i = 0; i < Panels.Length - 1; i++)
                    {
                        Elements += ";";
                    }
                }

                String[] panels = Elements.Split(';');

                // An empty group takes the bare ID; otherwise ", ID" is appended. Example: if
                // Elements reads "3, 5;" and ID 7 goes to panel 1, the result is "3, 5;7". Adding
                // 9 to panel 0 then gives "3, 5, 9;7".
                if (panels[panelIndex].Trim().Equals(String.Empty))
                {
                    panels[panelIndex] = (element as IMetaComponent).ElementId.ToString();
                }
                else
                {
                    panels[panelIndex] += ", " + (element as IMetaComponent).ElementId;
                }

                Elements = String.Join(";", panels);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a new Exception that carries only the original
                // message under a general heading.
                throw new Exception("Chyba pri pridávaní elementu do panelu." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        private void RemoveElementFromPanel(Int32 panelIndex, Control element)
        {
            try
            {
                if (!(element is IMetaComponent))
                {
                    throw new Exception("Element nie je IMetaComponent!");
                }

                String[] panels = Elements.Split(';');

                // Removing from an empty group is an error rather than a no-op.
                if (panels[panelIndex].Trim().Equals(String.Empty))
                {
                    throw new Exception("Z panelu " + panelIndex + "nie je možné odstrániť element, lebo tento panel neobsahuje žiadne elementy.");
                }
        
                // Items are split on ',' and kept unless their trimmed text equals the ID. Every
                // occurrence is removed and the remaining spacing is preserved: "3, 5, 7" minus 5
                // becomes "3, 7".
                panels[panelIndex] = String.Join(",", panels[panelIndex].Split(',').Where(x => !x.Trim().Equals((element as IMetaComponent).ElementId.ToString())));
                Elements = String.Join(";", panels);
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri odstraňovaní elementu z panelu." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        #endregion 

        #endregion
    }
}
