/*
 * Links a dependent form, identified by a name plus a postfix, to a control that shows related
 * data, so the control can be reloaded on behalf of a child form. ReloadReferencingControl returns
 * early when reloading is blocked or the application is shutting down. Otherwise it opens an
 * application-log operation, picks a reload call from the control's concrete type, and closes the
 * log operation in a finally block. For grids and button-equipped combo boxes,
 * ReferencingControlReloadLastNewRecordKeyValue decides whether the reload repositions on the
 * control's last new record key. Equality and hashing let instances be compared and looked up by
 * form name, postfix and control.
 */
using System;
using System.Windows.Forms;

using nsAppObjects;
using nsComponents;
using nsInterfaces;
using nsEnums;


namespace nsCommon.MDI
{
    public class FormDependency : IEquatable<FormDependency>
    {
        private string _formName;
        private string _formNamePostfix;
        private Control _referencingControl;

        /// <summary>
        /// When true, ReloadReferencingControl returns immediately, before anything is logged or
        /// reloaded.
        /// </summary>
        private bool _referencingControlReloadBlocked;

        private bool _dependentFormCloseBlocked;


        public FormDependency(string dependentFormName, string dependentFormNamePostfix, Control referencingControl)
        {
            _formName = dependentFormName;
            _formNamePostfix = dependentFormNamePostfix;
            _referencingControl = referencingControl;
        }


