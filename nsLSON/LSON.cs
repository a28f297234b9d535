/*
 * Parses a JSON script and initializes it either as one token or, for a top-level array, one
 * element at a time, wrapping any failure.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Layout;
using nsCommon;
using nsExceptions;

namespace nsLSON
{
    public static partial class LSON
    {
        public static void InitLsonScript(string script, Func<int, object> handlerGetElement)
        {
            try
            {
                // The lookup callback is required, and this exception is itself caught below and
                // wrapped again.
                if (handlerGetElement == null)
                {
                    throw new LsonException("Nie je zadaná metóda na získavanie elementov zadaných v skripte");
                }

                JToken lsonScript = JsonConvert.DeserializeObject<JToken>(script);
                if (lsonScript.Type == JTokenType.Array && lsonScript is JArray)
                {
                    // The array is first evaluated into its sub-tokens, and the cast expects an
                    // object[]; each item is then initialized in order.
                    foreach (object element in ((object[])EvalLsonToken(lsonScript, LsonTokenEvalType.GetObjectSubTokens, handlerGetElement, null)))
                    {
                        InitLsonScriptInternal(element, handlerGetElement);
                    }
                }
                else
                {
                    InitLsonScriptInternal(lsonScript, handlerGetElement);
                }
            }
            catch (Exception ex)
            {
                // Whatever is thrown inside the try, from parsing or from initialization, goes to
                // RethrownLsonException, and its result is thrown.
                throw RethrownLsonException(ex, "Chyba pri hlavnej inicializácii skriptu LSON");

            }
        }
    }
}
