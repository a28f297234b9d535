/*
 * Keeps one static list of event strings that callers read and change through the getter, plus two
 * helpers: choosing a string by a test, and taking the lower of two access rights.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using nsEnums;

namespace nsLSON
{
    public static class LsonEventLog
    {
        private static List<string> _eventsOccurred = new List<string>();
        public static List<string> EventsOccurred
        {
            get
            {
                return _eventsOccurred;
            }
        }
    }

    public static class LsonHelper
    {
        public static string Conditional(bool test, string expTrue, string expFalse)
        {
            return (test) ? expTrue : expFalse;
        }
        public static ElementAccessType MinAccessRight(ElementAccessType accTypeA, ElementAccessType accTypeB)
        {
            // The comparison uses the enum's underlying order, so the smaller value counts as the
            // lower right; on equal values the second argument is returned.
            return (accTypeA < accTypeB) ? accTypeA : accTypeB;
        }
    }

}
