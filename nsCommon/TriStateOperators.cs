using System;
using nsEnums;

namespace nsCommon
{
    public static class TriStateOperators
    {
        /// <summary>
        /// An unknown a stays unknown when b is true, and false wins over it.
        /// </summary>
        public static TriState AND(this TriState a, bool b)
        {
            // Boolean: a AND false == false
            if (!b) return TriState.False;

            // Boolean: false AND true == false, or true AND true == true
            // Kleene's logic: Unknown AND true == Unknown
            return a;
        }

        /// <summary>
        /// Dual of AND: true wins, and false leaves a unchanged.
        /// </summary>
        public static TriState OR(this TriState a, bool b)
        {
            // Boolean: a OR true == true
            if (b) return TriState.True;

            // Boolean: false OR false == false, or true OR false == true
            // Kleene's logic: Unknown OR false == Unknown
            return a;
        }
    }
}
