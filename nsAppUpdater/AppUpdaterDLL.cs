/*
 * Exposes a static LoadDLL method that returns without doing any work.
 */
namespace nsAppUpdater
{
    public class AppUpdaterDLL
    {
        public static void LoadDLL()
        {
        }
    }
}
