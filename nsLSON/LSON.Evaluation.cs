using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Linq;
using nsEnums;
using DevExpress.XtraGrid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using nsCommon;
using nsDB;
using nsExceptions;
using nsInterfaces;

namespace nsLSON
{
    public static partial class LSON
    {
        /// <summary>
        /// Metóda vyhodnotí token LSON podľa zadaného spôsobu vyhodnotenia.
        /// GetObjectSubTokens: pole vráti svoje tokeny (object[] z JToken), iný token vráti sám seba v poli.
        /// GetValue: token typu hodnota vráti svoju hodnotu, pole pole hodnôt svojich tokenov (null ako NULL, pre Join),
        /// objekt hodnotu, ktorú určuje (Const, Sql, Join, Eval, Function, Element/Api s Property, Value; DefaultValue pri null).
        /// GetValueAndEvaluate: ako GetValue, ale reťazec (alebo už spojená podmienka joinedExpression) sa vyhodnotí
        /// ako výraz s operátormi AND, OR, NOT, porovnaniami a zátvorkami.
        /// Execute: objekt vykoná akciu, pole vykoná akcie svojich tokenov v poradí.
        /// </summary>
        private static object EvalLsonToken(JToken lsonToken, LsonTokenEvalType evalType, Func<int, object> handlerGetElement, string joinedExpression = null)
        {
            try
            {
                if (handlerGetElement == null)
                    throw new LsonException("Nie je zadaná metóda na získavanie elementov zadaných v skripte");

                JTokenType tokenType = GetTokenType(lsonToken);

                switch (evalType)
                {
                    case LsonTokenEvalType.GetObjectSubTokens:
                        return (tokenType == JTokenType.Array) ? lsonToken.Children().ToArray<object>() : new object[] { lsonToken };

                    case LsonTokenEvalType.GetValueAndEvaluate:
                        object value = (joinedExpression != null) ? joinedExpression : EvalLsonToken(lsonToken, LsonTokenEvalType.GetValue, handlerGetElement);
                        return (value is string) ? EvalLsonExpression((string)value) : value;

                    case LsonTokenEvalType.Execute:
                        if (tokenType == JTokenType.Array)
                        {
                            foreach (JToken actionToken in lsonToken.Children())
                                EvalLsonToken(actionToken, LsonTokenEvalType.Execute, handlerGetElement);
                            return null;
                        }
                        return EvalLsonObjectToken(lsonToken, true, handlerGetElement);

                    default:
                        if (tokenType == JTokenType.Array)
                            return lsonToken.Children().Select(t => EvalLsonToken(t, LsonTokenEvalType.GetValue, handlerGetElement) ?? LsonConstants.NullValue).ToArray();
                        if (tokenType == JTokenType.Object)
                            return EvalLsonObjectToken(lsonToken, false, handlerGetElement);
                        if (lsonToken is JValue)
                            return ((JValue)lsonToken).Value;
                        throw new LsonException("LSON: Neznámy typ tokenu: " + tokenType);
                }
            }
            catch (Exception e)
            {
                throw RethrownLsonException(e, "LSON: Chyba pri vyhodnocovaní tokenu");
            }
        }

