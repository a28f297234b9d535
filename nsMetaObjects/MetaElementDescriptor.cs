/*
 * Identifies a meta element by its id together with a clone flag, so an element and its clone with
 * the same id are different values. Value equality and matching hashing make instances usable as
 * dictionary or set keys.
 */
using System;

namespace nsMetaObjects {
  public class MetaElementDescriptor : IEquatable<MetaElementDescriptor> {
    public MetaElementDescriptor(int elementId, bool elementIsClone) {
      ElementId = elementId;
      ElementIsClone = elementIsClone;
    }
    public int ElementId { get; private set; }
    public bool ElementIsClone { get; private set; }
    public override int GetHashCode() {
      // Example: id 12, not a clone, hashes the string "12False".
      return (ElementId.ToString() + ElementIsClone.ToString()).GetHashCode();
    }
    public override bool Equals(object obj) {
      if (obj == null || !(obj is MetaElementDescriptor)) {
        return false;
      }
      return Equals((MetaElementDescriptor)obj);
    }
    public bool Equals(MetaElementDescriptor metaElementDescriptor) {
      if ((object)metaElementDescriptor == null) {
        return false;
      }
      return (ElementId == metaElementDescriptor.ElementId && ElementIsClone == metaElementDescriptor.ElementIsClone);
    }
    public static bool operator ==(MetaElementDescriptor a, MetaElementDescriptor b) {
      // The object casts avoid recursing into this operator, and the first check also covers two
      // nulls.
      if ((object)a == (object)b) {
        return true;
      }
      if ((object)a == null || (object)b == null) {
        return false;
      }
      return a.Equals(b);
    }

    public static bool operator != (MetaElementDescriptor a, MetaElementDescriptor b) {
      return !(a == b);
    }
  }
}
