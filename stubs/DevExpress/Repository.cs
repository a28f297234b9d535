// Stand-in for DevExpress XtraEditors.Repository (RepositoryItem and the item kinds the code
// creates): settings holders that the stand-in editors and grid columns read. Written from the
// callers; not DevExpress code.
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component
    {
        public string Name { get; set; } = "";
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
    }
}