        /// <summary>
        /// Metóda vyhodnotí token typu objekt.
        /// Pri execute = true je to akcia: Function zavolá funkciu elementu (Element) alebo triedy (Api),
        /// Element s Value priradí hodnotu do vlastnosti Property (bez Property do dátovej vlastnosti elementu).
        /// Pri execute = false vráti hodnotu, ktorú objekt určuje; ak je null, použije sa DefaultValue.
        /// </summary>
        private static object EvalLsonObjectToken(JToken lsonToken, bool execute, Func<int, object> handlerGetElement)
        {
            try
            {
                if (GetTokenType(lsonToken) != JTokenType.Object || !(lsonToken is JObject))
                    throw new LsonException("LSON: Očakáva sa token typu objekt");

                CheckLsonTokenTopLevelKeywords(lsonToken);

                JObject lsonObject = (JObject)lsonToken;
                JToken function = lsonObject["Function"];
                JToken value = lsonObject["Value"];

                if (execute)
                {
                    if (function != null)
                        EvalLsonFunctionToken(lsonObject, handlerGetElement);
                    else if (lsonObject["Element"] != null && value != null)
                    {
                        object targetElement = GetLsonElement(lsonObject["Element"], handlerGetElement);
                        string propertyName = GetLsonPropertyName(lsonObject, targetElement);
                        SetLsonPropertyValue(targetElement, propertyName, EvalLsonDefaultValue(lsonObject, EvalLsonToken(value, LsonTokenEvalType.GetValue, handlerGetElement), handlerGetElement));
                    }
                    else
                        throw new LsonException("LSON: Akcia musí volať funkciu (Function) alebo priradiť hodnotu (Value) elementu (Element)");

                    return null;
                }

                object result;
                if (lsonObject["Const"] != null)
                    result = EvalLsonConstToken(lsonObject["Const"]);
                else if (lsonObject["Sql"] != null)
                    result = EvalLsonSqlToken(lsonObject, handlerGetElement);
                else if (lsonObject["Join"] != null)
                    result = EvalLsonJoinArrayToken(lsonObject["Join"], handlerGetElement);
                else if (lsonObject["Eval"] != null)
                    result = EvalLsonExpression(ConvertValue.ToInvariantString(EvalLsonToken(lsonObject["Eval"], LsonTokenEvalType.GetValue, handlerGetElement)));
                else if (function != null)
                    result = EvalLsonFunctionToken(lsonObject, handlerGetElement);
                else if (lsonObject["Api"] != null)
                {
                    if (lsonObject["Property"] == null)
                        throw new LsonException("LSON: Pri Api musí byť zadaná funkcia (Function) alebo vlastnosť (Property)");
                    result = DynamicObject.GetStaticPropertyValue(ObjectType.Decode((string)lsonObject["Api"]), (string)lsonObject["Property"]);
                }
                else if (lsonObject["Element"] != null)
                {
                    object element = GetLsonElement(lsonObject["Element"], handlerGetElement);
                    result = DynamicObject.GetPropertyValue(element, GetLsonPropertyName(lsonObject, element));
                }
                else if (value != null)
                    result = EvalLsonToken(value, LsonTokenEvalType.GetValue, handlerGetElement);
                else
                    throw new LsonException("LSON: Token neurčuje hodnotu (Const, Sql, Join, Eval, Function, Api, Element alebo Value)");

                return EvalLsonDefaultValue(lsonObject, result, handlerGetElement);
            }
            catch (Exception e)
            {
                throw RethrownLsonException(e, "LSON: Chyba pri vyhodnocovaní tokenu typu objekt " + (lsonToken != null ? lsonToken.ToString(Formatting.None) : string.Empty));
            }
        }

        /// <summary>
        /// Vráti hodnotu, alebo hodnotu DefaultValue, ak je hodnota null (DBNull) a DefaultValue je zadaná.
        /// </summary>
        private static object EvalLsonDefaultValue(JObject lsonObject, object value, Func<int, object> handlerGetElement)
        {
            if (value is DBNull)
                value = null;

            if (value == null && lsonObject["DefaultValue"] != null)
                value = EvalLsonToken(lsonObject["DefaultValue"], LsonTokenEvalType.GetValue, handlerGetElement);

            return value;
        }

        /// <summary>
        /// Const: hodnota sa nevyhodnocuje; pole vráti pole hodnôt.
        /// </summary>
        private static object EvalLsonConstToken(JToken constToken)
        {
            if (constToken is JValue)
                return ((JValue)constToken).Value;

            if (constToken is JArray)
                return constToken.Children().Select(t => EvalLsonConstToken(t)).ToArray();

            return constToken;
        }

        /// <summary>
        /// Sql: prvá hodnota výsledku dotazu; parametre dotazu sú v Value (ParamName, Value, ParamType).
        /// </summary>
        private static object EvalLsonSqlToken(JObject lsonObject, Func<int, object> handlerGetElement)
        {
            string sql = ConvertValue.ToInvariantString(EvalLsonToken(lsonObject["Sql"], LsonTokenEvalType.GetValue, handlerGetElement));

            NpgsqlParameter[] parameters = GetLsonParameters(lsonObject, handlerGetElement)
                .Select(p => new NpgsqlParameter(p.Key, p.Value ?? DBNull.Value)).ToArray();

            return DB.GetFirstValueFromSql(sql, DB.newNpgsqlParameterCollectionFromArray(parameters));
        }

        /// <summary>
        /// Function: zavolá funkciu elementu (Element) alebo statickú funkciu triedy (Api, typ objektu "$app\Dll.dll@Namespace.Class")
        /// s parametrami z Value, priradenými podľa názvov parametrov funkcie.
        /// </summary>
        private static object EvalLsonFunctionToken(JObject lsonObject, Func<int, object> handlerGetElement)
        {
            string functionName = (string)lsonObject["Function"];
            Dictionary<string, object> parameters = GetLsonParameters(lsonObject, handlerGetElement);

