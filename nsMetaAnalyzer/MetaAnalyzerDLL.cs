/*
 * Holds only an empty static LoadDLL method, which does nothing when called.
 */
namespace nsMetaAnalyzer
{
    public class MetaAnalyzerDLL
    {
        public static void LoadDLL()
        {
        }
    }
}
