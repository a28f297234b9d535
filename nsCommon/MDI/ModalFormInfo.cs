/*
 * Bundles a modal form, its parent form and a close callback, with a flag showing whether that
 * callback is in progress.
 */
using System;
using System.Windows.Forms;
using nsCommon.MDI;

namespace nsCommon.MDI
{
   public class ModalFormInfo
   {
      public ModalFormInfo(Form modalForm, Form parentForm, MDI.OnModalFormClosedHandler onModalFormClosedHandler)
      {
         try
         {
            ModalForm = modalForm;
            ParentForm = parentForm;
            OnModalFormClosedHandler = onModalFormClosedHandler;
            IsOnModalFormClosedHandlerBeingProcessed = false;
         }
         catch (Exception ex)
         {
            // Any failure is rethrown as a plain Exception that carries the original message after
            // two line breaks.
            throw new Exception("Chyba pri inicializácii objektu triedy ModalFormInfo" + "\n" + "\n" + ex.Message);
         }
      }

      public Form ModalForm { get; private set; }
      public Form ParentForm { get; private set; }
      /// <summary>
      /// Only the two forms are fixed after construction; the callback and flag stay writable.
      /// </summary>
      public MDI.OnModalFormClosedHandler OnModalFormClosedHandler { get; set; }
      public bool IsOnModalFormClosedHandlerBeingProcessed { get; set; }
   }
}
