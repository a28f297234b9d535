/*
 * Helpers for the LSON class that read a JSON token's type and check whether the form owning a GUI
 * element is closing. Each catches any exception and hands it to RethrownLsonException, which
 * prefixes a context message.
 */
namespace nsLSON
{
   #region Using

   using System;
   using System.Windows.Forms;
   using nsEnums;
   using nsExceptions;
   using nsCommon;
   using Newtonsoft.Json;
   using Newtonsoft.Json.Linq;
   using nsComponents;
   using nsInterfaces;
   using Newtonsoft.Json.Serialization;

   #endregion

   /// <summary>
   /// LSON
   /// </summary>
   public static partial class LSON
   {
      #region Methods

      /// <summary>
      /// Returns type of JSON LSON token
      /// </summary>
      private static JTokenType GetTokenType(JToken lsonToken)
      {
         try
         {
            // A null token raises an ArgumentException, which the catch below wraps into an
            // LsonException.
            if (lsonToken == null)
            {
               throw new ArgumentException("Vstupná hodnota nie je zadaná");
            }

            return lsonToken.Type;
         }
         catch (Exception e)
         {
            throw RethrownLsonException(e, "LSON: Chyba pri zisťovaní typu tokenu");
         }
      }

      /// <summary>
      /// Returns exception as LsonException
      /// </summary>
      private static Exception RethrownLsonException(Exception catchedException, string exceptionMessage)
      {
         // Only an exception whose inner exception is an LsonException is rethrown unchanged; any
         // other is wrapped, so message "A" with original "B" gives "A\n\nB".
         if (catchedException.InnerException != null && catchedException.InnerException is LsonException)
         {
            throw catchedException;
         }

         // The method always throws, so callers' "throw RethrownLsonException(...)" never throws a
         // returned value.
         throw new LsonException(exceptionMessage + "\n\n" + catchedException.Message, catchedException);
      }

      /// <summary>
      /// Returns whether the parent form of the given GUI element is closing or closed
      /// </summary>
      private static bool ParentFormIsClosingOrClosed(this Object sourceElementControl)
      {
        try
        {
          Form parentForm = null;


          // A grid column's form is reached through its view's grid control; a null argument
          // matches no branch and throws.
          if (sourceElementControl is AdvancedGridColumn)
          {
            parentForm = (sourceElementControl as AdvancedGridColumn).View.GridControl.Parent<Form>();
          }
          else if (sourceElementControl is Form)
          {
            parentForm = sourceElementControl as Form;
          }
          else if (sourceElementControl is Control)
          {
            parentForm = (sourceElementControl as Control).Parent<Form>();
          }
          else
          {
            throw new LsonException("LSON: Neznámy typ GUI elementu");
          }

          // An element with no parent form counts as closed.
          if (parentForm == null)
          {
            return true;
          }

          if (!(parentForm is IForm))
          {
            throw new LsonException("LSON: Okno neimplementuje rozhranie IForm");
          }

          // A form that is disposing or disposed also reports true, even when its IForm flags are
          // false.
          return (parentForm as IForm).IsClosing || (parentForm as IForm).IsClosed || parentForm.Disposing || parentForm.IsDisposed;
        }
        catch (Exception e)
        {
          throw LSON.RethrownLsonException(e, "LSON: Chyba pri zisťovaní, či sa okno zatvára");
        }
      }

      #endregion
   }
}
