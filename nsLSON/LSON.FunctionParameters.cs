/*
 * Turns the parameter tokens of a script function call into a name-to-value dictionary that the
 * called function receives while it is evaluated. Each token must be a JSON object with ParamName
 * and Value, and may have ParamType. A plain value is used as it is. An object value is evaluated
 * recursively through EvalLsonObjectToken, which gets the same element getter. Every failure
 * leaves through RethrownLsonException.
 */
namespace nsLSON {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using Newtonsoft;
    using Newtonsoft.Json.Linq;
    using nsExceptions;

    public static partial class LSON
    {
        //Method vytvorí pole parametrov, ktoré sú odovzdávané volanej funkcii počas jej vyhodnocovania.
        private static Dictionary<string, object> EvalLsonFuncionParameterTokens(object[] parameterValueTokens, Func<int, object> handlerGetElement)
        {
            try
            {
                // The getter is checked before any token is read, even when no parameter needs it,
                // because object values pass it on to nested evaluation.
                if (handlerGetElement == null)
                    throw new LsonException("Nie je zadaná metóda na získavanie elementov zadaných v skripte");

                Dictionary<string, object> parameterHashTable = new Dictionary<string, object>();
                // Because item is dynamic, ParamName, Value and ParamType are looked up as JObject
                // properties at runtime, and a missing property reads as null.
                foreach (dynamic item in parameterValueTokens)
                {
                    if ((GetTokenType(item) == JTokenType.Object) && (item is JObject))
                    {
                        if (item.ParamName == null)
                        {
                            //Názov parametra musí byť zadaný.
                            throw new LsonException("LSON: Pri určovaní hodnoty parametra funkcie musí byť uvedený názov parametra");
                        }
                        else if (!(item.ParamName is JValue))
                        {
                            //Názov parametra zadaného ako vlastnosť musí byť JValue implicitný JToken typ.
                            throw new LsonException("LSON: Názov parametra funkcie musí byť token typu hodnota");
                        }
                        else if (item.Value == null)
                        {
                            throw new LsonException("LSON: Nie je určená hodnota zadaného parametra funkcie");
                        }
                        else if ((item.ParamType != null) && !(item.ParamType is JValue))
                        {
                            throw new LsonException("LSON: Typ parametra funkcie musí byť token typu hodnota");
                        }
                        else
                        {
                            //Vlastnosť môže mať v hodnote JValue, JSON, LSON 
                            object propertyValue;
                            // For a JValue, the raw CLR value is taken out of the token.
                            if (item.Value is JValue)
                                propertyValue = item.Value.Value; //JToken je typu hodnota. Vráti sa hodnota.
                            else if ((GetTokenType(item.Value) == JTokenType.Object) && (item.Value is JObject))
                                propertyValue = EvalLsonObjectToken(item.Value, false, handlerGetElement); //Hodnota parametra je vyhodnotená.
                            else
                                throw new LsonException("LSON: Nesprávny typ tokenu hodnoty parametra funkcie. Povolené sú iba tokeny typu hodnota a typu objekt.");

                            // A later token with the same ParamName overwrites an earlier one, so
                            // "a" given first as 1 and then as 2 ends up as 2. A null value, or a
                            // token with no ParamType, is stored uncast.
                            parameterHashTable[item.ParamName.Value] = ((item.ParamType == null) || (propertyValue == null)) ? propertyValue : nsCommon.DynamicObject.CastTo(propertyValue, nsCommon.ObjectType.Decode(item.ParamType.Value));

                        }
                    }
                    else
                        throw new LsonException("LSON: Interná chyba: Neznámy typ tokenu parametra funkcie.");
                }
                // An empty token array gives an empty dictionary.
                return parameterHashTable;
            }
            catch (Exception exception)
            {
                // The LsonExceptions thrown above are wrapped here too, along with a
                // NullReferenceException that foreach raises on a null token array.
                throw RethrownLsonException(exception, "LSON: Chyba pri vyhodnocovaní parametrov funkcie");
            }
        }
    }
}
