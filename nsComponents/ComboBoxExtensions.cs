using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using nsCommon;
using nsCommon.MDI.Threads;

namespace nsComponents
{
    public static class ComboBoxExtensions
    {
        #region "Delegáty"
        public delegate void ReloadRequestHandler(ComboBox sender);
        #endregion

        #region "Premenné"
        /// <summary>
        /// Keyed by ComboBox instance; entries are removed on Disposed so disposed boxes are not
        /// held.
        /// </summary>
        private static Dictionary<Object, ReloadRequestHandler> _reloadRequestHandlers = new Dictionary<object, ReloadRequestHandler>();
        #endregion

        #region "Obsluha udalostí"
        #region "Obnovenie dát"
        /// <summary>
        /// Požiadavka na obnovenie dát
        /// </summary>
        /// <param name="comboBox">comboBox, ktorý požaduje obnovenie dát</param>
        public static void Reload(this ComboBox comboBox)
        {
            // No handler registered means Reload does nothing.
            if (_reloadRequestHandlers.ContainsKey(comboBox))
                _reloadRequestHandlers[comboBox](comboBox);
        }

        /// <summary>
        /// Požiadavka na obnovenie dát
        /// </summary>
        /// <param name="comboBox">comboBox, ktorý požaduje obnovenie dát</param>
        /// <param name="recordKeyValueToSelect">hodnota, ktorá má byť presne vybraná</param>
        public static void Reload(this ComboBox comboBox, Object recordKeyValueToSelect)
        {
            try
            {
                comboBox.Reload();
                // Set after reload so the value is looked up in the fresh data; a value not found
                // there leaves no selection.
                comboBox.SelectedValue = recordKeyValueToSelect;
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri obnove dát so zadanou hodnotou kľúča záznamu\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// Nastaví handler pre obnovenie dát v comboBoxe
        /// </summary>
        /// <param name="comboBox">comboBox, ktorý požaduje obnovenie dát</param>
        /// <param name="handler">Handler pre obnovenie dát</param>
        public static void SetHandlerToReloadRequestEvent(this ComboBox comboBox, ReloadRequestHandler handler)
        {            
            // Re-registering replaces the handler, but the Disposed handler is attached again each
            // call, so cleanup runs once per call.
            _reloadRequestHandlers[comboBox] = handler;

            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    comboBox.Disposed += new EventHandler(comboBox_Disposed);
                }
            );
        }

        /// <summary>
        /// Nastaví handler pre obnovenie dát v comboBoxe
        /// </summary>
        /// <param name="comboBox">comboBox, ktorý požaduje obnovenie dát</param>
        /// <param name="handler">Handler pre obnovenie dát</param>
        public static void SetHandlerToReloadRequestEvent(this ComboBoxWithButtons comboBox, ReloadRequestHandler handler)
        {
            SetHandlerToReloadRequestEvent(comboBox.ComboBox, handler);
        }
        #endregion

        #region "Uvoľnenie prostriedkov"
        private static void comboBox_Disposed(object sender, EventArgs e)
        {
            try
            {                
                DisposeHandlerToReloadRequestEvent((ComboBox)sender);
            }
            catch (Exception exc)
            {
                throw new Exception("Chyba pri uvoľňovaní prostriedkov ComboBoxu\n\n" + exc.Message);
            }
        }

        /// <summary>
        /// Uvoľňuje handler pre obnovenie dát
        /// </summary>
        /// <param name="comboBox">comboBox, ktorý dáva požiadavku na obnovenie dát</param>
        private static void DisposeHandlerToReloadRequestEvent(this ComboBox comboBox)
        {
            if (_reloadRequestHandlers.ContainsKey(comboBox))
            {
                // Cleared before removal; the entry is gone afterwards either way.
                _reloadRequestHandlers[comboBox] = null;
                _reloadRequestHandlers.Remove(comboBox);
            }
        }
        #endregion
        #endregion