            if (lsonObject["Element"] != null)
            {
                object element = GetLsonElement(lsonObject["Element"], handlerGetElement);
                return DynamicObject.ExecuteMethod(element, functionName, GetLsonFunctionArguments(element.GetType(), functionName, parameters));
            }

            if (lsonObject["Api"] != null)
            {
                ObjectType apiType = ObjectType.Decode((string)lsonObject["Api"]);
                return DynamicObject.ExecuteStaticMethod(apiType.DllPath + apiType.DllName, apiType.ClassName, functionName,
                                                         GetLsonFunctionArguments(DynamicObject.GetType(apiType), functionName, parameters));
            }

            throw new LsonException("LSON: Pri funkcii musí byť zadaný element (Element) alebo trieda (Api)");
        }

        /// <summary>
        /// Parametre z Value: jeden objekt alebo pole objektov s ParamName, Value a ParamType.
        /// </summary>
        private static Dictionary<string, object> GetLsonParameters(JObject lsonObject, Func<int, object> handlerGetElement)
        {
            JToken value = lsonObject["Value"];
            if (value == null)
                return new Dictionary<string, object>();

            return EvalLsonFuncionParameterTokens((object[])EvalLsonToken(value, LsonTokenEvalType.GetObjectSubTokens, handlerGetElement), handlerGetElement);
        }

        /// <summary>
        /// Zoradí hodnoty parametrov podľa názvov parametrov funkcie; bez takej funkcie ostane poradie zo skriptu.
        /// </summary>
        private static object[] GetLsonFunctionArguments(Type type, string functionName, Dictionary<string, object> parameters)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                                    .FirstOrDefault(m => m.Name == functionName && m.GetParameters().Length == parameters.Count && m.GetParameters().All(p => parameters.ContainsKey(p.Name)));

            return (method == null) ? parameters.Values.ToArray() : method.GetParameters().Select(p => parameters[p.Name]).ToArray();
        }

        /// <summary>
        /// Vráti GUI element s ID zadaným číslom v tokene Element.
        /// </summary>
        private static object GetLsonElement(JToken elementToken, Func<int, object> handlerGetElement)
        {
            if (GetTokenType(elementToken) != JTokenType.Integer)
                throw new LsonException("LSON: Cieľový element musí byť identifikovaný číslom");

            object element = handlerGetElement((int)elementToken);
            if (element == null)
                throw new LsonException("LSON: Element " + elementToken + " nebol nájdený");

            return element;
        }

        /// <summary>
        /// Property, alebo dátová vlastnosť (DataProperty) meta komponentu, ak Property nie je zadaná.
        /// </summary>
        private static string GetLsonPropertyName(JObject lsonObject, object element)
        {
            if (lsonObject["Property"] != null)
                return (string)lsonObject["Property"];

            if (element is IMetaComponent && !string.IsNullOrEmpty(((IMetaComponent)element).DataProperty))
                return ((IMetaComponent)element).DataProperty;

            throw new LsonException("LSON: Nie je zadaná vlastnosť (Property) elementu a element nemá dátovú vlastnosť");
        }

        /// <summary>
        /// Priradí hodnotu do vlastnosti; hodnotu iného typu prevedie na typ vlastnosti.
        /// </summary>
        private static void SetLsonPropertyValue(object element, string propertyName, object value)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(element)[propertyName];

            if (value != null && property != null && !property.PropertyType.IsInstanceOfType(value))
                value = DynamicObject.ConvertToValueOfType(ConvertValue.ToInvariantString(value), property.PropertyType);

            DynamicObject.SetPropertyValue(element, propertyName, value);
        }

        /// <summary>
        /// Vyhodnotí výraz (AND, OR, NOT, zátvorky, porovnania, aritmetika, reťazce v apostrofoch, NULL).
        /// </summary>
        private static object EvalLsonExpression(string expression)
        {
            using (DataTable dataTable = new DataTable())
            {
                object result = dataTable.Compute(expression, null);
                return (result is DBNull) ? null : result;
            }
        }
    }

    /// <summary>
    /// Kinds of token evaluation the engine performs; the enum has no explicit values, so members
    /// take 0 to 3 in declaration order.
    /// </summary>
    internal enum LsonTokenEvalType
    {
        GetValue,
        GetValueAndEvaluate,
        GetObjectSubTokens,
        Execute
    }
}
