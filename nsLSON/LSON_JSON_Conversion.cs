/*
 * Evaluates an LSON join token: each element of a JSON array is evaluated, converted to an
 * invariant-culture string, and the results are concatenated with no separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace nsLSON
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using nsCommon;
    using nsExceptions;


    public static partial class LSON
    {
        private static string EvalLsonJoinArrayToken(JToken lsonToken, Func<int, object> handlerGetElement)
        {
            try
            {
                // A non-array token throws an LsonException, which the catch below wraps like any
                // other failure.
                if (lsonToken.Type != JTokenType.Array || !(lsonToken is JArray))
                {
                    throw new LsonException("LSON: Pre Join musí byť zadané pole");
                }
                // The cast expects array evaluation with GetValue to return object[].
                object[] arrJoin = (object[])EvalLsonToken(lsonToken, LsonTokenEvalType.GetValue, handlerGetElement, null);
                List<string> arrStrings = arrJoin.ToList().ConvertAll<string>(o => ConvertValue.ToInvariantString(o));
                // Example: elements "ab" and "c" give "abc".
                return (String.Join(String.Empty, arrStrings));

            }
            catch (Exception e)
            {
                throw (RethrownLsonException(e, "LSON: Chyba pri vyhodnocovaní časti skriptu s vlastnosťami tokenu typu pole Join"));
            }
        }


    }
}
