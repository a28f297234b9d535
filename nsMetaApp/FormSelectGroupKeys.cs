/*
 * Shows the group-type keys of a MetaElement as a checklist, lets the user pick which apply, and
 * hands the picked keys back. Init must run first: it takes the element from initParameters[0],
 * sets sorting and single or multiple selection from its AdvancedGridWithLabel GUI element, and
 * lists the key names. ShowData then checks the names found in the passed MetaGroupKeys, and
 * ReturnValue builds a new MetaGroupKeys from the checked names. ShowData and the list's
 * first-check and last-uncheck events keep Save enabled only while something is checked. Enter and
 * Escape call the Save and Cancel handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using nsCommon.MDI;
using nsComponents;
using nsInterfaces;
using nsMetaObjects;
using nsEnums;

namespace nsMetaApp
{
    public partial class FormSelectGroupKeys:
        nsComponents.Forms.FormBase,
        IModalForm,
        IForm,
        IImplicitModalForm
    {
        /* ================================================================================ */

        public FormSelectGroupKeys()
        {
            InitializeComponent();
        }

        /* ================================================================================ */

        private MetaGroupKeys _groupKeys = null;

        /* ================================================================================ */

        public override void Init(object[] initParameters)
        {
            // Layout is held back while the icon and list are set up; ResumeLayout(false) resumes
            // it without forcing an immediate layout pass.
            SuspendLayout();

            SetIcon(MDI.DefaultChildWindowIcon);

            // The cast and index sit outside InitData's try, so an empty array or a
            // non-MetaElement first parameter fails here without the wrapped message.
            InitData((MetaElement)initParameters[0]);

            ResumeLayout(false);
        }

        /* ................................................................................ */

        private void InitData(MetaElement element)
        {
            try
            {
                // A missing GUI element fails the whole init. A GUI element that is not an
                // AdvancedGridWithLabel skips both switches, so the list box keeps its own sorting
                // and selection settings.
                if (element.GuiElement == null)
                    throw new Exception("Elementu nie je priradený žiaden GUI-element");

                if (element.GuiElement is AdvancedGridWithLabel)
                {
                    switch (((AdvancedGridWithLabel)element.GuiElement).GroupListSortMode)
                    {
                        // An unset sort mode (None) is treated like Alphabetical.
                        case GroupKeysListSortMode.None:
                        case GroupKeysListSortMode.Alphabetical:
                            _advancedCheckedListBoxGroups.IsSortedAlphabetically = true;
                            break;

                        // Indexed turns alphabetical sorting off, so the list can keep the
                        // OrderIndex order in which names are added below.
                        case GroupKeysListSortMode.Indexed:
                            _advancedCheckedListBoxGroups.IsSortedAlphabetically = false;
                            break;

                        default:
                            throw new Exception("Neznámy spôsob zoraďovania zoznamu skupín");
                    }

                    switch (((AdvancedGridWithLabel)element.GuiElement).GroupListSelectionMode)
                    {
                        // An unset selection mode (None) falls back to multiple selection.
                        case GroupKeysListSelectionMode.None:
                        case GroupKeysListSelectionMode.Multiple:
                            _advancedCheckedListBoxGroups.UniqueSelection = false;
                            break;

                        case GroupKeysListSelectionMode.Unique:
                            _advancedCheckedListBoxGroups.UniqueSelection = true;
                            break;

                        default:
                            throw new Exception("Neznáma možnosť voľby skupín");
                    }
                }

                // ShowData and ReturnValue both read this reference to map names back to key
                // objects, so either one fails if it runs before Init.
                _groupKeys = element.GroupKeys;

                // Only Group-type keys are listed, ordered by OrderIndex; keys with OrderIndex 2,
                // 0, 1 are added in the order 0, 1, 2.
                foreach (MetaGroupKey groupKey in (from mgk in _groupKeys.Cast<MetaGroupKey>() where mgk.Type == EGKType.Group orderby mgk.OrderIndex select mgk))
                {
                    // The name is the only link between a list item and its key, so a second key
                    // with the same name throws instead of being added.
                    if (!(_advancedCheckedListBoxGroups.Items.Contains(groupKey.Name)))
                    {
                        _advancedCheckedListBoxGroups.Items.Add(groupKey.Name);
                    }
                    else
                        throw new Exception("Názov inicializovanej kombinácie kľúčov sa už v zozname nachádza." + 
                            "\nNie je povolené pridať do zoznamu dve kombinácie skupín kľúčov s rovnakým názvom.");
                }
            }
            catch (Exception e)
            {
                // Only the inner message is kept, appended after a blank line to this context
                // text.
                throw new Exception("Chyba pri inicializácii okna s označovanými kombináciami skupín a kľúčov" +
                    "\n\n" + e.Message);
            }
        }

        /* ================================================================================ */

        public override bool Initialized { get; set; }

        /// <summary>
        /// RecordId is always -1 and FormDataChanged always false, so callers see no record id and
        /// no pending changes from this form.
        /// </summary>
        public override int RecordId { get { return -1; } }

        [Browsable(false)]
        public override bool RecordDeleted { get; set; }

        [Browsable(false)]
        public override bool FormDataChanged { get { return false; } }

        /* ================================================================================ */

        public override void ShowData(int recordId, object info)
        {
            try
            {
                // A null info leaves every check state as it is and only recomputes the Save
                // button.
                if (info != null)
                {
                    MetaGroupKeys currentGroupKeys = (MetaGroupKeys)info;

                    // The loop goes over all of the element's keys, not over info, so every listed
                    // group is set: checked when currentGroupKeys.Contains reports the key,
                    // unchecked otherwise.
                    foreach (MetaGroupKey groupKey in _groupKeys.Cast<MetaGroupKey>())
                    {
                        if (groupKey.Type == EGKType.Group)
                        {
                            // This guards against a Group key that Init did not list, since
                            // IndexOf would otherwise return -1.
                            if (!(_advancedCheckedListBoxGroups.Items.Contains(groupKey.Name)))
                                throw new Exception("Označovaná kombinácia kľúčov nebola nájdená (prevdepodobne nebola inicializovaná)");

                            _advancedCheckedListBoxGroups.SetItemChecked(_advancedCheckedListBoxGroups.Items.IndexOf(groupKey.Name), currentGroupKeys.Contains(groupKey));
                        }
                    }
                }

                MDI.MainGuiThreadSafeExecution(delegate
                {
                    // This uses the final check count; with 0 checked items Save is disabled, with
                    // 1 or more it is enabled.
                    _toolStripButtonSave.Enabled = (_advancedCheckedListBoxGroups.CheckedItems.Count > 0);
                });
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri zobrazovaní označenia kombinácií skupín a kľúčov" +
                    "\n\n" + e.Message);
            }
        }

        /* ================================================================================ */

        public object ReturnValue
        {
            get
            {
                try
                {
                    // A new collection is built on each read. It holds the key objects from
                    // _groupKeys in their stored order, not in the list's display order.
                    MetaGroupKeys returnGroupKeys = new MetaGroupKeys();

                    foreach (MetaGroupKey groupKey in _groupKeys.Cast<MetaGroupKey>())
                    {
                        // The match is by name against CheckedItems, the same link that Init and
                        // ShowData use.
                        if ((groupKey.Type == EGKType.Group) && (_advancedCheckedListBoxGroups.CheckedItems.Contains(groupKey.Name)))
                        {
                            returnGroupKeys.Add(groupKey);
                        }
                    }

                    return returnGroupKeys;
                }
                catch (Exception e)
                {
                    throw new Exception("Chyba pri generovaní návratovej hodnoty podľa označenia kombinácií skupín a kľúčov" +
                        "\n\n" + e.Message);
                }
            }
        }

        /* ================================================================================ */

        private void _toolStripButtonSave_Click(object sender, EventArgs e)
        {
            try
            {
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    // DialogResult is set before Close so the modal caller reads OK once the form
                    // closes.
                    DialogResult = DialogResult.OK;
                    Close();
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri potvrdení voľby skupín" + "\n\n" + ex.Message);
            }
        }

        /* ................................................................................ */

        private void _toolStripButtonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    // Cancel is set the same way, so the caller can tell it from OK after Close.
                    DialogResult = DialogResult.Cancel;
                    Close();
                });
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri stornovaní voľby skupín" + "\n\n" + ex.Message);
            }
        }

        /* ................................................................................ */

        private void AdvancedCheckedListBoxGroups_FirstItemChecking(AdvancedCheckedListBox advancedCheckedListBox)
        {
            // This fires when the checked count goes from 0 to 1, making Save available.
            _toolStripButtonSave.Enabled = true;
        }

        /* ................................................................................ */

        private void AdvancedCheckedListBoxGroups_LastItemUnchecking(AdvancedCheckedListBox advancedCheckedListBox)
        {
            // This fires when the last checked item is cleared, so an empty selection cannot be
            // confirmed by the button.
            _toolStripButtonSave.Enabled = false;
        }

        /* ================================================================================ */

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.Enter:
                    case Keys.Enter:
                        // Enter and Ctrl+Enter confirm only while Save is enabled, so the keyboard
                        // follows the same rule as the button.
                        if (_toolStripButtonSave.Enabled)
                            _toolStripButtonSave_Click(this, null);
                        break;

                    case Keys.Escape:
                        // Escape cancels unconditionally, with no check on the selection.
                        _toolStripButtonCancel_Click(this, null);
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy" + "\n\n" + e.Message);
            }

            // The base handler still runs after these keys are handled.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /* ================================================================================ */
    }
}
