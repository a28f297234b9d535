/*
 * Exposes a static LoadDLL method whose body does nothing.
 */
using System.Reflection.Emit;
using System.Windows.Forms;

namespace nsMetaApp
{
    public class MetaAppDLL
    {
        public static void LoadDLL()
        {
        }
    }
}
