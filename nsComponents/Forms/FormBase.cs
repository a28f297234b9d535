/*
 * Serves as the abstract base for the application's DevExpress forms, adding DPI-aware size
 * limits, focus memory and lifecycle flags and events on top of XtraForm. Every control added to
 * the form, or later to its containers, is hooked with a MessageInterceptor; WM_SETFOCUS messages
 * record the last focused control, and when the form regains focus that control is selected again.
 * Size limits set before the first ResumeLayout are stored raw and re-applied, scaled by the
 * factor captured in ScaleControl, once ResumeLayout marks DPI as initialized. Most UI-touching
 * work is routed through MDIx.MainGuiThreadSafeExecution, and the On* methods set state flags
 * before raising the matching events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using nsInterfaces;
using nsConstants;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;

namespace nsComponents.Forms
{
    public abstract partial class FormBase : DevExpress.XtraEditors.XtraForm, IForm, IImplicitModalForm
    {
        /// <summary>
        /// Each concrete form must supply its own initialization, data display and record state;
        /// the base class only tracks lifecycle and focus.
        /// </summary>
        public abstract void Init(object[] initParameters);
        public abstract void ShowData(int recordId, object info);
        public abstract int RecordId { get; }
        public abstract bool RecordDeleted { get; set; }
        public abstract bool FormDataChanged { get; }

        /// <summary>
        /// InitializeComponent runs first so that the Load, FormClosing and FormClosed handlers are
        /// wired before any subclass code runs. A derived constructor body always runs after this
        /// one, so controls added by a subclass's own InitializeComponent already raise the
        /// ControlAdded handler subscribed here.
        /// </summary>
        protected FormBase()
        {
            InitializeComponent();

            // The constructor resets both closing flags, and the FormClosing and FormClosed
            // handlers set them later.
            IsClosing = false;
            IsClosed = false;

            MDIx.MainGuiThreadSafeExecution(() =>
                {
                    ControlAdded += FormBase_ControlAdded;
                    GotFocus += FormBase_GotFocus;
                });
        }

        /// <summary>
        /// Sets a clone of the current icon through SetIcon, so the icon goes through the same
        /// thread-routed path as any later change.
        /// </summary>
        protected virtual void FormBase_Load(object sender, EventArgs e)
        {
            MDIx.MainGuiThreadSafeExecution(() =>
                {
                    SetIcon((Icon)Icon.Clone());
                });
        }

        /// <summary>
        /// ControlBox is switched off only while the base creates the control, then restored to the
        /// value it had before, so the creation step always sees the control box off.
        /// </summary>
        protected override void OnCreateControl()
        {
            bool originalControlBoxState = ControlBox;

            ControlBox = false;
            base.OnCreateControl();
            ControlBox = originalControlBoxState;
        }

        /// <summary>
        /// Marks the form as closing as soon as closing starts. A later cancel does not reset this
        /// flag.
        /// </summary>
        protected virtual void FormBase_FormClosing(object sender, FormClosingEventArgs e)
        {
            IsClosing = true;
        }

        protected virtual void FormBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            IsClosed = true;
        }

        public event EventHandler InitCompleted;
        public event EventHandler WorkerThreadInitCompleted;

        public event EventHandler ShowFormStarted;
        public event EventHandler WorkerThreadShowFormStarted;

        public event EventHandler ShowFormCompleted;
        public event EventHandler WorkerThreadShowFormCompleted;

        /// <summary>
        /// As with the other events here, NewRecordSaved is raised with null EventArgs, so handlers
        /// must not read e.
        /// </summary>
        public event EventHandler NewRecordSaved;

        /// <summary>
        /// Príznak, či sa má okno zobrazovať modálne, t.j. nie maximalizovane
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Príznak, či sa má okno zobrazovať modálne, t.j. nie maximalizovane")]
        public bool IsModal
        {
            // IsModal is stored as the inverse of MaximizeBox. For example, setting IsModal to
            // true turns MaximizeBox off, and a form whose maximize box is on reports IsModal as
            // false.
            get
            {
                bool returnValue = false;
                MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        returnValue = !MaximizeBox;
                    });
                return returnValue;
            }
            set
            {
                MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        MaximizeBox = !value;
                    });
            }
        }

        /// <summary>
        /// Defaults to false; subclasses override HasData when they hold data.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool HasData
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Any failure is rethrown as a plain Exception whose message is the context line plus the
        /// original message; no inner exception is attached.
        /// </summary>
        protected virtual void SetIcon(Icon newIcon)
        {
            try
            {
                MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        this.Icon = newIcon;
                    });
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní ikony okna\n\n" + e.Message);

            }
        }

        /// <summary>
        /// Predvolené škálovanie vzhľadom na DPI displeja
        /// </summary>
        public static SizeF DefaultScaleFactor
        {
            // Provides the starting value of the current scale factor until ScaleControl records a
            // real one.
            get { return ComponentConstants.DefaultScaleFactor; }
        }

        /// <summary>
        /// Holds the factor used by every Get(De)Scaled helper; only ScaleControl updates it, and
        /// only when all bounds are being scaled.
        /// </summary>
        private SizeF _currentScaleFactor = DefaultScaleFactor;
        /// <summary>
        /// Aktuálny škálovací faktor vzhľadom na DPI displeja
        /// </summary>
        public SizeF CurrentScaleFactor { get { return _currentScaleFactor; } }

        /// <summary>
        /// DpiInitialized stays false until the first ResumeLayout call and is never reset. It
        /// switches MinimumSize and MaximumSize from storing raw values to applying scaled ones.
        /// </summary>
        protected bool DpiInitialized { get; private set; }

        // Odlišíme sa od normálu, preložíme nech nieje to prekrytie
        public void ResumeLayout()
        {
            // This method hides the base ResumeLayout instead of overriding it, so only calls made
            // through a FormBase-typed reference reach it. A call through a Control or Form
            // reference skips the DPI step.
            base.ResumeLayout();

            DpiInitialized = true;
            HandleDpiChange();
        }

        // Odlišíme sa od normálu, preložíme nech nieje to prekrytie
        public void ResumeLayout(bool performLayout)
        {
            base.ResumeLayout(performLayout);

            DpiInitialized = true;
            HandleDpiChange();
        }

        /// <summary>
        /// Re-applies the stored raw size limits through the MinimumSize and MaximumSize setters,
        /// which now scale them by the current factor. The stored originals are scaled each time,
        /// not the already scaled base values, so repeated ResumeLayout calls do not compound: a
        /// raw minimum of 400x300 at factor 1.25 always becomes 500x375. If ScaleControl has not
        /// yet recorded a factor, the default factor is used.
        /// </summary>
        protected void HandleDpiChange()
        {
            try
            {
                if (!DpiInitialized)
                    throw new Exception("Prepočítavanie DPI nebolo inicializované");

                // A stored limit of Size.Empty (0x0) means none was set, so it is skipped and the
                // base value is left as it is.
                if (_originalMinimumSizeBeforeDpiInitialized
                    != Size.Empty)
                {
                    MinimumSize = _originalMinimumSizeBeforeDpiInitialized;
                }

                if (_originalMaximumSizeBeforeDpiInitialized != Size.Empty)
                {
                    MaximumSize = _originalMaximumSizeBeforeDpiInitialized;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba v HandleDpiChange\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Scaling that covers only some bounds, such as location only, leaves the recorded factor
        /// unchanged, because those partial passes do not describe the whole form.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            if (specified == BoundsSpecified.All)
            {
                _currentScaleFactor = factor;
            }
        }

        // Prepisujeme kvôli opakovanému škálovaniu
        private Size _originalMinimumSizeBeforeDpiInitialized = Size.Empty;
        /// <summary>
        /// Minimálna veľkosť okna v aktuálnom škálovaní vzhľadom na DPI displeja
        /// </summary>
        new public Size MinimumSize
        {
            // Before initialization, the getter returns the raw stored value. After it, the getter
            // converts the scaled base value back, so callers always see design-time units. For
            // example, a base minimum of 500x375 at factor 1.25 reads as 400x300.
            get
            {
                if (!DpiInitialized)
                    return _originalMinimumSizeBeforeDpiInitialized;

                return GetDescaledSize(base.MinimumSize);
            }
            set
            {
                // Before initialization, the raw value is both stored for later re-scaling and
                // given to the base as is. After it, the value is treated as design-time units and
                // scaled first, without updating the stored original.
                if (!DpiInitialized)
                {
                    _originalMinimumSizeBeforeDpiInitialized = value;
                    base.MinimumSize = value;
                    return;
                }

                base.MinimumSize = GetScaledSize(value);
            }
        }

        // Prepisujeme kvôli opakovanému škálovaniu
        private Size _originalMaximumSizeBeforeDpiInitialized = Size.Empty;
        /// <summary>
        /// Maximálna veľkosť okna v aktuálnom škálovaní vzhľadom na DPI displeja
        /// </summary>
        new public Size MaximumSize
        {
            // Mirrors MinimumSize. Before initialization, the stored raw value is returned, and
            // after it, the descaled base value.
            get
            {
                if (!DpiInitialized)
                    return _originalMaximumSizeBeforeDpiInitialized;

                return GetDescaledSize(base.MaximumSize);
            }
            set
            {
                // Before initialization, the raw maximum is both remembered and applied unscaled.
                // After it, values are scaled by the current factor.
                if (!DpiInitialized)
                {
                    _originalMaximumSizeBeforeDpiInitialized = value;
                    base.MaximumSize = value;
                    return;
                }

                base.MaximumSize = GetScaledSize(value);
            }
        }

        // Prepisujeme kvôli opakovanému škálovaniu
        /// <summary>
        /// Aktuálna veľkosť okna v aktuálnom škálovaní vzhľadom na DPI displeja
        /// </summary>
        new public Size Size
        {
            // Size passes straight through to the base with no scaling, unlike the min and max
            // limits.
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        /// <summary>
        /// Vráti aktuálne škálovaný bod vzhľadom na DPI displeja (zváčšený)
        /// </summary>
        public Point GetScaledPoint(Point point)
        {
            // Each coordinate is multiplied by the factor and rounded with Math.Round, which by
            // default rounds midpoints to even. For example, X = 3 at factor 1.5 gives 4.5, which
            // rounds to 4, while X = 5 gives 7.5, which rounds to 8.
            return new Point((int)Math.Round(point.X * _currentScaleFactor.Width), (int)Math.Round(point.Y * CurrentScaleFactor.Height));
        }

        /// <summary>
        /// Vráti aktuálne škálovanú veľkosť vzhľadom na DPI displeja (zváčšenú)
        /// </summary>
        public Size GetScaledSize(Size size)
        {
            // The size is treated as a point so that it shares the same rounding as
            // GetScaledPoint: 200x100 at factor 1.5 becomes 300x150.
            return new Size(GetScaledPoint(new Point(size.Width, size.Height)));
        }

        /// <summary>
        /// Vráti aktuálne prehodnotený bod vzhľadom na DPI displeja (zmenšený)
        /// </summary>
        public Point GetDescaledPoint(Point point)
        {
            // Divides by the factor and rounds, so a scale then descale round trip can be off by
            // one. For example, 3 at factor 1.5 scales to 4, and 4 / 1.5 = 2.67 descales to 3.
            return new Point((int)Math.Round(point.X / _currentScaleFactor.Width), (int)Math.Round(point.Y / CurrentScaleFactor.Height));
        }

        /// <summary>
        /// Vráti aktuálne prehodnotenú veľkosť vzhľadom na DPI displeja (zmenšenú)
        /// </summary>
        public Size GetDescaledSize(Size size)
        {
            return new Size(GetDescaledPoint(new Point(size.Width, size.Height)));
        }

        /// <summary>
        /// Vráti aktuálne škálovanú šírku vzhľadom na DPI displeja (zváčšenú)
        /// </summary>
        public int GetScaledWidth(int width)
        {
            // The unused coordinate is zero, so only the needed axis is computed; the same holds
            // for the other single-axis helpers below.
            return GetScaledPoint(new Point(width, 0)).X;
        }

        /// <summary>
        /// Vráti aktuálne škálovanú výšku vzhľadom na DPI displeja (zváčšenú)
        /// </summary>
        public int GetScaledHeight(int height)
        {
            return GetScaledPoint(new Point(0, height)).Y;
        }

        /// <summary>
        /// Vráti aktuálne prehodnotenú šírku vzhľadom na DPI displeja (zmenšenú)
        /// </summary>
        public int GetDescaledWidth(int width)
        {
            return GetDescaledPoint(new Point(width, 0)).X;
        }

        /// <summary>
        /// Vráti aktuálne prehodnotenú výšku vzhľadom na DPI displeja (zmenšenú)
        /// </summary>
        public int GetDescaledHeight(int height)
        {
            return GetDescaledPoint(new Point(0, height)).Y;
        }

        /// <summary>
        /// Maps each hooked control to its interceptor. Only controls that actually got an
        /// interceptor are stored here.
        /// </summary>
        private Dictionary<Control, MessageInterceptor> _interceptors = new Dictionary<Control, MessageInterceptor>();

        /// <summary>
        /// Naviaže odchytávanie správ na kliky na pridanom elemente okna
        /// </summary>
        private void FormBase_ControlAdded(object sender, ControlEventArgs e)
        {
            // The ControlAdded event adapter forwards the new control to the recursive hook below.
            FormBase_ControlAdded(e.Control);
        }

        /// <summary>
        /// Naviaže odchytávanie správ na kliky na pridanom elemente okna
        /// </summary>
        protected void FormBase_ControlAdded(Control addedControl)
        {
            try
            {
                // The key check prevents a second interceptor for a control that is already
                // hooked. Forms are skipped so that MDI children and nested forms are left alone.
                if (_interceptors.ContainsKey(addedControl))
                    return;
                if (addedControl is Form)
                    return;

                // AdvancedGrid is treated as a leaf. Its child controls are not walked and its
                // ControlAdded event is not subscribed, but the grid itself still falls through to
                // receive an interceptor.
                if (!(addedControl is AdvancedGrid))
                {
                    foreach (Control control in addedControl.Controls)
                    {
                        FormBase_ControlAdded(control);
                    }

                    // Subscribing to the child's ControlAdded event means controls added to this
                    // container later are hooked as well, not just the ones present now.
                    MDIx.MainGuiThreadSafeExecution(() =>
                        {
                            addedControl.ControlAdded += FormBase_ControlAdded;
                        });
                }

                // For a ToolStripContainer, only its content panel is walked explicitly; the
                // container itself gets no interceptor.
                if (addedControl is ToolStripContainer)
                {
                    FormBase_ControlAdded(((ToolStripContainer)addedControl).ContentPanel);
                }
                else if (addedControl is Label
                    || addedControl is GroupBox
                    || addedControl is ToolStrip
                    || addedControl is ToolStripPanel
                    || addedControl is ToolStripContentPanel
                    || addedControl is Panel
                    || addedControl is DevExpress.XtraEditors.PanelControl
                    || addedControl is MdiClient
                    || addedControl is AdvancedSplitContainer
                    || addedControl is SplitContainer
                    || addedControl is DevExpress.XtraEditors.SplitContainerControl
                    || addedControl is DevExpress.XtraEditors.SplitGroupPanel
                    || addedControl is ProgressBar
                    || addedControl is DevExpress.XtraEditors.ProgressBarControl
                    || addedControl is DevExpress.XtraEditors.MarqueeProgressBarControl
                    )
                {
                    // These layout and display-only types get no interceptor, so they are never
                    // recorded as the last focused control; their children were already walked
                    // above.
                    return;
                }
                else
                {
                    MDIx.MainGuiThreadSafeExecution(() =>
                        {
                            // The indexer assignment replaces any previous entry. The
                            // MessageReceived handler then records focus changes for this control.
                            _interceptors[addedControl] = new MessageInterceptor(addedControl);
                            _interceptors[addedControl].MessageReceived += FormBase_ControlMessageReceived;
                        });
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri pripájaní interceptora na pridanú komponentu okna\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Holds the control restored when the form regains focus. It is null until a WM_SETFOCUS
        /// message or SelectGuiElement sets it.
        /// </summary>
        private Control _lastFocusedGuiElement = null;

        /// <summary>
        /// Uloží si posledný komponent okna, ktorý dostal focus
        /// </summary>
        protected void FormBase_ControlMessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            try
            {
                // Only WM_SETFOCUS messages are used, and a Form receiving focus is ignored, so
                // the stored element is always an inner control.
                if ((WindowsMessages)message.Msg == WindowsMessages.WM_SETFOCUS
                    && !(spiedControl is Form))
                {
                    _lastFocusedGuiElement = spiedControl;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri spracovávaní správy pre komponentu okna\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Vráti focus na posledný komponent okna, ktorý ho mal
        /// </summary>
        protected void FormBase_GotFocus(object sender, EventArgs e)
        {
            // Regaining focus forces the stored control to be selected even when this form is not
            // the MDI parent's active control.
            FocusLastFocusedGuiElement();
        }

        /// <summary>
        /// Vráti focus na posledný komponent okna, ktorý ho mal
        /// </summary>
        public void FocusLastFocusedGuiElement()
        {
            // With nothing recorded yet, the call does nothing.
            if (_lastFocusedGuiElement != null)
                SelectGuiElement(_lastFocusedGuiElement, true);
        }

        /// <summary>
        /// Nastaví fokus na komponent okna
        /// </summary>
        /// <param name="guiElement"></param>
        protected void SelectGuiElement(Control guiElement)
        {
            // The unforced overload selects the element only when this form is the MDI parent's
            // active control.
            SelectGuiElement(guiElement, false);
        }

        /// <summary>
        /// Nastaví fokus na komponent okna, ak je parameter forceSelection true, tak sa fokus nastaví v každom prípade
        /// </summary>
        /// <param name="guiElement"></param>
        protected void SelectGuiElement(Control guiElement, bool forceSelection)
        {
            try
            {
                // The check against MDIx.MdiParent.ActiveControl runs outside the thread-routed
                // block.
                if (MDIx.MdiParent.ActiveControl != this && !forceSelection)
                    return;

                MDIx.MainGuiThreadSafeExecution(() =>
                    {
                        // Grid controls get FocusGrid with the force flag passed through, and all
                        // other controls become the form's ActiveControl.
                        if (guiElement is AdvancedGrid)
                        {
                            ((AdvancedGrid)guiElement).FocusGrid(forceSelection);
                        }
                        else if (guiElement is AdvancedGridWithLabel)
                        {
                            ((AdvancedGridWithLabel)guiElement).FocusGrid(forceSelection);
                        }
                        else
                        {
                            ActiveControl = guiElement;
                        }
                    });

                // The element is remembered even when focus went through FocusGrid, so the next
                // GotFocus returns to it.
                _lastFocusedGuiElement = guiElement;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri označovaní resp. aktivovaní komponenty okna\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Reinicializuje focus na okne, teda hľadá práve have focus prvok a nastaviť mu focus
        /// </summary>
        protected virtual void ResetTabFocus()
        {
            // Starts the descent from the form itself.
            ResetTabFocus(this);
        }

        /// <summary>
        /// Reinicializuje focus na kontainerovom elemente okna
        /// </summary>
        protected virtual void ResetTabFocus(ContainerControl control)
        {
            try
            {
                // The null check covers recursive calls as well, although ActiveControl is cast
                // only after an is check.
                if (control == null)
                    throw new Exception("Nebol zadaný žiaden kontainerový element");

                // When a level has no active control, focus goes to its lowest-TabIndex element.
                if (control.ActiveControl == null)  // asi nebolo nastavené žiadne elemento, treba nastaviť
                {
                    SetFocusToFirstElement(control);
                }
                else if (control.ActiveControl is ContainerControl && !((ContainerControl)control.ActiveControl is IMetaComponent) && !(control.ActiveControl is IMultipleComponent))
                {
                    // The method descends through nested containers along the ActiveControl chain
                    // and stops at IMetaComponent or IMultipleComponent controls, which are
                    // treated as one unit.
                    ResetTabFocus((ContainerControl)control.ActiveControl);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri reinicializácii focusu elementov\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Nastaví focus na prvý kontrol na zvolenom kontainero
        /// </summary>
        protected virtual void SetFocusToFirstElement(ContainerControl control)
        {
            // Containers whose parent is an IMultipleComponent are left alone, so no focus is set
            // inside them.
            if (!(control.Parent is IMultipleComponent))
                SetFocusToFirstElement(control.Controls);
        }

        /// <summary>
        /// Nastaví focus na prvý element zo zberu elementov
        /// </summary>
        protected virtual void SetFocusToFirstElement(Control.ControlCollection controlCollection)
        {
            try
            {
                // An empty collection leaves focus unchanged.
                if (controlCollection.Count == 0)
                    return;

                Dictionary<Control, int> orderedElements = new Dictionary<Control, int>();

                foreach (Control control in controlCollection)
                {
                    orderedElements.Add(control, control.TabIndex);
                }

                // The controls are sorted by TabIndex ascending. For example, indexes 2, 0 and 1
                // give the control with 0 first. List.Sort is not stable, so among equal TabIndex
                // values, which control comes first is not fixed.
                List<KeyValuePair<Control, int>> orderedPairs = orderedElements.ToList();
                orderedPairs.Sort(delegate (KeyValuePair<Control, int> pair1, KeyValuePair<Control, int> pair2)
                {
                    return pair1.Value.CompareTo(pair2.Value);
                });

                Control controlToSelect = orderedPairs[0].Key;

                // A nested ContainerControl is entered through the ContainerControl overload,
                // which also applies its IMultipleComponent parent check, while Panel, GroupBox
                // and TabControl go straight to their children.
                if (controlToSelect is ContainerControl && !(controlToSelect is IMetaComponent) && !(controlToSelect is IMultipleComponent))
                {
                    SetFocusToFirstElement((ContainerControl)controlToSelect);
                }
                else if ((controlToSelect is Panel || controlToSelect is GroupBox || controlToSelect is TabControl)
                    && !(controlToSelect is IMetaComponent) && !(controlToSelect is IMultipleComponent))
                {
                    SetFocusToFirstElement(controlToSelect.Controls);
                }
                else
                {
                    // TabStop is turned on before selection so that the chosen control can take
                    // tab focus. It stays on even if the unforced SelectGuiElement then returns
                    // early because the form is not active.
                    MDIx.MainGuiThreadSafeExecution(() =>
                        {
                            controlToSelect.TabStop = true;
                        });
                    SelectGuiElement(controlToSelect);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní focusu na prvý element vo zvolenom kontaineri\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Urobí opravu focusu pri zobrazení okna (focus sa musí nastaviť na prvý existujúci tab stops element)
        /// </summary>
        protected virtual void MakeFocusCorrection()
        {
            try
            {
                // Nothing is corrected when the form has no active control.
                if (ActiveControl != null)
                {
                    Control focusedControl = ActiveControl.GetFocusedControl();

                    if (focusedControl != null && !focusedControl.TabStop)
                        MDIx.MainGuiThreadSafeExecution(() =>
                            {
                                // When the focused control is not a tab stop, focus moves forward
                                // to the next tab-stop control, including nested ones and wrapping
                                // around to the start.
                                this.SelectNextControl(focusedControl, true, true, true, true);
                            });
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri nastavovaní focusu pri zobrazení okna\n\n" + e.Message);
            }
        }

        public virtual bool Initialized { get; set; }
        public virtual bool IsShowFormRunning { get; set; }
        public virtual bool IsShowFormCompleted { get; set; }

        /// <summary>
        /// Initialized is set before the handlers run, so subscribers see the form as initialized.
        /// </summary>
        public virtual void OnInitCompleted()
        {
            Initialized = true;
            if (InitCompleted != null)
                InitCompleted(this, null);
        }

        /// <summary>
        /// The worker-thread variant sets the same flag but raises its own event, so UI and worker
        /// subscribers are notified separately.
        /// </summary>
        public virtual void WorkerThreadOnInitCompleted()
        {
            Initialized = true;
            if (WorkerThreadInitCompleted != null)
                WorkerThreadInitCompleted(this, null);
        }

        /// <summary>
        /// The started and completed flags are always set as a pair: Started sets running to true
        /// and completed to false, and Completed reverses both.
        /// </summary>
        public virtual void OnShowFormStarted()
        {
            IsShowFormRunning = true;
            IsShowFormCompleted = false;

            if (ShowFormStarted != null)
                ShowFormStarted(this, null);
        }

        public virtual void WorkerThreadOnShowFormStarted()
        {
            IsShowFormRunning = true;
            IsShowFormCompleted = false;

            if (WorkerThreadShowFormStarted != null)
                WorkerThreadShowFormStarted(this, null);
        }

        public virtual void OnShowFormCompleted()
        {
            IsShowFormRunning = false;
            IsShowFormCompleted = true;

            if (ShowFormCompleted != null)
                ShowFormCompleted(this, null);
        }

        /// <summary>
        /// The worker-thread counterpart of OnShowFormCompleted leaves the flags in the same state
        /// but raises the worker-specific event.
        /// </summary>
        public virtual void WorkerThreadOnShowFormCompleted()
        {
            IsShowFormRunning = false;
            IsShowFormCompleted = true;

            if (WorkerThreadShowFormCompleted != null)
                WorkerThreadShowFormCompleted(this, null);
        }

        public virtual void OnNewRecordSaved()
        {
            if (NewRecordSaved != null)
                NewRecordSaved(this, null);
        }

        /// <summary>
        /// IsClosing and IsClosed are set by the closing handlers and reset in the constructor;
        /// subclasses may also set them.
        /// </summary>
        public bool IsClosing { get; protected set; }
        public bool IsClosed { get; protected set; }

        protected override void Dispose(bool disposing)
        {
            // Disposing the components container and the base form both happen inside the
            // thread-routed delegate.
            MDIx.MainGuiThreadSafeExecution(() =>
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }
    }
}
