using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using nsComponents;
using Microsoft.Win32;

namespace nsMetaEditors
{
    /// <summary>
    /// Definuje triedu pre volanie špeciálneho UI dizajnéra CollectionEditora
    /// vo VS zobrazené užívateľivi, podobne ako MenuStrip.Items
    /// </summary>
    public class MetaColumnGridEditor : MetaCollectionEditor
    {
        /// <summary>
        /// Delegát pre udalosť zmeny property grids
        /// </summary>
        /// <param name="sender">Odosielateľ</param>
        /// <param name="e">Argumenty vyvolania udalosti</param>
        public delegate void MyPropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);

        /// <summary>
        /// Udalosť pre meno zmenu elementu v PropertGriede, aktivuje PropertyGrid kolekcie BlockColumn
        /// </summary>
        public static event MyPropertyValueChangedEventHandler ElementChanged;

        /// <summary>
        /// Konštruktor dizajnera, volaný pri každom volaní z VSIDE
        /// </summary>
        /// <param name="type">triedny typ objektu</param>
        public MetaColumnGridEditor(Type type) : base(type){}

        protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
        {
            CollectionForm f = base.CreateCollectionForm();
            // Depends on the base dialog's layout: a TableLayoutPanel as the first control and a
            // PropertyGrid at child index 5. If the panel has fewer than six children, the indexer
            // throws instead of skipping.
            if (f.Controls[0] as TableLayoutPanel != null && (f.Controls[0] as TableLayoutPanel).Controls[5] as System.Windows.Forms.PropertyGrid != null)
                ((f.Controls[0] as TableLayoutPanel).Controls[5] as System.Windows.Forms.PropertyGrid).PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);
            return f;
        }

        /// <summary>
        /// Passes every property edit made in the dialog to the static ElementChanged event, with
        /// this editor as sender.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs e)
        { // Behom automaticky reaguj na zmeny v PropertyGrid
            if (ElementChanged != null)
                ElementChanged(this, e);
        } // propertyGrid_PropertyValueChanged

        /// <summary>
        /// Always creates a text column, whatever item type the dialog asks for.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            return new AdvancedGridTextColumn();
        }
    }
}
