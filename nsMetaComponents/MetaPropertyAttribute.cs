/*
 * An attribute that flags a property as a meta property; the flag defaults to true and cannot be
 * changed.
 */
using System;

namespace nsMetaComponents
{
    public class MetaPropertyAttribute : System.Attribute
    {

        private bool _isMetaProperty;

        public MetaPropertyAttribute(bool isMetaProperty = true)
        {
            _isMetaProperty = isMetaProperty;
        }

        public bool IsMetaProperty
        {
            get { return _isMetaProperty; }
        }
    }
}
