/*
 * Dictionary from an Int32 key to AppFilters, adding no members.
 */
using System;
using System.Collections.Generic;

using nsDB;

namespace nsAppObjects
{
    public class CachedElementFilters : Dictionary<Int32, AppFilters>
    {
    }
}
