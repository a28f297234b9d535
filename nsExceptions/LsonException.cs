/*
 * Exception type whose constructors only forward a message, and optionally a causing exception, to
 * Exception.
 */
using nsEnums;
using System;

namespace nsExceptions
{
    #region LsonException
    public class LsonException : Exception
    {
        public LsonException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the wrapped failure reachable through InnerException.
        /// </summary>
        public LsonException(string message, Exception innerException)
            : base(message, innerException) 
        { }
    }
    #endregion
}
