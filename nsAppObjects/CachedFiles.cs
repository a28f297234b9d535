/*
 * Dictionary from an Int32 key to a byte array, nothing more.
 */
using System;
using System.Collections.Generic;

namespace nsAppObjects
{
    public class CachedFiles : Dictionary<Int32, Byte[]>
    {
    }
}
