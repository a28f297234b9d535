using System;

namespace nsConstants
{
    public class CommonConstants
    {
        /// <summary>
        /// Marker valid-from date of a record that has been created but not yet saved.
        /// </summary>
        public static readonly DateTime NewRecordValidFrom = new DateTime(1900, 1, 1);
    }
}
