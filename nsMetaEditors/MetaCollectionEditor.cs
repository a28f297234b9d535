using System;
using System.ComponentModel.Design;
using nsCommon.MDI.Threads;
using System.Windows.Forms;
using System.ComponentModel;

namespace nsMetaEditors
{
    /// <summary>
    /// Definuje triedu pre volanie špeciálneho UI dizajnéra CollectionEditora
    /// vo VS zobrazené užívateľivi, podobne ako MenuStrip.Items
    /// </summary>
    public class MetaCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Delegát pre udalosti zatvorenia kolekcie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void CollectionClosedEventHandler(object sender, System.Windows.Forms.FormClosedEventArgs e);

        /// <summary>
        /// Udalosť ukonciť sledovanie zložiek editora kolekcie
        /// </summary>
        public static event CollectionClosedEventHandler CollectionClosed;

        /// <summary>
        /// Konštruktor dizajnera, volaný pri každom volaní z IDE
        /// </summary>
        /// <param name="type">Typ objektu</param>
        public MetaCollectionEditor(Type type) : base(type) {}

        /// <summary>
        /// Builds the collection dialog on the main GUI thread and hooks its close event, so
        /// listeners on CollectionClosed learn when the dialog shuts.
        /// </summary>
        protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
        { // Požiadavka vytvoriť kolekciu forms behu. Behom je potrebné vrátit MainGUI thread
            System.ComponentModel.Design.CollectionEditor.CollectionForm cf = null;
            // The form is created inside this delegate, so cf is only set if the call runs before
            // returning; otherwise null is returned.
            MDIx.MainGuiThreadSafeExecution(delegate
                {
                    cf = base.CreateCollectionForm(); // Vytvor tvar formulára pre MDI
                    // A new handler is attached for every dialog created, and each one raises the
                    // shared static event.
                    cf.FormClosed += new FormClosedEventHandler(collection_FormClosed);
                }
            );

            return cf; // Vrat objekt formulára
        }

        /// <summary>
        /// The event is static, so every subscriber hears about every editor instance's dialog
        /// closing, with this editor as sender.
        /// </summary>
        private void collection_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        { // Behom volaj akciu zatvorenia okna
            // No subscribers means the close is silently ignored.
            if (CollectionClosed != null)
                CollectionClosed(this, e);
        }

        /// <summary>
        /// Zisti inštanciu zbierky
        /// </summary>
        public object Collection
        {
            get
            {
                // Reads the live collection from the edited property on the edited object; throws
                // if the editor has no context.
                if (Context != null)
                    return Context.PropertyDescriptor.GetValue(Context.Instance);
                else
                    throw new NullReferenceException("Chyba pri zisťovaní Collection pre daný CollectionEditor. Kontext je nulový.");
            }
        }

        /// <summary>
        /// Zisti inštanciu komponentu ku ktorému patrí blok zobrazovaných  vlastností
        /// </summary>
        public System.ComponentModel.Component Component
        {
            get
            {
                // Throws when there is no context or when the edited object is not a Component,
                // even if a context exists.
                if (Context != null && Context.Instance is System.ComponentModel.Component)
                    return (System.ComponentModel.Component)Context.Instance;
                else
                    throw new NullReferenceException("Chyba pri zisťovaní inštancie komponentu pre daný CollectionEditor. Konext je nulový.");
            }
        }

        /// <summary>
        /// Vráti v PropertyDescriptor inštanciu objektu pre túto collection
        /// </summary>
        public PropertyDescriptor Descriptor
        {
            get
            {
                // The same Component check applies here although only the property descriptor is
                // returned.
                if (Context != null && Context.Instance is System.ComponentModel.Component)
                    return Context.PropertyDescriptor;
                else
                    throw new NullReferenceException("Chyba pri zisťovaní inštancie komponentu pre daný CollectionEditor. Konext je nulový.");
            }
        }
    }
}
