/*
 * Checks that every top-level key of an LSON object is a known keyword, and throws LsonException
 * naming the first unknown key.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using nsExceptions;

namespace nsLSON {
    public static partial class LSON {
        #region slow optimizations
        private static void CheckLsonTokenTopLevelKeywords(JToken lsonToken) {
            // Arrays and primitive tokens pass unchecked, and keys inside nested objects are not
            // inspected.
            if (lsonToken.Type == JTokenType.Object) {
                foreach(string keyword in ((IDictionary<string, JToken>)lsonToken).Keys) {
                    if (!LsonConstants.Keywords.Contains(keyword)) {
                        throw new LsonException("LSON: Neznáme kľúčové slovo: " + keyword);
                    }
                }
            }
        }
        #endregion
    }
}
