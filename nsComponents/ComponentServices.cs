/*
 * Extension and helper methods used by the combo box and grid components: they switch controls and
 * DevExpress editor items between editable and read-only, forward intercepted window messages to
 * the form that hosts a control, and evaluate combo box selections against a DataTable. Every
 * change to control state and the read of a grid column's ReadOnly flag go through
 * MDIx.MainGuiThreadSafeExecution. The selection helpers treat null and -1 as "nothing selected",
 * the same -1 that ComboBoxExtensions assigns as a fallback SelectedValue.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using nsCommon;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;
using nsInterfaces;
using nsEnums;

namespace nsComponents
{
    public static class ComponentServices
    {
        public static void SetReadOnly(this Control control, bool isReadOnly)
        {
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    // Read-only is shown by a Gainsboro background and by disabling the control,
                    // so a read-only control also stops taking input and focus.
                    control.BackColor = (isReadOnly) ? Color.Gainsboro : Color.White;
                    control.Enabled = !isReadOnly;
                }
            );
        }

        public static void SetReadOnly(this AdvancedGridColumn control, bool isReadOnly)
        {
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    control.ReadOnly = isReadOnly;
                }
            );
        }

        public static bool IsReadOnly(this AdvancedGridColumn control)
        {
            // Starts as false and is overwritten only inside the delegate, so false is returned if
            // the delegate has not run by the time the method returns.
            bool returnValue = false;

            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    returnValue = control.ReadOnly;
                }
            );

            return returnValue;
        }

        public static void SetReadOnly(this DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit controlProperties, bool isReadOnly)
        {
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    controlProperties.ReadOnly = isReadOnly;
                    // Only the first button of the editor is switched, so the item must have at
                    // least one button or the indexer throws.
                    controlProperties.Buttons[0].Enabled = !isReadOnly;
                }
            );
        }

        public static bool IsReadOnly(this DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit controlProperties)
        {
            return controlProperties.ReadOnly;
        }

        public static void GuiElementMessageInterceptor_MessageReceived(Control currentControl, MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            try
            {
                // Messages go to the IMetaCreatorForm the control sits in, else to its meta window
                // (Ctrl+Enter and Esc with the caret in a field).
                IMetaCreatorForm parentForm = currentControl.ItselfOrParent<IMetaCreatorForm>();

                if (parentForm != null)
                    if (parentForm is IMetaCreatorForm)
                        parentForm.GuiElementMessageInterceptor_MessageReceived(sender, currentControl, ref message);

                // A meta form is looked up only when no IMetaCreatorForm was found, so at most one
                // of the two handlers receives each message; the message is passed by ref, so the
                // handler may change it for the interceptor.
                IMetaForm metaForm = (parentForm == null) ? currentControl.ItselfOrParent<IMetaForm>() : null;

                if (metaForm != null)
                    metaForm.GuiElementMessageInterceptor_MessageReceived(sender, currentControl, ref message);
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri volaní handlera rodičovského okna z dôvodu preposielania správ\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// Returns false when the key is null or empty, the table is null, or the value is null or
        /// DBNull; otherwise it scans the rows and stops at the first match.
        /// </summary>
        public static bool IsValuePresent(object value, DataTable dataTable, string key)
        {
            try
            {
                bool returnValue = false;

                if (!String.IsNullOrEmpty(key))
                {
                    if (dataTable != null)
                    {
                        if (value != null)
                        {
                            if (value != DBNull.Value)
                            {
                                // Values are compared as strings, so an int 5 matches a long or
                                // string "5" in the key column, and a DBNull cell (which formats
                                // as an empty string) never matches a non-empty value.
                                string stringValue = value.ToString();

                                foreach (DataRow row in dataTable.Rows)
                                    if (row[key].ToString() == stringValue)
                                    {
                                        returnValue = true;
                                        break;
                                    }
                            }
                        }
                    }
                }

                return returnValue;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri zisťovaní prítomnosti hodnoty v dátovom zdroji\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// True only when a last value exists and either the requested key differs from the current
        /// selection or the key is not in the table. Example: request 7, selection 7, and 7 present
        /// in the table gives false; if 7 is missing from the table it gives true. Two ints are
        /// compared numerically, and any other pair with object.Equals.
        /// </summary>
        public static bool IsNeededToReturnLastValueAfterReload(object recordKeyValueToSelect, object selectedValue, object lastSelectedValue, DataTable sourceTable, string key)
        {
            return
            (
                lastSelectedValue != null &&
                (
                    ((recordKeyValueToSelect is int) && (selectedValue is int) ? (System.Convert.ToInt32(recordKeyValueToSelect) != System.Convert.ToInt32(selectedValue)) : !object.Equals(recordKeyValueToSelect, selectedValue)) ||
                    (!IsValuePresent(recordKeyValueToSelect, sourceTable, key))
                )
            );
        }

        public static void SetSelectedValue(this ComboBox comboBox, object value)
        {
            try
            {
                if (value == null)
                {
                    comboBox.ResetText();

                    // The assignment is repeated until SelectedIndex actually reads -1 rather than
                    // being done once.
                    while (comboBox.SelectedIndex != -1)
                        comboBox.SelectedIndex = -1;
                }
                else
                    comboBox.SelectedValue = value;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri nastavovaní hodnoty ComboBoxu" + exc.Message);
            }
        }


        public static bool HasComboBoxDataDefined(object selectedValue)
        {
            try
            {
                // The comparison is on strings, so an int -1, a long -1 and the string "-1" all
                // count as no selection.
                return (selectedValue != null) && (selectedValue.ToString() != (-1).ToString());
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri vyhodnocovaní, či je v comboboxe zvolená nejaká hodnota" + exc.Message);
            }
        }
    }
}