        /// <summary>
        /// Any exception raised inside, including the ones thrown for unsupported controls, reaches
        /// the caller as a new Exception whose message is a fixed prefix followed by the original
        /// message.
        /// </summary>
        public void ReloadReferencingControl(IForm childForm)
        {
            try
            {
                if (_referencingControlReloadBlocked) { return; }

                // This check also comes before the log operation is started, so a skipped reload
                // leaves no log entry.
                if (ThisApplication.IsShuttingDown) { return; }

                // Each identifier falls back when the object lacks the needed type: -1 for element
                // ids, an empty string for the form caption, and the control's Name when it has no
                // label.
                int operationId = AppData.AppLog.StartOperation(
                    (childForm is IMetaForm ? ((IMetaForm)childForm).WindowElementId : -1),
                    (childForm is Form ? ((Form)childForm).Text : string.Empty),
                    (_referencingControl is IMetaComponent ? ((IMetaComponent)_referencingControl).ElementId : -1),
                    (_referencingControl is ControlWithLabel ? ((ControlWithLabel)_referencingControl).Label.Text : _referencingControl.Name),
                    AppLogOperationType.DataRefresh,
                    AppLogOperationInfo.None);

                // The finally block guarantees the log operation opened above is ended, whether
                // the reload succeeds or throws.
                try
                {

                    // The type checks run in order and the first match wins, so a control matching
                    // several branches is reloaded by the earliest one.
                    if (_referencingControl is AdvancedGrid)
                    {
                        AdvancedGrid advancedGridReferencingControlReloaded = (AdvancedGrid)_referencingControl;

                        // This helper throws if the grid does not implement INewRecordInsertable,
                        // so this branch requires that interface.
                        if (ReferencingControlReloadLastNewRecordKeyValue(childForm))
                        {
                            advancedGridReferencingControlReloaded.Reload(advancedGridReferencingControlReloaded.LastNewRecordKeyValue);
                        }
                        else
                        {
                            advancedGridReferencingControlReloaded.Reload();
                        }
                    }
                    else if (_referencingControl is AdvancedGridWithLabel)
                    {
                        AdvancedGridWithLabel advancedGridWithLabelReferencingControlReloaded = (AdvancedGridWithLabel)_referencingControl;

                        if (ReferencingControlReloadLastNewRecordKeyValue(childForm))
                        {
                            advancedGridWithLabelReferencingControlReloaded.Reload(advancedGridWithLabelReferencingControlReloaded.LastNewRecordKeyValue);
                        }
                        else
                        {
                            advancedGridWithLabelReferencingControlReloaded.Reload();
                        }
                    }
                    else if (_referencingControl is AdvancedComboBox)
                    {
                        // Combo boxes of this type always reload without repositioning, and the
                        // helper is not consulted.
                        AdvancedComboBox advancedComboBoxReferencingControlReloaded = (AdvancedComboBox)_referencingControl;

                        advancedComboBoxReferencingControlReloaded.Reload();
                    }
                    else if (_referencingControl is AdvancedComboBoxWithButtons)
                    {
                        AdvancedComboBoxWithButtons advancedComboBoxWithButtonsReferencingControlReloaded = (AdvancedComboBoxWithButtons)_referencingControl;

                        // The Reload calls go through ControlWithButtons, using its Reload
                        // overloads and its LastNewRecordKeyValue.
                        if (ReferencingControlReloadLastNewRecordKeyValue(childForm))
                        {
                            ((ControlWithButtons)advancedComboBoxWithButtonsReferencingControlReloaded).Reload(((ControlWithButtons)advancedComboBoxWithButtonsReferencingControlReloaded).LastNewRecordKeyValue);
                        }
                        else
                        {
                            ((ControlWithButtons)advancedComboBoxWithButtonsReferencingControlReloaded).Reload();
                        }
                    }
                    else if (_referencingControl is ComboBox)
                    {
                        ComboBox comboBoxReferencingControlReloaded = (ComboBox)_referencingControl;

                        comboBoxReferencingControlReloaded.Reload();
                    }
                    else if (_referencingControl is ComboBoxWithButtons)
                    {
                        ComboBoxWithButtons comboBoxWithButtonsReferencingControlReloaded = (ComboBoxWithButtons)_referencingControl;

                        if (ReferencingControlReloadLastNewRecordKeyValue(childForm))
                        {
                            ((ControlWithButtons)comboBoxWithButtonsReferencingControlReloaded).Reload(((ControlWithButtons)comboBoxWithButtonsReferencingControlReloaded).LastNewRecordKeyValue);
                        }
                        else
                        {
                            ((ControlWithButtons)comboBoxWithButtonsReferencingControlReloaded).Reload();
                        }
                    }
                    else if (_referencingControl is IMetaComponentRef)
                    {
                        // The interface is tested first, so the helper, which throws for controls
                        // without INewRecordInsertable, is only reached for controls that
                        // implement it. Other references fall back to a plain Reload.
                        if ((_referencingControl is INewRecordInsertable) && ReferencingControlReloadLastNewRecordKeyValue(childForm))
                        {
                            ((INewRecordInsertable)_referencingControl).Reload(((INewRecordInsertable)_referencingControl).LastNewRecordKeyValue);
                        }
                        else
                        {
                            ((IMetaComponentRef)_referencingControl).Reload();
                        }
                    }
                    else
                    {
                        // Any control type not handled above ends up here. The error then passes
                        // through the finally block and is wrapped by the outer catch.
                        throw new Exception("Daný GUI element nemá implementovanú automatickú obnovu dát");
                    }

                }
                finally
                {
                    AppData.AppLog.EndOperation(operationId);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri obnove dát referencujúceho GUI elementu v rámci obsluhy závislosti okien.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns true when the control's last new record key identifies the record the child form
        /// works on. Example: a key of 42 with childForm.RecordId 42 gives true. A key of 42 with
        /// RecordId 7 gives true only if OpenNewRecord is false and the child is an IMetaForm whose
        /// ParentData has IsNewRefRecordId set and RefRecordId equal to 42.
        /// </summary>
        private bool ReferencingControlReloadLastNewRecordKeyValue(IForm childForm)
        {
            INewRecordInsertable referencingControlNewRecordInsertable;

            if (!(_referencingControl is INewRecordInsertable))
            {
                throw new Exception("GUI-element, ktorého dáta majú byť obnovené, neimplementuje rozhranie INewRecordInsertable");
            }

            referencingControlNewRecordInsertable = (INewRecordInsertable)_referencingControl;

            int referencingControlNewRecordInsertableLastNewRecordKeyValue;

            // Only a boxed Int32 qualifies. A null key, or a key of any other type such as a long
            // or a string, falls through to false.
            if ((referencingControlNewRecordInsertable.LastNewRecordKeyValue != null) && (referencingControlNewRecordInsertable.LastNewRecordKeyValue is Int32))
            {
                referencingControlNewRecordInsertableLastNewRecordKeyValue = Convert.ToInt32(referencingControlNewRecordInsertable.LastNewRecordKeyValue);

                // A key of -1 never triggers repositioning.
                if (referencingControlNewRecordInsertableLastNewRecordKeyValue != -1)
                {
                    return ((referencingControlNewRecordInsertableLastNewRecordKeyValue == childForm.RecordId)
                        || ((!referencingControlNewRecordInsertable.OpenNewRecord) && ((childForm is IMetaForm) && (((IMetaForm)childForm).ParentData.IsNewRefRecordId) && (referencingControlNewRecordInsertableLastNewRecordKeyValue == ((IMetaForm)childForm).ParentData.RefRecordId))));
                }
            }

            return false;
        }

        /// <summary>
        /// These setters change fields that feed GetHashCode and Equals. Changing them while an
        /// instance sits in a hash-based collection changes how it is found there.
        /// </summary>
        public string DependentFormName { get { return _formName; } set { _formName = value; } }

        public string DependentFormNamePostfix { get { return _formNamePostfix; } set { _formNamePostfix = value; } }

        public Control ReferencingControl { get { return _referencingControl; } set { _referencingControl = value; } }

        public bool ReferencingControlReloadBlocked { get { return _referencingControlReloadBlocked; } set { _referencingControlReloadBlocked = value; } }

        public bool DependentFormCloseBlocked { get { return _dependentFormCloseBlocked; } set { _dependentFormCloseBlocked = value; } }


        /// <summary>
        /// Combines the hash of the name-and-postfix concatenation with the control's own hash. A
        /// null name or postfix concatenates as an empty string, and a null control throws.
        /// </summary>
        public override int GetHashCode()
        {
            return (_formName + _formNamePostfix).GetHashCode() 
                ^ _referencingControl.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is FormDependency))
            {
                return false;
            }

            return Equals((FormDependency)obj);
        }

        /// <summary>
        /// Two dependencies are equal when their form names and postfixes match and their controls
        /// have the same Name. ReferencingControl must be non-null on both sides.
        /// </summary>
        public bool Equals(FormDependency formDependency)
        {
            // The cast to object forces a reference comparison instead of calling the overloaded
            // == operator.
            if ((object)formDependency == null)
            {
                return false;
            }

            return ((_formName == formDependency.DependentFormName) && (_formNamePostfix == formDependency.DependentFormNamePostfix) && (_referencingControl.Name == formDependency.ReferencingControl.Name));
        }

        public static bool operator ==(FormDependency a, FormDependency b)
        {
            // This also covers both operands being null, which counts as equal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts keep these null tests from calling this operator again, which would
            // recurse endlessly.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(FormDependency a, FormDependency b)
        {
            return !(a == b);
        }

    }
}