        #region "Dátové zdroje"
        /// <summary>
        /// Nastaví dátový zdroj pre komponentu
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorý chce novi datovy zdroj</param>
        /// <param name="bindingSource">dátový zdroj</param>
        /// <param name="defaultValue">prednastavená hodnota</param>
        public static void SetDataSource(this ComboBox comboBox, BindingSource bindingSource, object defaultValue)
        {
            // Read before swapping the source so the user's choice survives the reload.
            object oldValue = comboBox.SelectedValue;
            // Copies sort settings from the current source; the current source must be a
            // BindingSource or null, or the cast throws.
            AdvancedGridServices.SetDataSourceSorting(bindingSource, (BindingSource)comboBox.DataSource, comboBox.GetDataSourceTable());
            comboBox.DataSource = bindingSource;
                        
            // Without ValueMember, SelectedValue cannot be set. Order: old value, then the
            // default, then -1, so nothing is selected.
            if (!String.IsNullOrEmpty(comboBox.ValueMember))
                comboBox.SelectedValue = ((oldValue != null) ? oldValue : ((defaultValue != null) ? defaultValue : -1));
        }
                

        /// <summary>
        /// Nastaví dátový zdroj pre komponentu
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorý chce novi datovy zdroj</param>
        /// <param name="bindingSource">dátový zdroj</param>
        /// <param name="defaultValue">prednastavená hodnota</param>
        public static void SetDataSource(this ComboBoxWithButtons comboBox, BindingSource bindingSource, object defaultValue)
        {
            SetDataSource(comboBox.ComboBox, bindingSource, defaultValue);
        }

        public static void SetDataSourceObject(this ComboBox comboBox, object dataSource)
        {
            if (dataSource is BindingSource)
            {
                SetDataSource(comboBox, (BindingSource)dataSource, null);
                return;
            }

            if (dataSource is DataTable)
            {
                SetDataSourceTable(comboBox, (DataTable)dataSource);
                return;
            }

            // Other sources are wrapped without keeping the selection or sorting.
            BindingSource bs = new BindingSource();
            bs.DataSource = dataSource;

            comboBox.DataSource = bs;
        }

        /// <summary>
        /// Nastaví tabuľkový dátový zdroj pre komponentu
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorý chce novi datovy zdroj</param>
        /// <param name="dataTable">nový dátový zdroj</param>
        public static void SetDataSourceTable(this ComboBox comboBox, DataTable dataTable)
        {
            // -1 as default means nothing is selected when no prior value exists.
            SetDataSourceTable(comboBox, dataTable, -1);
        }

        /// <summary>
        /// Nastaví tabuľkový dátový zdroj pre komponentu
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorý chce novi datovy zdroj</param>
        /// <param name="dataTable">nový dátový zdroj</param>
        public static void SetDataSourceTable(this ComboBox comboBox, DataTable dataTable, object defaultValue)
        {
            BindingSource bs = new BindingSource();
            bs.DataSource = dataTable;            
            SetDataSource(comboBox, bs, defaultValue);
        }
                

        /// <summary>
        /// Funkcia, ktorá vracia dátový zdroj Comboboxu ako tabuľku
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorého dátový zdroj sa vracia</param>
        /// <returns></returns>
        public static DataTable GetDataSourceTable(this ComboBox comboBox)
        {
            // Only a BindingSource wrapping a DataTable yields a table; any other source returns
            // null.
            if (comboBox.DataSource == null)
                return null;            

            if (!(comboBox.DataSource is BindingSource))
                return null;

            if (!(((BindingSource)comboBox.DataSource).DataSource is DataTable))
                return null;

            return (DataTable)((BindingSource)comboBox.DataSource).DataSource;
        }

        /// <summary>
        /// Funkcia, ktorá vracia dátový zdroj Comboboxu ako tabuľku
        /// </summary>
        /// <param name="comboBox">ComboBox, ktorého dátový zdroj sa vracia</param>
        /// <returns></returns>
        public static DataTable GetDataSourceTable(this ComboBoxWithButtons comboBox)
        {
            return GetDataSourceTable(comboBox.ComboBox);
        }
        #endregion   
    }
}
