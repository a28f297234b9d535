using System;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using nsDB;
using nsCommon;
using nsCommon.MDI;

using nsExceptions;

namespace nsLSON
{
    /// <summary>
    /// Statická trieda, ktorá obsahuje prevádzkové pomocné metódy používané v rámci aplikácie.
    /// </summary>
    public static partial class LSON
    {
        // ==========================================================================
        // Metódy pre riadenie elementov podľa skriptu
        // ==========================================================================

        /// <summary>
        /// Metóda inicializuje skript LSON pre zadaný zdrojový element
        /// </summary>
        /// <param name="lsonScript"></param>
        /// <param name="handlerGetElement"></param>
        static void InitLsonScriptInternal(dynamic lsonScript, Func<int, dynamic> handlerGetElement)
        {
            try
            {
                // The lookup delegate is checked first because it is needed both to find the
                // source element now and to find target elements each time the rule runs.
                if (handlerGetElement == null)
                    throw new LsonException("Nie je zadaná metóda na získavanie elementov zadaných v skripte");

                // Kontrola, či LSON skript nie je typu pole
                if (LSON.GetTokenType(lsonScript) == JTokenType.Array || lsonScript is JArray)
                    throw new LsonException("LSON: Nie je povolené, aby sa jeden skript z množiny skriptov skladal z ďalších skriptov.");

                // Kontrola, či je LSON skript typu objekt
                if (LSON.GetTokenType(lsonScript) != JTokenType.Object || !(lsonScript is JObject))
                    throw new LsonException("LSON: Jeden skript musí byť reprezentovaný tokenom typu objekt");

                // Kontrola, či LSON objekt neobsahuje neznáme kľúčové slová
                LSON.CheckLsonTokenTopLevelKeywords(lsonScript);

                // ==========================================================================
                // Kontrola správnosti najvyššej úrovne JSON objektu 
                // ==========================================================================
                if (lsonScript.Element == null)
                    throw new LsonException("LSON: Nie je zadaný zdrojový element");

                // Event and Action are only checked for presence here; the event name is cast to a
                // string when the handler is attached, and the action is not inspected until the
                // rule runs.
                if (lsonScript.Event == null)
                    throw new LsonException("LSON: Nie je zadaná udalosť zdrojového elementu");

                if (lsonScript.Action == null)
                    throw new LsonException("LSON: Nie je zadaná akcia pre cieľové elementy");

                // Kontrola správnosti dátového typu parametra obsahujúceho zdrojový element
                if (LSON.GetTokenType(lsonScript.Element) != JTokenType.Integer)
                    throw new LsonException("LSON: Zdrojový element musí byť identifikovaný číslom");

                // Získame referenciu na objekt zdrojového elementu
                object sourceElementControl = handlerGetElement((int)lsonScript.Element.Value);

                // Kontrola existencie zdrojového elementu
                if (sourceElementControl == null)
                    throw new LsonException("LSON: Element " + lsonScript.Element.Value + " nebol nájdený");

                // Attaching the handler is marshalled to the main GUI thread, so it happens on
                // that thread and not on the caller's thread.
                MDI.MainGuiThreadSafeExecution(delegate
                {
                    DynamicObject.AddEventHandler(sourceElementControl, (string)lsonScript.Event.Value, new Action(delegate
                    {
                        // The rule runs on each firing of the event and reuses the same script
                        // object and element lookup captured here, so changes to either after
                        // initialisation show up in later runs.
                        LSON.RunLsonScript(sourceElementControl, lsonScript, handlerGetElement);
                    }));
                });

            }
            catch(Exception e)
            {
                // Every failure, including the validation errors thrown above, leaves through this
                // wrapper with the initialisation context added.
                throw LSON.RethrownLsonException(e, "Chyba pri inicializácii skriptu LSON");
            }
        }

    }
}
