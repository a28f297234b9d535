/*
 * Dictionary from an Int32 key to a single AppAccessRight, nothing more.
 */
using System;
using System.Collections.Generic;

using nsDB;

namespace nsAppObjects
{
    public class CachedElementPriorAccessRights : Dictionary<Int32, AppAccessRight>
    {
    }
} 
