/*
 * Dictionary from an Int32 key to AppAccessRights, adding no members.
 */
using System;
using System.Collections.Generic;

using nsDB;

namespace nsAppObjects
{
    public class CachedElementAccessRights : Dictionary<Int32, AppAccessRights>
    {
    }
} 
