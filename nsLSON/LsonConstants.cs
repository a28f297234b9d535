/*
 * Holds two constants shared across nsLSON: a "NULL" marker string and a list of keyword names.
 */
using System.Collections.Generic;
using System.Linq;

namespace nsLSON
{
    internal static class LsonConstants
    {
        public const string NullValue = "NULL";

        /// <summary>
        /// Sixteen names, copied from the array into a List by ToList.
        /// </summary>
        internal static List<string> Keywords = new[] { "Element",  "Event", "Condition", "Action", "Property",
                                                        "Function", "Api", "Value", "DefaultValue", "Const", "ParamName", "ParamType", "Join", "Eval", "Sql", "Comment" }.ToList();
    }
}
